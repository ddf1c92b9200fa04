/*
 * Wraps native history-write calls from ezdnaapi.dll in managed methods. Each wrapper checks that
 * its arrays have matching lengths, allocates an error buffer, calls the native function, and
 * returns the native result code along with trimmed error text. The key filled in by
 * eDnaHistMxInitialize is what the update/insert wrappers and eDnaHistMxClose take; the class
 * itself keeps no state between calls. A small value type pairs a numeric state with a text label
 * read from a raw byte record.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{

    // Definition for the HistoryMX class
    public static class HistoryMX
    {

        /// <summary>
        /// Key is filled through the out parameter. The returned int is the native status code.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        public static extern int eDnaHistMxInitialize(out UInt32 Key, string Service);

        /// <summary>
        /// Private raw entry point. The public overload of the same name below derives Count and
        /// supplies the error buffer and its length.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        private static extern int eDnaHistMxUpdateInsert(UInt32 Key, string PointID, UInt16 Count,
            Int32[] TimeList, UInt16[] StatusList, string[] ValueList, StringBuilder Error, int lenError);

        [DllImport("ezdnaapi.dll")]
        private static extern int eDnaHistMxHSUpdateInsert(UInt32 Key, string PointID, UInt16 Count,
            Int32[] TimeList, UInt16[] MilliList, UInt16[] StatusList,
            string[] ValueList, StringBuilder Error, int iError);

        /// <summary>
        /// Unlike the other imports, this one takes a signed key and receives the insert flag as an
        /// int, so its wrapper converts both before the call.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        private static extern int eDnaHistMxWideUpdateInsert(Int32 Key, string PointId, Int32 AllowInserts, byte DataType,
            UInt16 Count, Int64[] Times, UInt32[] Nanoseconds, UInt16[] Statuses,
            Int64[] RawStatuses, string[] Values, StringBuilder Error, int ErrorLength);


        [DllImport("ezdnaapi.dll")]
        public static extern int eDnaHistMxClose(UInt32 Key);



        // Definition for the function HistMxUpdateInsert
        // Updates/Inserts data into history.
        public static int eDnaHistMxUpdateInsert(UInt32 Key, string PointID, Int32[] TimeList,
                UInt16[] StatusList, string[] ValueList, out String Error)
        {
            //Check if the input arrays are the same size.
            if (TimeList.Length != StatusList.Length || StatusList.Length != ValueList.Length)
            {
                // Thrown before any native call, so nothing is written when the lengths differ.
                // For example, three times with two statuses fails here.
                throw new EzDNAApiNetException(
                    "TimeList, StatusList, and ValueList contain a different number of elements.");
            }
            StringBuilder Err = new StringBuilder();
            // Gives the native side room for its message text.
            Err.Capacity = 1024;
            // Count comes from TimeList alone. The check above makes it the length of every list.
            UInt16 Count = (UInt16)TimeList.Length;
            // The buffer length passed is Capacity + 1, which is 1025.
            int ReturnValue = eDnaHistMxUpdateInsert(Key, PointID, Count, TimeList,
                                StatusList, ValueList, Err, (UInt16)(Err.Capacity + 1));
            // The native text may end in NUL characters. These are stripped first, then
            // surrounding whitespace is removed.
            Error = Err.ToString().TrimEnd('\0').Trim();
            return ReturnValue;
        }

        // Definition for the function HistMxHSUpdateInsert
        // Updates/Inserts data into high speed history.
        public static int eDnaHistMxHSUpdateInsert(UInt32 Key, string PointID, Int32[] TimeList,
            UInt16[] MilliList, UInt16[] StatusList, string[] ValueList, out String Error)
        {
            //Check if the input arrays are the same size
            if ((TimeList.Length != MilliList.Length) || (TimeList.Length != StatusList.Length) || (StatusList.Length != ValueList.Length))
            {
                // The native call reads Count entries from every list.
                throw new EzDNAApiNetException(
                    "TimeList, MilliList, StatusList, and ValueList contain a different number of elements.");
            }

            StringBuilder Err = new StringBuilder();
            Err.Capacity = 1024;
            // As in the plain wrapper, the earlier check makes TimeList's length valid for all
            // four lists.
            UInt16 Count = (UInt16)TimeList.Length;
            int ReturnValue = eDnaHistMxHSUpdateInsert(Key, PointID, Count, TimeList,
                                MilliList, StatusList, ValueList, Err, (UInt16)(Err.Capacity + 1));
            Error = Err.ToString().TrimEnd('\0').Trim();
            return ReturnValue;
        }

        /// <summary>
        /// Updates/inserts data into history using the WideHistory tables.
        /// </summary>
        public static int eDnaHistMxWideUpdateInsert(uint Key, string PointId, bool AllowInserts, UberDataTypeEnum DataType,
            UInt16 Count, Int64[] Times, UInt32[] Nanoseconds, UInt16[] Statuses,
            Int64[] RawStatuses, string[] Values, out String Error)
        {
            //Check if the input arrays are the same size
            if ((Times.Length != Nanoseconds.Length)
                ||
                (Nanoseconds.Length != Statuses.Length)
                ||
                (Statuses.Length != RawStatuses.Length)
                ||
                (RawStatuses.Length != Values.Length)
                ||
                (Values.Length != Count))
            {
                // Here Count is supplied by the caller rather than derived, so it must also equal
                // the common array length.
                throw new EzDNAApiNetException("Input arrays sizes do not match.");
            }

            StringBuilder Err = new StringBuilder();
            Err.Capacity = 1024;

            // AllowInserts becomes 1 or 0, the enum becomes a byte, and the key is cast to a
            // signed int to match the import.
            int ReturnValue = eDnaHistMxWideUpdateInsert((int)Key, PointId, AllowInserts ? 1 : 0, Convert.ToByte(DataType), Count,
                Times, Nanoseconds, Statuses, RawStatuses, Values, Err, Err.Capacity + 1);

            Error = Err.ToString().TrimEnd('\0').Trim();
            return ReturnValue;
        }
    }

    /// <summary>
    /// Holds a numeric state and its label. Equality and hashing both use the two properties
    /// together.
    /// </summary>
    public class MultiStateObject
    {
        public UInt16 usValue { get; set; }
        public string strValue { get; set; }

        public MultiStateObject()
        {
            this.usValue = 0;
            this.strValue = "";
        }

        public override bool Equals(object otherMultiStateObject)
        {
            // Requires an exact runtime type match, so an instance of a derived type never equals
            // a plain MultiStateObject.
            if (otherMultiStateObject == null || otherMultiStateObject.GetType() != this.GetType())
            {
                return false;
            }

            MultiStateObject otherObject = (MultiStateObject)otherMultiStateObject;

            if (this.usValue == otherObject.usValue &&
                this.strValue == otherObject.strValue)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Built from the fields that Equals compares, so equal objects hash alike.
            return HashCode.Combine(this.usValue, this.strValue);
        }

        public override string ToString()
        {
            // For example, state 3 with label Open gives "3 Open".
            return string.Format("{0} {1}", this.usValue, this.strValue);
        }

        /// <summary>
        /// When no label is given, 14 bytes are read from offset 2, so inValueByte must hold at
        /// least 16 bytes. BitConverter reads the state in the machine's byte order.
        /// </summary>
        internal void InitializeData(byte[] inValueByte, string valueAsString = null)
        {
            // The state number is the first two bytes, and its label starts at byte 2.
            usValue = BitConverter.ToUInt16(inValueByte, 0);
            // A supplied label takes precedence. In that case only the first two bytes of
            // inValueByte are used.
            if (valueAsString == null)
                strValue = System.Text.Encoding.Default.GetString(inValueByte, 2, 14).TrimEnd('\0').Trim();
            else
                strValue = valueAsString;
        }
    }
}
