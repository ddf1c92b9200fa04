using System;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Enumeration of the various types of Data that can be encapsulated by eDNA archives.
    /// </summary>
    /// <seealso cref="T:System.Byte" />
    public enum UberDataTypeEnum : byte
    {
        /// <summary>
        /// 0    Ascii string where valueString[0] is  a non-zero char, 'valueLength' gives the length of the character buffer 'valueString[kHistStringLength]'.
        /// </summary>
        UDR_DATA_TYPE_STRING = 0,

        /// <summary>
        /// 1    IEEE double precision (64 bit) floating point data. The most significant bytes of this are reported in 'value' byte[0:7],  'valueLength' is set to 8.
        /// </summary>
        UDR_DATA_TYPE_DOUBLE = 1,

        /// <summary>
        /// 2    IEEE single precision (32 bit) floating point data. 'value' byte[0:3]  and 'value' byte [4:7] both contain the 32 bit float value,  'valueLength' is set to 8.
        /// </summary>
        UDR_DATA_TYPE_FLOAT = 2,

        /// <summary>
        /// 3    64 bit unsigned integer data. 'value' byte[0:7] contains the UInt64 Value,  'valueLength' is set to 8. 
        /// </summary>
        UDR_DATA_TYPE_INT64 = 3,

        /// <summary>
        /// 4    Bit wise status where bit fields are mapped to status strings.  Currently the user arguments are ignored for this data type,
        ///     for that reason we will set value[0:7]  to arbitrary zero to avoid undefined byte array values for this UBER_DATA_TYPE_MULTI_STATUS.
        ///     And 'valueLength' is set to 0;
        /// </summary>
        UDR_DATA_TYPE_MULTI_STATE = 4
    }
}
