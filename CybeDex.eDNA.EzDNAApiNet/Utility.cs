using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    ///   Utility class for misc database operations, provided through the EzDNA API(ezdnaapi.dll).
    /// </summary>
    public static class Utility
    {

        #region P/Invoke Methods of ezdnaapi.dll

        [DllImport("ezdnaapi.dll")]
        static extern DNAClientReturnStatus DnaClientGetUserid(StringBuilder UserID, int UserIDCapacity);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaClientSetUserid(string UserID);

        [DllImport("ezdnaapi.dll")]
        public static extern void DnaClientStop();

        [DllImport("ezdnaapi.dll")]
        [Obsolete("Use UTCToStringTime method", false)]
        static extern void UCTToStringTime(int Time, StringBuilder TimeString, ushort TimeStringCapacity);

        [DllImport("ezdnaapi.dll")]
        static extern void UTCToStringTime(int Time, StringBuilder TimeString, ushort TimeStringCapacity);

        [DllImport("ezdnaapi.dll")]
        [Obsolete("Use StringToUTCTimeEx method", false)]
        public static extern int StringToUTCTime(string TimeString);

        [DllImport("ezdnaapi.dll")]
        public static extern int StringToUTCTimeEx(string TimeString);

        [DllImport("ezdnaapi.dll")]
        public static extern int StringToPeriod(string PeriodString);

        [DllImport("ezdnaapi.dll")]
        public static extern bool DoesIdExist(string PointID);

        [DllImport("ezdnaapi.dll")]
        public static extern bool DoesExtendedIdExist(string Service, string ExtendedID);

        [DllImport("ezdnaapi.dll")]
        static extern void HSUTCToStringTime(int Time, int Milliseconds, StringBuilder TimeString, ushort TimeStringCapacity);

        [DllImport("ezdnaapi.dll")]
        [Obsolete("Use StringToHSUTCTimeEx instead")]
        public static extern int StringToHSUTCTime(string TimeString, out int UTCTime, out ushort Milliseconds);

        [DllImport("ezdnaapi.dll")]
        public static extern int StringToHSUTCTimeEx(string TimeString,
                                                    out int UTCTime,
                                                    out ushort Milliseconds);

        [DllImport("ezdnaapi.dll")]
        public static extern int StringToUHSUTCTime(string TimeString,
                                                   out int UTCTime,
                                                   out uint Nanoseconds);

        [DllImport("ezdnaapi.dll")]
        public static extern int StringToHSPeriod(string PeriodString,
                                           out int Period,
                                           out ushort Milliseconds);

        [DllImport("ezdnaapi.dll")]
        public static extern int StringToUHSPeriod(string PeriodString,
                                           out int Period,
                                           out uint Nanoseconds);

        [DllImport("ezdnaapi.dll")]
        public static extern int HSStringToPeriod(string HSPeriodString);

        [DllImport("ezdnaapi.dll")]
        static extern void UHSUTCToStringTime(int Time, uint nanoseconds, StringBuilder TimeString, ushort TimeStringCapacity, int granularity);

        [DllImport("ezdnaapi.dll")]
        static extern void DNAFillStatus(ushort Status, StringBuilder StatusString, ushort StatusStringCapacity, string ServiceName);

        [DllImport("ezdnaapi.dll")]
        static extern void DnaGetCustomStatusMap(string ServiceName, ushort[] StatusValues, IntPtr[] StatusDescriptions, ref int MaxDescriptionLength, ref int StatusCount);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaFillRowColors2")]
        static extern void DNAFillStatusColors(string ServiceName, ushort Status, ref uint foregroundColor, ref uint backgroundColor);

        [DllImport("ezdnaapi.dll")]
        static extern int DnaGetTimedValue(string szPoint,
                                               out double pdValue,
                                               StringBuilder szValue,
                                               ushort nValue, out int ptTime,
                                               StringBuilder szTime,
                                               ushort nTime,
                                               out ushort pusStatus,
                                               StringBuilder szStatus,
                                               ushort nStatus,
                                               ushort usMethod);

        [DllImport("ezdnaapi.dll")]
        static extern int GetClientError(int nErrorCode, StringBuilder strErrorDescription, int cbErrorDescription);

        [DllImport("ezdnaapi.dll")]
        public static extern int LicCheckEDNASvcDirGet(out int licenseState, out int daysLeft);

        [DllImport("ezdnaapi.dll")]
        public static extern void LicCheckEDNASvcDirMonitor();

        [DllImport("ezdnaapi.dll")]
        static extern int SetUseRegionalSettings(int bSetRegional);

        [DllImport("ezdnaapi.dll", EntryPoint = "IsUseRegionalSettings")]
        static extern int _IsUseRegionalSettings();

        [DllImport("ezdnaapi.dll")]
        public static extern int GetRegionalDateOrder();

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientGetGmtTimeBias")]
        public static extern int DNAClientGetGmtTimeBias(out int nGMTOffset);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientGetGmtDstBias")]
        public static extern int DNAClientGetGmtDstBias(out int nGMTDST);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientSetGmtTimeBias")]
        public static extern void DNAClientSetGmtTimeBias(int nGMTOffset);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientSetGmtDstBias")]
        public static extern void DNAClientSetGmtDstBias(int nGMTDST);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientResetGmtTimeBiasToLocalTime")]
        public static extern void DNAClientResetGmtTimeBiasToLocalTime();

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaWebServicesLogin(string url,
                                  string userId,
                                  string password);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaDebugLogStart(string logPath, uint mask);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaDebugLogStop();

        /// <summary>
        /// Values match EDNA_HIST_SNAP and EDNA_HIST_INTERP in eDNAHistoryEnum.
        /// </summary>
        public enum TimedValueMethod : int
        {
            Snap = 2,
            Interp = 16
        }


        #endregion


        /// <summary>
        /// Converts a DateTime to seconds since 1970.
        /// </summary>
        /// <param name="DateTime">The DateTime for which to get the seconds count.</param>
        /// <returns>Seconds since Jan 1, 1970.</returns>
        public static int GetUTCTime(DateTime DateTime)
        {

            // The epoch is marked as UTC so the subtraction below compares two UTC values.
            var dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); //offset from Jan 1, 1970


            // A Local or Unspecified DateTime is treated as local time and shifted to UTC; a Utc
            // one is left as is.
            var utc = DateTime.ToUniversalTime();

            var timeDiff = utc.Subtract(dt1970); //this is a timespan, number of seconds since 1970

            // Fractions of a second are dropped, not rounded, so 1.9 seconds past the epoch gives
            // 1 and -0.5 gives 0. Dates outside the int range overflow in the cast.
            return (int)Math.Truncate(timeDiff.TotalSeconds);

        }

        /// <summary>
        /// Converts a 32 bit integer seconds count to local DateTime
        /// </summary>
        /// <param name="eDnaUTCSeconds">Seconds count to convert to DateTime.</param>
        /// <returns>DateTime object</returns>
        public static DateTime GetDateTime(int eDnaUTCSeconds)
        {
            var dt1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); //offset from Jan 1, 1970
            // Result is in local time, so GetDateTime(0) on a UTC+2 machine gives 1970-01-01
            // 02:00.
            return dt1970.AddSeconds(eDnaUTCSeconds).ToLocalTime();
        }

        /// <summary>
        ///        This function returns the userId of the person associated with the current windows user through
        ///         eDNA control panel login.
        /// </summary>
        /// <param name="UserID">UserID as weird id that reads as a long garbage string</param>
        /// <returns></returns>
        public static DNAClientReturnStatus DnaClientGetUserid(out string UserID)
        {
            // The native call gets Capacity + 1 as its buffer size, so one slot is kept for the
            // terminating null; trailing nulls and blanks are then stripped.
            var id = new StringBuilder(100);
            var res = DnaClientGetUserid(id, id.Capacity + 1);
            // On any non-zero status the text in the buffer is ignored and the caller gets an
            // empty string instead.
            UserID = res == 0 ? id.ToString().TrimEnd('\0').Trim() : "";
            return res;
        }

        /// <summary>
        /// Converts a Utility UTC time to a string representation of the time.
        /// </summary>
        /// <param name="UTCTime">EzDNAApi UTC time</param>
        /// <returns>Local time as a string.</returns>
        public static string UTCToString(int UTCTime)
        {
            var sb = new StringBuilder(35);
            // Capacity + 1 tells the native side the buffer size including the terminating null;
            // text longer than the buffer is cut by the native side.
            UTCToStringTime(UTCTime, sb, (ushort)(sb.Capacity + 1));
            return sb.ToString().TrimEnd('\0').Trim();
        }

        /// <summary>
        /// Converts time to string.
        /// </summary>
        /// <param name="Time">Utility UTC time</param>
        /// <param name="Milliseconds">Milliseconds</param>
        /// <param name="TimeString">Local string representation of the UTC time given.</param>
        [Obsolete("Use HSUTCToStringTime method", false)]
        public static void HSUCTToStringTime(int Time, ushort Milliseconds, out string TimeString)
        {
            TimeString = HSUTCToStringTime(Time, Milliseconds);
        }


        /// <summary>
        /// Converts time to string.
        /// </summary>
        /// <param name="Time">The Time.</param>
        /// <param name="Milliseconds">The Milliseconds.</param>
        /// <returns></returns>
        public static string HSUTCToStringTime(int Time, ushort Milliseconds)
        {
            var sb = new StringBuilder(50);
            HSUTCToStringTime(Time, Milliseconds, sb, (ushort)(sb.Capacity + 1));
            return sb.ToString().TrimEnd('\0').Trim();
        }

        /// <summary>
        /// Uhs the UTC to string time.
        /// The is the high speed Utility UTC to string time in text format.
        /// </summary>
        /// <param name="Time">utility time</param>
        /// <param name="Nanoseconds">nanosecond up to 999999999</param>
        /// <param name="Granularity">expected granularity, 0 for seconds only, 1 for milliseconds, 2 for microseconds, 3 for nanoseconds.  This allows the time string to be shortened and truncated to the 
        /// desired display granularity.</param>
        /// <returns>
        /// string
        /// </returns>
        public static string UHSUTCToStringTime(int Time, uint Nanoseconds = 0, FractionalSecondsGranularity Granularity = FractionalSecondsGranularity.Seconds)
        {
            var sb = new StringBuilder(64);
            // The enum value is passed as its int, 0 to 3, to choose how many fractional digits
            // appear.
            UHSUTCToStringTime(Time, Nanoseconds, sb, (ushort)(sb.Capacity + 1),(int)Granularity);
            return sb.ToString().TrimEnd('\0').Trim();
        }


        /// <summary>
        /// Translates the utility status to the status's string value and reports it to the parameter, StatusString.
        /// </summary>
        /// <param name="Status">Utility status being converted to text.</param>
        /// <param name="StatusString">Status string value.</param>
        /// <param name="ServiceName">Host service name which we use to look up how we should process the utility status.</param>
        public static void DNAFillStatus(ushort Status, out string StatusString, string ServiceName)
        {
            StatusString = DNAFillStatus(ServiceName, Status);
        }


        /// <summary>
        /// Translates the utility status to the status's string value and returns the value.
        /// </summary>
        /// <param name="ServiceName">Host service name which we use to look up how we should process the utility status.</param>
        /// <param name="Status">Utility status being converted to text.</param>
        /// <returns></returns>
        public static string DNAFillStatus(string ServiceName, ushort Status)
        {
            var StatusString = new StringBuilder(26);
            // 26 characters of status text plus one for the null terminator.
            DNAFillStatus(Status, StatusString, (ushort)(StatusString.Capacity + 1), ServiceName);
            return StatusString.ToString().TrimEnd('\0').Trim();
        }

        public static void DnaGetCustomStatusMap(string ServiceName, out ushort[] StatusValues, out string[] StatusDescriptions)
        {
            Int32 descriptionLength = 0;
            Int32 count = 0;
            // First call passes null arrays only to learn how many statuses exist and the longest
            // description, which size the buffers for the second call.
            DnaGetCustomStatusMap(ServiceName, null, null, ref descriptionLength, ref count);

            if (count > 0)
            {
                IntPtr[] pDescriptions = new IntPtr[count];

                // One unmanaged block holds every description side by side, each descriptionLength
                // bytes wide; with 4 statuses of 32 bytes the block is 128 bytes.
                int AllocationSize = count * descriptionLength;

                IntPtr pBlock = Marshal.AllocHGlobal(AllocationSize);

                int offset = 0;

                StatusValues = new ushort[count];
                StatusDescriptions = new string[count];

                // Each pointer is aimed at its own slot in the block, so slot i starts at i *
                // descriptionLength bytes.
                for (int i = 0; i < count; i++)
                {
                    // perform pointer arithmetic
                    pDescriptions[i] = IntPtr.Add(pBlock, offset);
                    offset += descriptionLength;
                }

                // The second call fills StatusValues and writes each description into the slot its
                // pointer names; count and descriptionLength are passed by ref and may be updated.
                DnaGetCustomStatusMap(ServiceName, StatusValues, pDescriptions, ref descriptionLength, ref count);

                for (int i = 0; i < count; i++)
                {
                    // Each slot is read as a null-terminated ANSI string, so a description that
                    // fills its slot with no terminator would run into the next one.
                    StatusDescriptions[i] = Marshal.PtrToStringAnsi(pDescriptions[i]).TrimEnd('\0');
                }

                // The block comes from AllocHGlobal and is freed only here; an exception thrown in
                // the loops above would skip the free.
                Marshal.FreeHGlobal(pBlock);
            }
            else
            {
                // When no custom statuses exist, both outputs are null rather than empty arrays,
                // so callers must check for null.
                StatusValues = null;
                StatusDescriptions = null;
            }
        }

        /// <summary>
        /// Gets the timed value.  This method produces a snapshot value, not the Archiver's value.
        /// </summary>
        /// <param name="Point">The Point.</param>
        /// <param name="Value">The Value.</param>
        /// <param name="ValueString">The Value String.</param>
        /// <param name="Time">The Time.</param>
        /// <param name="TimeString">The Time String.</param>
        /// <param name="Status">The Status.</param>
        /// <param name="StatusString">The Status String.</param>
        /// <param name="Method">Method desired</param>
        /// <returns></returns>
        public static int DnaGetTimedValue(string Point, out double Value, out string ValueString, out int Time, out string TimeString, out ushort Status, out string StatusString, TimedValueMethod Method)
        {
            var sbValue = new StringBuilder(GeneralConstants.MAX_VALUE_STRING_SIZE);
            var sbTime = new StringBuilder(GeneralConstants.MAX_TIME_STRING_SIZE);
            var sbStatus = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            var retVal = DnaGetTimedValue(Point, out Value, sbValue, (ushort)(sbValue.Capacity + 1), out Time, sbTime, (ushort)(sbTime.Capacity + 1), out Status, sbStatus, (ushort)(sbStatus.Capacity + 1), (ushort)Method);
            // Strings are returned only when the call returns 0; otherwise they are empty, while
            // Value, Time and Status hold whatever the native call wrote.
            if (retVal == 0)
            {
                ValueString = sbValue.ToString().TrimEnd('\0').Trim();
                TimeString = sbTime.ToString().TrimEnd('\0').Trim();
                StatusString = sbStatus.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                ValueString = "";
                TimeString = "";
                StatusString = "";
            }
            return retVal;
        }

        /// <summary>
        /// Gets the utility error.
        /// </summary>
        /// <param name="nErrorCode">The n error code.</param>
        /// <param name="strErrorDescription">The string error description.</param>
        /// <returns></returns>
        public static int GetUtilityError(int nErrorCode, out string strErrorDescription)
        {
            var sb = new StringBuilder(200);
            // Unlike the other wrappers, this capacity argument is an int rather than ushort,
            // matching the native signature declared above.
            var res = GetClientError(nErrorCode, sb, sb.Capacity + 1);
            strErrorDescription = res == 0 ? sb.ToString().TrimEnd('\0').Trim() : "";
            return res;
        }

        /// <summary>
        /// Sets eDNA's Api wrapper to use user's regional settings for displaying date/time stamps.
        /// </summary>
        /// <param name="bSetRegional">Pass in True if the application should use users regional settings.
        /// (Default is false, which tells the eDNA layer to force eDNA date/time to be independent
        /// from the system's current defaults.)</param>
        /// <returns>Returns the return code.</returns>
        public static int SetUseRegionalSettings(bool bSetRegional)
        {
            // True is sent as 1 and false as 0.
            return SetUseRegionalSettings(Convert.ToInt32(bSetRegional));
        }

        /// <summary>
        /// Determine whether Regional Settings are set to used by eDNA layer.
        /// </summary>
        /// <returns>Returns True if the regional settings of the machine are used by eDNA layer or false if eDNA has set an internal regional setting mode.</returns>
        public static bool IsUseRegionalSettings()
        {
            // Any non-zero native result reads as true.
            return Convert.ToBoolean(_IsUseRegionalSettings());
        }

    }
}
