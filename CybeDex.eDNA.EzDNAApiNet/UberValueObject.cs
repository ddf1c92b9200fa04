/*
 * Holds one value decoded from a type tag byte and a raw byte buffer, storing it as a string,
 * double, float, 64-bit integer or multi-state object. The constructor with arguments sets
 * defaults and then lets InitializeData pick the field or fields to fill from the tag. Equals,
 * GetHashCode and ToString each use the current tag to choose the one field that counts, so fields
 * that do not belong to the tag have no effect on comparison or text.
 */
using System;

namespace CybeDex.eDNA.EzDNAApiNet
{
    public class UberValueObject
    {
        // Member Variables
        public UberDataTypeEnum uberDataTypeEnum { get; set; }
        public string strValue { get; set; }
        public double dValue { get; set; }
        public float fValue { get; set; }
        public long i64Value { get; set; }
        public MultiStateObject multiStateObject { get; set; }

        // Constructors
        public UberValueObject()
        {
            uberDataTypeEnum = UberDataTypeEnum.UDR_DATA_TYPE_STRING;
            strValue = "";
            multiStateObject = new MultiStateObject();
        }
        /// <summary>
        /// Defaults are assigned before decoding, so any field the tag does not touch keeps an
        /// empty string or a fresh multi-state object.
        /// </summary>
        public UberValueObject(byte inDataType, byte[] inValueByte, string valueAsString = null)
        {
            uberDataTypeEnum = UberDataTypeEnum.UDR_DATA_TYPE_STRING;
            strValue = "";
            multiStateObject = new MultiStateObject();

            InitializeData(inDataType, inValueByte, valueAsString);
        }

        // Equals (For Uber Transmissions)
        public override bool Equals(Object otherUberObject)
        {
            // A subclass instance never equals a base instance, because the runtime types must
            // match exactly.
            if (otherUberObject == null || otherUberObject.GetType() != GetType())
            {
                return false;
            }
            else
            {
                UberValueObject currentObject = (UberValueObject)otherUberObject;
                // Objects with different tags are unequal even if they hold the same number, such
                // as a DOUBLE 2 and an INT64 2.
                if (uberDataTypeEnum != currentObject.uberDataTypeEnum)
                {
                    return false;
                }
                switch (uberDataTypeEnum)
                {
                    case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                        return (strValue == currentObject.strValue);
                    case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                        return (dValue == currentObject.dValue);
                    case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                        return (fValue == currentObject.fValue);
                    case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                        return (i64Value == currentObject.i64Value);
                    case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:                       
                        // Multi-state values match only when they are the same instance; two
                        // separately decoded objects with the same content are unequal.
                        return object.ReferenceEquals(multiStateObject, currentObject.multiStateObject);
                }
            }
            // Reached for a tag with no case above.
            return false;
        }
        public override int GetHashCode()
        {
            // Built from the tag and the field that Equals compares for it, so equal objects hash
            // alike.
            switch (uberDataTypeEnum)
            {
                case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                    return HashCode.Combine(uberDataTypeEnum, strValue);
                case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                    return HashCode.Combine(uberDataTypeEnum, dValue);
                case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                    return HashCode.Combine(uberDataTypeEnum, fValue);
                case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                    return HashCode.Combine(uberDataTypeEnum, i64Value);
                case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:
                    return HashCode.Combine(uberDataTypeEnum, multiStateObject);
            }
            // A tag without a case above hashes by the tag alone.
            return uberDataTypeEnum.GetHashCode();
        }

        public override string ToString()
        {
            switch (uberDataTypeEnum)
            {
                case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                    return strValue;
                case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                    return dValue.ToString();
                case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                    return fValue.ToString();
                case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                    return i64Value.ToString();
                case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:
                    return multiStateObject.ToString();
                // A tag outside the listed cases prints as an empty string.
                default:
                    return "";
            }
        }

        private void InitializeData(byte inDataType, byte[] inValueByte, string valueAsString = null)
        {
            // Any byte is accepted by the cast; a value with no matching case leaves every field
            // at its default.
            uberDataTypeEnum = (UberDataTypeEnum)inDataType;
            switch (uberDataTypeEnum)
            {
                case UberDataTypeEnum.UDR_DATA_TYPE_STRING:
                    // The buffer holds the text up to its first NUL; the numeric copies are the
                    // text's value, or 0 when it is not a number.
                    strValue = valueAsString ?? System.Text.Encoding.Default.GetString(inValueByte).Split('\0')[0].Trim();
                    double number;
                    // Parsing follows the current culture; text such as "abc" fails, leaving
                    // number at 0, so both numeric copies are 0.
                    double.TryParse(strValue, out number);
                    dValue = number;
                    fValue = Convert.ToSingle(dValue);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE:
                    // Reads the first 8 bytes in the machine's byte order; the buffer must hold at
                    // least that many.
                    dValue = System.BitConverter.ToDouble(inValueByte, 0);
                    // The float copy is kept cybedex, so the float can lose precision; for example
                    // 0.1 becomes roughly 0.100000001.
                    fValue = Convert.ToSingle(dValue);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_FLOAT:
                    fValue = System.BitConverter.ToSingle(inValueByte, 0);
                    // Widening from float to double is exact, so the double holds the same value
                    // the float had.
                    dValue = Convert.ToDouble(fValue);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_INT64:
                    // Only the integer field is set; dValue and fValue keep their defaults of 0.
                    i64Value = System.BitConverter.ToInt64(inValueByte, 0);
                    break;
                case UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE:
                    // The raw bytes and any supplied text are passed on to the multi-state object
                    // to decode itself.
                    multiStateObject.InitializeData(inValueByte, valueAsString);
                    break;
            }
        }

    }
}
