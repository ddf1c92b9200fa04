/*
 * Holds fixed text-buffer limits shared inside the wrapper. The timed-value reader sizes its
 * StringBuilders from the value, time and status limits, then passes each capacity plus one as the
 * native buffer length.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Internal, so these limits are visible only inside this assembly, and as const fields their
    /// values are compiled directly into each caller.
    /// </summary>
    internal static class GeneralConstants
    {
        public const int MAX_CHAD_ATTRIBUTE_ARRAY_QUALIFIER_SIZE = 63;
        public const int MAX_CHAD_ATTRIBUTE_NAME_SIZE = 63;
        public const int MAX_CHAD_ATTRIBUTE_VALUE_SIZE = 1023;
        public const int MAX_CHAD_ATTRIBUTE_TYPE_NAME_SIZE = 31;
        public const int MAX_CHAD_CLASS_NAME_SIZE = 255;
        public const int MAX_CHAD_INSTANCE_NAME_SIZE = 255;
        public const int MAX_CHAD_PATH_SIZE = 2047;
        public const int MAX_CHAD_SERVER_NAME_SIZE = 63;

        public const int MAX_DATA_SOURCE_NAME_SIZE = 127;
        public const int MAX_DATA_SOURCE_TYPE_SIZE = 63;

        public const int MAX_EXTENDED_DESCRIPTION_SIZE = 225;

        public const int MAX_EXTENDED_ID_SIZE = 128;
        public const int MAX_POINT_ID_SIZE = 146;

        public const int MAX_POINT_LIST_SIZE = 50000;
        public const int MAX_RAW_STATUS_STRING_SIZE = 255;
        public const int MAX_REFERENCE_FIELD_SIZE = 250;
        public const int MAX_SECURITY_APP_DESCRIPTION_SIZE = 25;
        public const int MAX_SECURITY_APP_ID_SIZE = 9;
        public const int MAX_SECURITY_AUTH_LEVEL_SIZE = 2;
        public const int MAX_SECURITY_EVENT_ID_SIZE = 9;
        public const int MAX_SECURITY_EVENT_DESCRIPTION_SIZE = 25;
        public const int MAX_SECURITY_PASSWORD_SIZE = 26;
        public const int MAX_SECURITY_USER_ID_SIZE = 65;
        public const int MAX_SERVICE_DESCRIPTION_SIZE = 35;
        public const int MAX_SERVICE_NAME_SIZE = 20;
        public const int MAX_SERVICE_STATUS_SIZE = 20;
        public const int MAX_SERVICE_TYPE_SIZE = 10;
        public const int MAX_SHORT_DESCRIPTION_SIZE = 25;
        public const int MAX_SHORT_ID_SIZE = 8;

        /// <summary>
        /// DnaGetTimedValue gives the status builder a capacity of 255 and passes 256 as its
        /// length; the result is trimmed of trailing nulls and whitespace.
        /// </summary>
        public const int MAX_STATUS_STRING_SIZE = 255;
        /// <summary>
        /// Time strings from DnaGetTimedValue use a 40-character builder, so the native call
        /// receives a length of 41.
        /// </summary>
        public const int MAX_TIME_STRING_SIZE = 40;
        public const int MAX_UNITS_SIZE = 9;
        /// <summary>
        /// Value strings get a 17-character builder, so the native call receives a length of 18.
        /// </summary>
        public const int MAX_VALUE_STRING_SIZE = 17;
        public const int UBER_VALUE_SIZE = 16;
    }
}
