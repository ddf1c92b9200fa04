using System;
using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{

    public static class HistoryConstants
    {
        /// <summary>
        /// Length of the fixed DataPointStruct arrays; changing it changes the marshalled layout of
        /// both list structs.
        /// </summary>
        public const int MAX_DATAPOINT_ARRAY = 32;
    }



    public enum eDNAHistoryEnum : ushort
    {
        EDNA_HIST_RAW = 0,
        EDNA_HIST_INTERP = 16,


        EDNA_HIST_AVG = 1,
        EDNA_HIST_SNAP = 2,
        EDNA_HIST_MIN = 3,
        EDNA_HIST_MAX = 4,
        HIST_COMP = 5,
        HIST_EXPRESSION = 6,
        HIST_EXPRESSIONFILT = 7,
        EDNA_HIST_TOTAL = 8,
        EDNA_HIST_FAST_MIN_MAX = 10,
        EDNA_HIST_COUNT = 11,

    }

    public enum eDNAHistoryReturnStatus : int
    {
        /// <summary>
        /// Successful, there are more records to be retrieved
        /// </summary>
        MORE_RECORDS = 0x0000,
        /// <summary>
        /// Unrecognized history client request
        /// </summary>
        HIST_UNRECOGNIZED_REQ = 0x0001,
        /// <summary>
        /// Empty list, end of history request
        /// </summary>
        END_OF_HISTORY = 0x000A,
        /// <summary>
        /// Point doesn't exist or bad point source
        /// </summary>
        NOT_HISTORY_POINT = 0x000B,
        /// <summary>
        /// Time spec is before archive start
        /// </summary>
        NO_HISTORY_FOR_TIME = 0x000C,
        /// <summary>
        /// Invalid data request
        /// </summary>
        HIST_INVALID_REQ_DATA = 0x000D,
        /// <summary>
        /// File System Error
        /// </summary>
        HIST_FILE_SYS_ERROR = 0x000E,
        /// <summary>
        /// Name conflict
        /// </summary>
        HIST_NAME_CONFLICT = 0x0015,
        /// <summary>
        /// Archive History Request Rejected
        /// </summary>
        HIST_ARCH_REQ_REJECT = 0x0017,
        /// <summary>
        /// Class 3 timeout occurred while waiting for archive
        /// </summary>
        HIST_TIMEOUT = 0x001E,
        /// <summary>
        /// Destination service disconnected while waiting for response
        /// </summary>
        HIST_REQ_DEAD = 0x001F,
        /// <summary>
        /// Destination service was not running when request sent
        /// </summary>
        HIST_REQ_NO_PROCESS = 0x0020,
        /// <summary>
        /// Destination service had active request from another client
        /// </summary>
        HIST_REQ_PROCESS_BUSY = 0x0021,
        /// <summary>
        /// Source Archive Service is Bad or Error occurred
        /// </summary>
        HIST_SERVICE_ERROR = 0x0022,
        /// <summary>
        /// Invalid Reference, Custom Function Not Present, etc.
        /// </summary>
        HIST_INVALID_REF = 0x0023,

        /// <summary>
        /// Archive Request Timespans are conflicting or inverted.
        /// </summary>
        HIST_TIME_CONFLICT = 0x0024,

        /// <summary>
        /// Archive history request resulted in a ilegal loopback,  Not permitted function.
        /// </summary>
        HIST_LOOP_BACK_ERROR = 0x0025,
    }

    /// <summary>
    /// Size forces the native layout to 32 bytes; the managed fields must fit within it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 32)]
    [System.Serializable]
    public struct T_DataPointValue
    {
        public double Value;
        public long Seconds;

        /// <summary>
        /// Marshalled as a pointer to an ANSI string, not as inline characters, since no ByValTStr
        /// is given.
        /// </summary>
        public string Status;


    };


    /// <summary>
    /// Both list structs declare 1131 bytes, so the plain and high-speed layouts must fit the same
    /// native size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 1131)]
    [System.Serializable]
    public struct T_DataPointValueList
    {
        public string PointId;

        public int Error;       //read error when initializing the DataPointList

        public UInt64 Key;  //average value rep this many samples each

        public long LastSecs;

        public ushort Status;       //status from last read

        public ushort Size;  //Number of matrix values used

        /// <summary>
        /// ByValArray embeds exactly MAX_DATAPOINT_ARRAY elements inline; an array of another
        /// length will not marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HistoryConstants.MAX_DATAPOINT_ARRAY)]
        public T_DataPointValue[] DataPointStruct;

    };


    /// <summary>
    /// Two bytes more than T_DataPointValue to hold Millis.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 34)]
    [System.Serializable]
    public struct T_HSDataPointValue
    {
        public double Value;
        public long Seconds;
        public ushort Millis;

        public string Status;
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Size = 1131)]
    [System.Serializable]
    public struct T_HSDataPointValueList
    {
        public string PointId;

        public int Error;       //read error when initializing the DataPointList

        public UInt64 Key;  //average value rep this many samples each

        public long LastSecs;

        public ushort LastMillis;

        public ushort Status;       //status from last read

        public ushort Size;  //Number of matrix values used

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HistoryConstants.MAX_DATAPOINT_ARRAY)]
        public T_HSDataPointValue[] DataPointStruct;

    };




    // This structure contains thread number and the data structure to be updated per thread 
    public struct T_HSThreadInfo
    {
        // this is the thread number
        public int number;

        // this is the starting range of the data structure
        public int startPointRange;

        // this is the ending range of the data structure
        public int endPointRange;

        // this is the data structure that needs to be updated per thread
        public T_HSDataPointValueList[] dataMatrix;

        // seconds to start the read
        public long startSecs;
        /// <summary>
        /// startMillis and endMillis give the milliseconds part of startSecs and endSecs.
        /// </summary>
        public ushort startMillis;
        // seconds to end the read
        public long endSecs;
        public ushort endMillis;
        public ushort readMethod;
        /// <summary>
        /// periodSecs and periodMillis are ushort, so a period is at most 65535 seconds.
        /// </summary>
        public ushort periodSecs;
        public ushort periodMillis;

    }

    // This structure contains thread number and the data structure to be updated per thread 
    public struct T_ThreadInfo
    {
        // this is the thread number
        public int number;

        // this is the starting range of the data structure
        public int startPointRange;

        // this is the ending range of the data structure
        public int endPointRange;

        // this is the data structure that needs to be updated per thread
        public T_DataPointValueList[] dataMatrix;

        // seconds to start the read
        public long startSecs;

        // seconds to end the read
        public long endSecs;
        /// <summary>
        /// readMethod takes an eDNAHistoryEnum value as its ushort.
        /// </summary>
        public ushort readMethod;
        public ushort periodSecs;

    }






}
