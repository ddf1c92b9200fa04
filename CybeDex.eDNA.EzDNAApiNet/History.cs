using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    ///   History retrieval through the EzDNA API (ezdnaapi.dll), and the text form of eDNA times.
    /// </summary>
    public static class History
    {
        /// <summary>
        /// The one text form of a time that the API reads and writes, e.g. "12/31/2026 23:59:59".
        /// </summary>
        private const string TimeFormat = "MM/dd/yyyy HH:mm:ss";

        #region P/Invoke Methods of ezdnaapi.dll

        /// <summary>
        /// Opens an interpolated read of Point from Start to End (UTC seconds), one value every
        /// Period seconds; Key receives the handle that DnaGetNextHistUTC reads from.
        /// </summary>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int DnaGetHistInterpUTC(string Point, int Start, int End, int Period, ref uint Key);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int DnaGetHistMinUTC(string Point, int Start, int End, int Period, ref uint Key);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int DnaGetHistMaxUTC(string Point, int Start, int End, int Period, ref uint Key);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int DnaGetHistAvgUTC(string Point, int Start, int End, int Period, ref uint Key);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int DnaGetNextHistUTC(uint Key, out double Value, out int Time, StringBuilder Status, ushort LenStatus);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int GetClientError(int nErrorCode, StringBuilder strErrorDescription, int cbErrorDescription);

        #endregion

        /// <summary> Reads the next record of a history request </summary>
        /// <returns>0 while records remain, END_OF_HISTORY after the last one</returns>
        public static int DnaGetNextHistUTC(uint Key, ref double Value, ref int Time, ref string Status)
        {
            StringBuilder sbStatus = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            int retVal = DnaGetNextHistUTC(Key, out Value, out Time, sbStatus, (ushort)(sbStatus.Capacity + 1));
            Status = (retVal == (int)eDNAHistoryReturnStatus.MORE_RECORDS) ? sbStatus.ToString().TrimEnd('\0').Trim() : "";
            return retVal;
        }

        /// <summary> Returns the text for a history return code </summary>
        public static int GetHistoryError(int nErrorCode, ref string strErrorDescription)
        {
            StringBuilder lpMessage = new StringBuilder(255 + 1);
            int nError = GetClientError(nErrorCode, lpMessage, lpMessage.Capacity + 1);
            if (nError == 0)
                strErrorDescription = lpMessage.ToString().TrimEnd('\0').Trim();
            return nError;
        }

        public static DateTime FormatTimeToDateTime(string Time)
        {
            return DateTime.ParseExact(Time, TimeFormat, CultureInfo.InvariantCulture);
        }

        public static string FormatTimeToString(DateTime Time)
        {
            return Time.ToString(TimeFormat, CultureInfo.InvariantCulture);
        }
    }
}
