using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Static class to wrap all RealTime functions. The class methods use the following naming convention 
    /// unless state otherwise:
    ///
    /// DNAGetXXXX - Get a point's value for XXXX from the eDNA realtime database
    /// EzSvcAddPoint - Add the point to the realtime service component
    /// EzSvcRemovePoint - Remove the point from the realtime service component
    /// EzSvcGetValue - Get a point's value for XXXX from the eDNA realtime service component
    /// Ez - Retreive a point from the eDNA UberLoader or from a SharedNothing database
    /// </summary>
    public static class RealTime
    {
        #region DNA Pack/Unpack Functions

        /// <summary> Returns the value, timestamp, quality, description and units for the requested point </summary>
        /// <remarks> Uses the eDNA client DLL to get the point value from the historian. </remarks>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <param name="Description">Description of the point</param>
        /// <param name="Units">Units for the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int DNAGetHSFull(string Point, out double Value, StringBuilder ValueStr, ushort LenValue, out Int32 Time, StringBuilder TimeStr, ushort LenTime, out Int32 Millis, StringBuilder MillisStr, ushort LenMillis, out ushort Status, StringBuilder StatusStr, ushort LenStatus, StringBuilder Description, ushort LenDesc, StringBuilder Units, ushort LenUnits);

        /// <summary> Returns the value, timestamp, description and units for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <param name="Desc">Description of the point</param>
        /// <param name="Units">Units for the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTAllUTC(string Point, out double Value, out UInt32 Time, StringBuilder Status, ushort LenStatus, StringBuilder Desc, ushort LenDesc, StringBuilder Units, ushort LenUnits);

        /// <summary> Returns the value, timestamp, description and units for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Desc">Description of the point</param>
        /// <param name="Units">Units for the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTAll(string Point, out double Value, StringBuilder Time, ushort LenTime, StringBuilder status, ushort LenStatus, StringBuilder Desc, ushort LenDesc, StringBuilder Units, ushort LenUnits);

        /// <summary> Returns the value, timestamp, description and units for the requested list of points </summary>
        /// <param name="Count">The count of points requested in the array</param>
        /// <param name="PointIDs">Array containing the requested points</param>
        /// <param name="Values">Array of values returned</param>
        /// <param name="Times">Array of timestamps for the points</param>
        /// <param name="LenTime">Returned length of the time values</param>
        /// <param name="StatusCodes">Array of status codes</param>
        /// <param name="StatusStrings">Array of status strings</param>
        /// <param name="LenStatusString">Length of the status string buffer</param>
        /// <param name="Description">Descriptions of the requested points</param>
        /// <param name="LenDescription">Length of the Descriptions buffer</param>
        /// <param name="Units">Array of units for the requested points</param>
        /// <param name="LenUnits">Length of the Units buffer</param>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTAllList2(ushort Count, string[] PointIDs,
            [In, Out] double[] Values,
            [In, Out] IntPtr[] Times,
            ushort LenTime,
            [In, Out] ushort[] StatusCodes,
            [In, Out] IntPtr[] StatusStrings,
            ushort LenStatusString,
            [In, Out] IntPtr[] Description,
            ushort LenDescription,
            [In, Out] IntPtr[] Units,
            ushort LenUnits);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTFull(string Point, out double Value, StringBuilder ValueStr, ushort LenValue, out Int32 Time, StringBuilder TimeStr, ushort LenTime, out ushort Status, StringBuilder StatusStr, ushort LenStatus, StringBuilder Description, ushort LenDesc, StringBuilder Units, ushort LenUnits);

        /// <summary> Gets a full EzDNA value. </summary>
        ///
        /// <param name="PointName">           Name of point. </param>
        /// <param name="UtcTime">             [out] The utc time. </param>
        /// <param name="Nanos">               [out] The nanos. </param>
        /// <param name="UtcTimeString">       [out] The utc time string. </param>
        /// <param name="LenUtcTimeString">    Length of the utc time string. </param>
        /// <param name="DataType">            [out] Type of the data. </param>
        /// <param name="ValueObject">         [out] The value object. </param>
        /// <param name="LenValueObject">      Length of the value object. </param>
        /// <param name="ValueString">         [out] The value string. </param>
        /// <param name="LenValueString">      Length of the value string. </param>
        /// <param name="Status">              [out] The status. </param>
        /// <param name="StatusString">        [out] The status string. </param>
        /// <param name="LenStatusString">     Length of the status string. </param>
        /// <param name="RawStatusCode">       [out] The raw status code. </param>
        /// <param name="RawStatusString">     [out] The raw status string. </param>
        /// <param name="LenRawStatusString">  Length of the raw status string. </param>
        /// <param name="Description">         [out] The description. </param>
        /// <param name="LenDescription">      Length of the description. </param>
        /// <param name="Units">               [out] The units. </param>
        /// <param name="LenUnits">            Length of the units. </param>
        ///
        /// <returns> An int. </returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int EzGetRTFull(string PointName, out long UtcTime, out uint Nanos, StringBuilder UtcTimeString, ushort LenUtcTimeString, out Byte DataType, Byte[] ValueObject, ushort LenValueObject, StringBuilder ValueString, ushort LenValueString, out ushort Status, StringBuilder StatusString, ushort LenStatusString, out Int64 RawStatusCode, StringBuilder RawStatusString, ushort LenRawStatusString, StringBuilder Description, ushort LenDescription, StringBuilder Units, ushort LenUnits);

        /// <summary> Gets a list of full EzDNA real-time values. </summary>
        ///
        /// <param name="Count">            Number of point ids ro read. </param>
        /// <param name="PointIDs">         The point ids. </param>
        /// <param name="UtcTimes">         [out] The utc times. </param>
        /// <param name="NanoSeconds">      [out] The nano-seconds. </param>
        /// <param name="UtcTimeStrings">   [out] The utc time strings. </param>
        /// <param name="LenUtcTimeString"> Length of the utc time string. </param>
        /// <param name="DataTypes">        [out] Type of the data. </param>
        /// <param name="ValueObjects">     [out] The value objects. </param>
        /// <param name="LenValueObject">   Length of the value object. </param>
        /// <param name="ValueStrings">     [out] The value strings. </param>
        /// <param name="LenValueString">   Length of the value string. </param>
        /// <param name="StatusCodes">      [out] The status codes. </param>
        /// <param name="StatusStrings">    [out] The status strings. </param>
        /// <param name="LenStatusString">  Length of the status string. </param>
        /// <param name="RawStatusCodes">   [out] The raw status codes. </param>
        /// <param name="RawStatuses">      [out] The raw statuses. </param>
        /// <param name="LenRawStatusString">   Length of the raw status string. </param>
        /// <param name="Descriptions">     [out] The descriptions. </param>
        /// <param name="LenDescription">   Length of the description. </param>
        /// <param name="Units">            [out] The units. </param>
        /// <param name="LenUnits">         Length of the units. </param>
        ///
        /// <returns> An int. </returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        static extern int EzGetRTFullList(UInt16 Count, string[] PointIDs, [In, Out] Int64[] UtcTimes, [In, Out] UInt32[] NanoSeconds, [In, Out] IntPtr[] UtcTimeStrings, ushort LenUtcTimeString, [In, Out] Byte[] DataTypes, [In, Out] IntPtr[] ValueObjects, ushort LenValueObject, [In, Out] IntPtr[] ValueStrings, ushort LenValueString, [In, Out] ushort[] StatusCodes, [In, Out] IntPtr[] StatusStrings, ushort LenStatusString, [In, Out] Int64[] RawStatusCodes, [In, Out] IntPtr[] RawStatuses, ushort LenRawStatusString, [In, Out] IntPtr[] Descriptions, ushort LenDescription, [In, Out] IntPtr[] Units, ushort LenUnits);
        #endregion

        #region DNA Short Functions
        /// <summary> Returns the value, timestamp, and quality for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int DNAGetRTShort(string Point, out double Value, out Int32 Time, out ushort Status);
        #endregion

        #region DNA Service Functions

        /// <summary> Stop the eDNA Realtime Service component (must be re-started manually) </summary>
        /// <returns> The error code if this function fails otherwise a success code </returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzSvcStopService();

        /// <summary> Reload the XML service file </summary>
        /// <returns> The error code if this function fails otherwise a success code </returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzSvcLoadXmlServer();

        /// <summary> Unload the XML service file </summary>
        /// <returns> The error code if this function fails otherwise a success code </returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzSvcUnloadXmlServer();


        /// <summary>Add a point with the given refresh to the EzDNA Real-Time Service component</summary>
        /// <param name="PointName">Name of the point to be added</param>
        /// <param name="Refresh">Refresh interval of the point</param>
        /// <returns>Returns 0 if the point is added to the server correctly</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzSvcAddPoint(string PointName, Int32 Refresh);

        /// <summary> Remove a point from the EzDNA Real-Time Service component</summary>
        /// <param name="PointName">Name of the point to be removed</param>
        /// <returns>Returns 0 if the point is removed from the server correctly</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzSvcRemovePoint(string PointName);

        /// <summary>Get the value, status, timestamp and description for point from EzDNA Real-Time Service.</summary>
        /// <param name="PointID">Name of the point to be read</param>
        /// <param name="Rtr">The real-time record filled by the EzDNA Real-Time Service</param>
        /// <param name="Value">The value of the point from the EzDNA Real-Time Service</param>
        /// <param name="StatusString">The status description of the Status from the EzDNA Real-Time Service</param>
        /// <param name="LenStatusString">Length of the status string buffer</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        private static extern int EzSvcGetValue(string PointID, [In, Out, MarshalAs(UnmanagedType.LPStruct)]RTR Rtr, out double Value, StringBuilder StatusString, ushort LenStatusString);


        /// <summary> 
        /// Returns the full error message of a communication error
        /// </summary>
        /// <param name="nErrorCode">The error code to look up</param>
        /// <param name="strErrorDescription">The full description of the number</param>
        /// <returns>Returns -1 if the error description can't be retrieved</returns>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        private static extern int GetClientError(int nErrorCode, StringBuilder strErrorDescription, int cbErrorDescription);
        #endregion

        #region DNA Pack / Unpack Functions

        /// <summary> Returns the value, timestamp, quality, description and units for the requested point </summary>
        /// <remarks> Uses the eDNA client DLL to get the point value from the historian. </remarks>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="StatusCode">Status code of the point</param>
        /// <param name="Status">Status of the point</param>
        /// <param name="Description">Description of the point</param>
        /// <param name="Units">Units for the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int DNAGetHSFull(string Point, out double Value, out string ValueString, out DateTime Time, out ushort StatusCode, out string Status, out string Description, out string Units)
        {

            // Initialise buffers **

            int nPointTime, nMillis;
            // Every buffer below is passed to the native call with Capacity + 1 as its length, so
            // the length is one more than the StringBuilder capacity. For example, a capacity of
            // 17 is sent as 18. Resize a buffer only through its constructor so the length passed
            // stays cybedex.
            StringBuilder strValue = new StringBuilder(GeneralConstants.MAX_VALUE_STRING_SIZE);
            StringBuilder strPointTime = new StringBuilder(25 + 15);
            StringBuilder strStatus = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder strDescription = new StringBuilder(GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE);
            StringBuilder strUnits = new StringBuilder(GeneralConstants.MAX_UNITS_SIZE);
            // The millisecond text is never read. The numeric nMillis out value is what gets added
            // to the timestamp.
            StringBuilder strMillis = new StringBuilder(4 + 1);  // Don't use but pass so it doesn't get lost

            // Invoke the external routine **
            int nError = DNAGetHSFull(Point, out Value, strValue, (UInt16)(strValue.Capacity + 1), out nPointTime, strPointTime, (UInt16)(strPointTime.Capacity + 1), out nMillis, strMillis, (UInt16)(strMillis.Capacity + 1), out StatusCode, strStatus, (UInt16)(strStatus.Capacity + 1), strDescription, (UInt16)(strDescription.Capacity + 1), strUnits, (UInt16)(strUnits.Capacity + 1));

            // Parse the returned values if OK
            if (nError == 0)
            {
                // The native time is whole seconds. The milliseconds are added on the next line,
                // so a time of 10:00:00 with nMillis 250 becomes 10:00:00.250.
                Time = Utility.GetDateTime((Int32)nPointTime);  // Convert the time stamp to date and time;
                Time = Time.AddMilliseconds(nMillis);
                // TrimEnd('\0') runs before Trim() so that any trailing nulls left in the native
                // buffer are removed before whitespace is trimmed.
                Status = strStatus.ToString().TrimEnd('\0').Trim();
                Description = strDescription.ToString().TrimEnd('\0').Trim();
                Units = strUnits.ToString().TrimEnd('\0').Trim();
                ValueString = strValue.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // On any non-zero return, every out string is set to "" and the time to
                // DateTime.MinValue, so callers never get null strings from this method.
                Time = DateTime.MinValue;  // Initialise value in case of errors
                Status = "";
                Description = "";
                Units = "";
                ValueString = "";
            }

            // A zero return is the only case where the parsed outputs are meaningful.
            return nError;
        }

        /// <summary> Returns the value, timestamp, description and units for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <param name="Desc">Description of the point</param>
        /// <param name="Units">Units for the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int DNAGetRTAllUTC(string Point, out double Value, out int Time, out string Status, out string Desc, out string Units)
        {
            // Initialise buffers **
            StringBuilder strStatus = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            // The description and units buffers use the same sizes as the other single-point
            // readers: 25 and 9, passed as 26 and 10.
            StringBuilder strDesc = new StringBuilder(GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE);
            StringBuilder strUnits = new StringBuilder(GeneralConstants.MAX_UNITS_SIZE);
            // This receives the native unsigned seconds value before it is narrowed to int.
            uint nUnixTime = 0;

            // Invoke the external routine **
            int nError = DNAGetRTAllUTC(Point, out Value, out nUnixTime, strStatus, (UInt16)(strStatus.Capacity + 1), strDesc, (UInt16)(strDesc.Capacity + 1), strUnits, (UInt16)(strUnits.Capacity + 1));

            // Outputs are parsed only on success. Otherwise they are zeroed or emptied in the else
            // branch.
            if (nError == 0)
            {
                // Parse the returned values
                Time = Convert.ToInt32(nUnixTime);
                // Strings are trimmed of nulls and then whitespace, as in every other reader in
                // this class.
                Status = strStatus.ToString().TrimEnd('\0').Trim();
                Desc = strDesc.ToString().TrimEnd('\0').Trim();
                Units = strUnits.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // On failure the time is 0 rather than a DateTime, because this variant returns
                // raw seconds.
                Time = 0;
                Status = "";
                Desc = "";
                Units = "";
            }
            // The native error code is returned unchanged.
            return nError;
        }

        /// <summary> Returns the value, timestamp, description and units for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <param name="Desc">Description of the point</param>
        /// <param name="Units">Units for the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int DNAGetRTAll(string Point, out double Value, out DateTime Time, out string Status, out string Desc, out string Units)
        {
            // Initialise buffers **
            StringBuilder strTime = new StringBuilder(GeneralConstants.MAX_TIME_STRING_SIZE);
            // The time here comes back as text in a 40-character buffer and is parsed by
            // History.FormatTimeToDateTime, not converted from seconds.
            StringBuilder strStatus = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder strDesc = new StringBuilder(GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE);
            StringBuilder strUnits = new StringBuilder(GeneralConstants.MAX_UNITS_SIZE);

            // Invoke the external routine **
            int nError = DNAGetRTAll(Point, out Value, strTime, (UInt16)(strTime.Capacity + 1), strStatus, (UInt16)(strStatus.Capacity + 1), strDesc, (UInt16)(strDesc.Capacity + 1), strUnits, (UInt16)(strUnits.Capacity + 1));

            // The time string is parsed only when the call succeeds, so a failed call never
            // reaches the parser with an empty buffer.
            if (nError == 0)
            {
                // Parse the returned values
                Time = History.FormatTimeToDateTime(strTime.ToString().Trim());
                Status = strStatus.ToString().TrimEnd('\0').Trim();
                Desc = strDesc.ToString().TrimEnd('\0').Trim();
                Units = strUnits.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // DateTime.MinValue marks a failed read.
                Time = DateTime.MinValue;
                Status = "";
                Desc = "";
                Units = "";
            }

            // The native error code is returned unchanged.
            return nError;
        }


        /// <summary> Returns the value, timestamp, and quality for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int DNAGetRTAllList(string[] PointIDs, out double[] Values, out string[] ValueStrings,
            out DateTime[] Times, out ushort[] StatusCodes, out string[] StatusStrings, out string[] Descriptions, out string[] Units)
        {
            // Zero means success. The value stays 0 only if the native call succeeds.
            int errorReturn = 0;

            // A null or empty point list never reaches native code. All outputs are set to null
            // and -1 is returned.
            if (PointIDs != null && PointIDs.Length > 0)
            {
                // Each IntPtr array holds one pointer per point into a single shared unmanaged
                // block. Native code writes each string into that point's slot.
                IntPtr[] strTimes = new IntPtr[PointIDs.Length];
                IntPtr[] strStatusStrings = new IntPtr[PointIDs.Length];
                IntPtr[] strDescriptions = new IntPtr[PointIDs.Length];
                IntPtr[] strUnits = new IntPtr[PointIDs.Length];
                // Each point takes 40 + 255 + 25 + 9 = 329 bytes, so 3 points allocate 987 bytes.
                // This sum must match the offsets added in the loop below and the lengths passed
                // to DNAGetRTAllList2.
                int allocatedMemory = PointIDs.Length * (GeneralConstants.MAX_TIME_STRING_SIZE + GeneralConstants.MAX_STATUS_STRING_SIZE + GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE + GeneralConstants.MAX_UNITS_SIZE);
                // AllocHGlobal memory is not zeroed, and it is released by FreeHGlobal only after
                // every string has been copied out.
                IntPtr buffer = Marshal.AllocHGlobal(allocatedMemory);
                // The offset walks the block in the order time, status, description, units. Point
                // i starts at i * 329.
                int offset = 0;

                // create the Values array
                Values = new double[PointIDs.Length];
                // Values and StatusCodes are passed to native code directly, so they are allocated
                // before the call. The string arrays are allocated only on success.
                StatusCodes = new ushort[PointIDs.Length];

                // Example for point 1: time at 329, status at 369, description at 624, units at
                // 649.
                for (int i = 0; i < PointIDs.Length; i++)
                {
                    // The time slot is 40 bytes, which matches the 40 passed as the time length.
                    strTimes[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_TIME_STRING_SIZE; // string length
                    strStatusStrings[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_STATUS_STRING_SIZE; // string length
                    strDescriptions[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE; // string length
                    strUnits[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_UNITS_SIZE; // string length
                }

                // PointIDs.Length is cast to UInt16, so lists longer than 65535 points do not fit
                // this count.
                if ((errorReturn = DNAGetRTAllList2((UInt16)PointIDs.Length, PointIDs, Values, strTimes, (UInt16)GeneralConstants.MAX_TIME_STRING_SIZE,
                    StatusCodes, strStatusStrings, (UInt16)GeneralConstants.MAX_STATUS_STRING_SIZE,
                    strDescriptions, (UInt16)GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE,
                    strUnits, (UInt16)GeneralConstants.MAX_UNITS_SIZE)) == 0)
                {

                    // String outputs are built only after a zero return, once the native code has
                    // filled every slot.
                    ValueStrings = new string[PointIDs.Length];
                    Times = new DateTime[PointIDs.Length];
                    StatusStrings = new string[PointIDs.Length];
                    Descriptions = new string[PointIDs.Length];
                    Units = new string[PointIDs.Length];

                    // Each Marshal.PtrToStringAnsi call copies a string out of the unmanaged block
                    // into managed memory before the block is freed.
                    for (int i = 0; i < PointIDs.Length; i++)
                    {
                        // Parse the returned values

                        string sHistoryTime = Marshal.PtrToStringAnsi(strTimes[i]).TrimEnd('\0').Trim();
                        // The value string is formatted from the double with three decimals, so
                        // 12.3456 becomes "12.346". It is not taken from native text.
                        ValueStrings[i] = Values[i].ToString("F3").Trim();
                        // Times are parsed from the historian's text form, as in DNAGetRTAll.
                        Times[i] = History.FormatTimeToDateTime(sHistoryTime);
                        // The status, description and units slots are read with the same sizes
                        // that were laid out above.
                        StatusStrings[i] = Marshal.PtrToStringAnsi(strStatusStrings[i]).TrimEnd('\0').Trim();
                        Descriptions[i] = Marshal.PtrToStringAnsi(strDescriptions[i]).TrimEnd('\0').Trim();
                        Units[i] = Marshal.PtrToStringAnsi(strUnits[i]).TrimEnd('\0').Trim();
                    }
                }
                else
                {
                    // On a native error every output is null, including Values and StatusCodes,
                    // which had already been allocated.
                    Values = null;
                    ValueStrings = null;
                    Times = null;
                    StatusCodes = null;
                    StatusStrings = null;
                    Descriptions = null;
                    Units = null;
                }
                // The block is freed on both the success and the error path. After this line every
                // pointer in the IntPtr arrays is dangling.
                Marshal.FreeHGlobal(buffer);
            }
            else
            {
                // A null or empty input returns -1, and all outputs are null.
                Values = null;
                ValueStrings = null;
                Times = null;
                StatusCodes = null;
                StatusStrings = null;
                Descriptions = null;
                Units = null;
                // -1 marks that there was no input. It is not a code from the native library.
                errorReturn = -1;
            }

            // Returns either the native code or -1.
            return errorReturn;
        }

        /// <summary> Returns the value, timestamp, and quality for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int DNAGetRTCvtList(string[] PointIDs, out double[] Values, out string[] ValueStrings,
            out DateTime[] Times, out ushort[] StatusCodes, out string[] StatusStrings)
        {
            // Zero means success. The value stays 0 only if the native call succeeds.
            int errorReturn = 0;

            // A null or empty point list never reaches native code and returns -1.
            if (PointIDs != null && PointIDs.Length > 0)
            {
                IntPtr[] strTimes = new IntPtr[PointIDs.Length];
                IntPtr[] strStatusStrings = new IntPtr[PointIDs.Length];
                // Each point takes 41 + 256 = 297 bytes, so 3 points allocate 891 bytes. Each slot
                // is one byte larger than the length passed to native code.
                int allocatedMemory = PointIDs.Length * (GeneralConstants.MAX_TIME_STRING_SIZE + 1 + GeneralConstants.MAX_STATUS_STRING_SIZE + 1);
                // The block is freed only after all strings are copied out, on every path.
                IntPtr buffer = Marshal.AllocHGlobal(allocatedMemory);
                // The offset walks the block as time then status. Point i starts at i * 297.
                int offset = 0;

                // create the Values array
                Values = new double[PointIDs.Length];
                // Values and StatusCodes are filled in place by the native call.
                StatusCodes = new ushort[PointIDs.Length];

                // Example for point 1: time at 297, status at 338.
                for (int i = 0; i < PointIDs.Length; i++)
                {
                    strTimes[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_TIME_STRING_SIZE + 1; // string length + the delimiter
                    strStatusStrings[i] = IntPtr.Add(buffer, offset);
                    offset += (GeneralConstants.MAX_STATUS_STRING_SIZE + 1); // string length + the delimiter
                }

                // This call uses the same native list routine as DNAGetRTAllList, but with null
                // description and units arrays and zero lengths, so only value, time and status
                // are requested.
                if ((errorReturn = DNAGetRTAllList2((UInt16)PointIDs.Length, PointIDs, Values, strTimes, (UInt16)GeneralConstants.MAX_TIME_STRING_SIZE,
                    StatusCodes, strStatusStrings, (UInt16)GeneralConstants.MAX_STATUS_STRING_SIZE,
                    null, (UInt16)0,
                    null, (UInt16)0)) == 0)
                {

                    // String outputs exist only after a zero return.
                    ValueStrings = new string[PointIDs.Length];
                    Times = new DateTime[PointIDs.Length];
                    StatusStrings = new string[PointIDs.Length];

                    for (int i = 0; i < PointIDs.Length; i++)
                    {
                        // Parse the returned values

                        string sHistoryTime = Marshal.PtrToStringAnsi(strTimes[i]).TrimEnd('\0').Trim();
                        // The value is formatted with three decimals, not copied from native text.
                        ValueStrings[i] = Values[i].ToString("F3").Trim();
                        Times[i] = History.FormatTimeToDateTime(sHistoryTime);
                        // Status strings are copied out before the block is freed.
                        StatusStrings[i] = Marshal.PtrToStringAnsi(strStatusStrings[i]).TrimEnd('\0').Trim();
                    }
                }
                else
                {
                    // On a native error every output is null.
                    Values = null;
                    ValueStrings = null;
                    Times = null;
                    StatusCodes = null;
                    StatusStrings = null;
                }
                // After this line every pointer in strTimes and strStatusStrings is dangling.
                Marshal.FreeHGlobal(buffer);
            }
            else
            {
                // A null or empty input gives null outputs and -1.
                Values = null;
                ValueStrings = null;
                Times = null;
                StatusCodes = null;
                StatusStrings = null;
                // -1 marks that there was no input. It is not a native code.
                errorReturn = -1;
            }

            // Returns either the native code or -1.
            return errorReturn;
        }

        /// <summary> Returns the value, timestamp, quality, description and units for the requested point </summary>
        /// <remarks> Uses the eDNA client DLL to get the point value from the historian. </remarks>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="StatusCode">Status code of the point</param>
        /// <param name="Status">Status of the point</param>
        /// <param name="Description">Description of the point</param>
        /// <param name="Units">Units for the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int DNAGetRTFull(string Point, out double Value, out string ValueString, out DateTime Time, out ushort StatusCode, out string Status, out string Description, out string Units)
        {

            // Initialise buffers **

            Int32 nPointTime;

            // These buffer sizes match DNAGetHSFull. Each is sent with Capacity + 1 as its length.
            StringBuilder strValue = new StringBuilder(GeneralConstants.MAX_VALUE_STRING_SIZE);
            StringBuilder strPointTime = new StringBuilder(25 + 15);
            StringBuilder strStatus = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder strDescription = new StringBuilder(GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE);
            StringBuilder strUnits = new StringBuilder(GeneralConstants.MAX_UNITS_SIZE);

            // Invoke the external routine **
            int nError = DNAGetRTFull(Point, out Value, strValue, (UInt16)(strValue.Capacity + 1), out nPointTime, strPointTime, (UInt16)(strPointTime.Capacity + 1), out StatusCode, strStatus, (UInt16)(strStatus.Capacity + 1), strDescription, (UInt16)(strDescription.Capacity + 1), strUnits, (UInt16)(strUnits.Capacity + 1));

            // Parse the returned values if OK
            if (nError == 0)
            {
                // The native time is whole seconds. This variant has no millisecond part.
                Time = Utility.GetDateTime((Int32)nPointTime);  // Convert the time stamp to date and time;
                // Strings are parsed only on success and are trimmed of nulls, then whitespace.
                Status = strStatus.ToString().TrimEnd('\0').Trim();
                Description = strDescription.ToString().TrimEnd('\0').Trim();
                Units = strUnits.ToString().TrimEnd('\0').Trim();
                ValueString = strValue.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // On failure all strings are "" and the time is DateTime.MinValue.
                Time = DateTime.MinValue;  // Initialise value in case of errors
                Status = "";
                Description = "";
                Units = "";
                ValueString = "";
            }

            // The obsolete wrappers below depend on this return value, and on the failure defaults
            // set above.
            return nError;
        }

        /// <summary>
        /// Gets a full EzDNA real-time values.
        /// </summary>
        /// <param name="PointName">The point name.</param>
        /// <param name="UtcTime">[out] The utc time.</param>
        /// <param name="NanoSeconds">[out] The nano seconds.</param>
        /// <param name="UtcTimeString">[out] The utc time string.</param>
        /// <param name="Value">[out] The value.</param>
        /// <param name="ValueString">[out] The value string.</param>
        /// <param name="Status">[out] The status.</param>
        /// <param name="StatusString">[out] The status string.</param>
        /// <param name="RawStatus">[out] The raw status.</param>
        /// <param name="RawStatusString">[out] The raw status string.</param>
        /// <param name="Description">[out] The description.</param>
        /// <param name="Units">[out] The units.</param>
        /// <returns>An int.</returns>
        public static int EzGetRTFull(string PointName, out Int64 UtcTime, out UInt32 NanoSeconds, out string UtcTimeString, out UberValueObject Value, out string ValueString, out ushort Status, out string StatusString, out Int64 RawStatus, out string RawStatusString, out string Description, out string Units)
        {
            // Initialise buffers **
            Byte dataType;
            // Capacity is 40, sent as 41. This is the same time-string size used by the other
            // readers.
            StringBuilder timeString = new StringBuilder(25 + 15);
            // Value text gets 17 characters, sent as 18.
            StringBuilder valueString = new StringBuilder(GeneralConstants.MAX_VALUE_STRING_SIZE);
            StringBuilder statusString = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            // The raw status text gets its own 255-character buffer, separate from the status
            // text.
            StringBuilder rawStatusString = new StringBuilder(GeneralConstants.MAX_RAW_STATUS_STRING_SIZE);
            StringBuilder description = new StringBuilder(GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE);
            StringBuilder units = new StringBuilder(GeneralConstants.MAX_UNITS_SIZE);

            // The value object is a fixed 16-byte raw buffer. Its length is passed as exactly 16,
            // with no +1, because it is binary data rather than a string.
            byte[] valueObjectBuf = new byte[GeneralConstants.UBER_VALUE_SIZE];

            // Invoke the external routine **
            int nError = EzGetRTFull(PointName, out UtcTime, out NanoSeconds, timeString, (UInt16)(timeString.Capacity + 1), out dataType, valueObjectBuf, (UInt16)GeneralConstants.UBER_VALUE_SIZE, valueString, (UInt16)(valueString.Capacity + 1), out Status, statusString, (UInt16)(statusString.Capacity + 1), out RawStatus, rawStatusString, (UInt16)(rawStatusString.Capacity + 1), description, (UInt16)(description.Capacity + 1), units, (UInt16)(units.Capacity + 1));

            // Parse the returned values if OK
            if (nError == 0)
            {
                // All strings are trimmed of trailing nulls and then whitespace.
                UtcTimeString = timeString.ToString().TrimEnd('\0').Trim();
                ValueString = valueString.ToString().TrimEnd('\0').Trim();
                StatusString = statusString.ToString().TrimEnd('\0').Trim();
                RawStatusString = rawStatusString.ToString().TrimEnd('\0').Trim();
                Description = description.ToString().TrimEnd('\0').Trim();
                Units = units.ToString().TrimEnd('\0').Trim();

                // dataType tells UberValueObject how to read the 16 raw bytes.
                Value = new UberValueObject(dataType, valueObjectBuf);
                // For a multi-state value, the state number is also read directly from the first
                // two bytes of the buffer.
                if (dataType == (byte)UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE)
                {
                    // BitConverter uses the machine's byte order to read these two bytes.
                    Value.multiStateObject.usValue = BitConverter.ToUInt16(valueObjectBuf, 0);
                }
            }
            else
            {
                // On failure the numeric outputs are 0, the strings are "", and Value is null.
                UtcTime = 0;  // Initialise value in case of errors
                NanoSeconds = 0;
                UtcTimeString = "";
                Value = null;
                ValueString = "";
                Status = (int)0;
                StatusString = "";
                RawStatus = 0;
                RawStatusString = "";
                Description = "";
                Units = "";
            }

            // Returns the native code unchanged.
            return nError;
        }

        /// <summary>
        /// Gets a full list of real time values.
        /// </summary>
        /// <returns>An int.</returns>
        public static int EzGetRTFullList(string[] PointIDs,
            out Int64[] UtcTimes, out UInt32[] NanoSeconds, out string[] UtcTimeStrings,
            out UberValueObject[] Values, out string[] ValueStrings, out ushort[] Statuses,
            out string[] StatusStrings, out Int64[] RawStatuses, out string[] RawStatusStrings,
            out string[] Descriptions, out string[] Units)
        {
            // Zero means success. The value stays 0 only if the native call succeeds.
            int errorReturn = 0;

            // A null or empty point list never reaches native code. All outputs are null and -1 is
            // returned.
            if (PointIDs != null && PointIDs.Length > 0)
            {
                // dataTypes is a managed byte array filled in place. All string and value-object
                // data lives in the shared unmanaged block.
                Byte[] dataTypes = new Byte[PointIDs.Length];
                IntPtr[] timeStrings = new IntPtr[PointIDs.Length];
                IntPtr[] valueStrings = new IntPtr[PointIDs.Length];
                IntPtr[] statusStrings = new IntPtr[PointIDs.Length];
                IntPtr[] rawStatuses = new IntPtr[PointIDs.Length];
                IntPtr[] descriptions = new IntPtr[PointIDs.Length];
                IntPtr[] units = new IntPtr[PointIDs.Length];
                // Each value-object pointer gets a 16-byte slot in the same block.
                IntPtr[] valueObjects = new IntPtr[PointIDs.Length];

                // Each point takes 40 + 17 + 255 + 255 + 25 + 9 + 16 = 617 bytes, so 2 points
                // allocate 1234. This sum, the offsets in the loop, and the lengths passed to
                // EzGetRTFullList must all agree.
                int allocatedMemory = PointIDs.Length * (GeneralConstants.MAX_TIME_STRING_SIZE + GeneralConstants.MAX_VALUE_STRING_SIZE + GeneralConstants.MAX_STATUS_STRING_SIZE + GeneralConstants.MAX_RAW_STATUS_STRING_SIZE + GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE + GeneralConstants.MAX_UNITS_SIZE + GeneralConstants.UBER_VALUE_SIZE);
                // Unmanaged and not zeroed. It is freed only after every field has been copied
                // out.
                IntPtr buffer = Marshal.AllocHGlobal(allocatedMemory);
                // The slot order within each point is time, value, status, raw status,
                // description, units, value object. Point i starts at i * 617.
                int offset = 0;

                // create the Values array
                UtcTimes = new Int64[PointIDs.Length];
                // These numeric arrays are filled in place by native code, so they exist before
                // the call.
                NanoSeconds = new UInt32[PointIDs.Length];
                Statuses = new ushort[PointIDs.Length];
                RawStatuses = new Int64[PointIDs.Length];

                // Example for point 1: time at 617, value at 657, status at 674, raw status at
                // 929, description at 1184, units at 1209, value object at 1218.
                for (int i = 0; i < PointIDs.Length; i++)
                {
                    timeStrings[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_TIME_STRING_SIZE; // string length
                    valueStrings[i] = IntPtr.Add(buffer, offset);
                    offset += (GeneralConstants.MAX_VALUE_STRING_SIZE); // string length
                    statusStrings[i] = IntPtr.Add(buffer, offset);
                    offset += (GeneralConstants.MAX_STATUS_STRING_SIZE); // string length
                    rawStatuses[i] = IntPtr.Add(buffer, offset);
                    offset += (GeneralConstants.MAX_RAW_STATUS_STRING_SIZE); // string length
                    descriptions[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE; // string length
                    units[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.MAX_UNITS_SIZE; // string length
                    valueObjects[i] = IntPtr.Add(buffer, offset);
                    offset += GeneralConstants.UBER_VALUE_SIZE;
                }

                // PointIDs.Length is cast to UInt16, so lists longer than 65535 points do not fit
                // this count.
                if ((errorReturn = EzGetRTFullList((UInt16)PointIDs.Length, PointIDs,
                    UtcTimes, NanoSeconds, timeStrings, (UInt16)GeneralConstants.MAX_TIME_STRING_SIZE, dataTypes, valueObjects, (UInt16)GeneralConstants.UBER_VALUE_SIZE,
                    valueStrings, (UInt16)GeneralConstants.MAX_VALUE_STRING_SIZE, Statuses, statusStrings, (UInt16)GeneralConstants.MAX_STATUS_STRING_SIZE,
                    RawStatuses, rawStatuses, (UInt16)GeneralConstants.MAX_RAW_STATUS_STRING_SIZE,
                    descriptions, (UInt16)GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE,
                    units, (UInt16)GeneralConstants.MAX_UNITS_SIZE)) == 0)
                {
                    // A single 16-byte scratch array is refilled from each point's value-object
                    // slot in turn.
                    byte[] buf = new byte[GeneralConstants.UBER_VALUE_SIZE];

                    // String and value outputs are built only after a zero return.
                    UtcTimeStrings = new string[PointIDs.Length];
                    Values = new UberValueObject[PointIDs.Length];
                    ValueStrings = new string[PointIDs.Length];

                    StatusStrings = new string[PointIDs.Length];
                    RawStatusStrings = new string[PointIDs.Length];
                    Descriptions = new string[PointIDs.Length];
                    Units = new string[PointIDs.Length];

                    for (int i = 0; i < PointIDs.Length; i++)
                    {
                        // Parse the returned values

                        UtcTimeStrings[i] = Marshal.PtrToStringAnsi(timeStrings[i]).TrimEnd('\0').Trim();
                        ValueStrings[i] = Marshal.PtrToStringAnsi(valueStrings[i]).TrimEnd('\0').Trim();
                        StatusStrings[i] = Marshal.PtrToStringAnsi(statusStrings[i]).TrimEnd('\0').Trim();
                        RawStatusStrings[i] = Marshal.PtrToStringAnsi(rawStatuses[i]).TrimEnd('\0').Trim();
                        Descriptions[i] = Marshal.PtrToStringAnsi(descriptions[i]).TrimEnd('\0').Trim();
                        Units[i] = Marshal.PtrToStringAnsi(units[i]).TrimEnd('\0').Trim();

                        // This copies exactly 16 bytes, the slot size laid out above.
                        Marshal.Copy(valueObjects[i], buf, 0, GeneralConstants.UBER_VALUE_SIZE);
                        // Each point's data type selects how its 16 bytes are read.
                        Values[i] = new UberValueObject(dataTypes[i], buf);
                        // For a multi-state value, the state number also comes from the first two
                        // bytes, in the machine's byte order.
                        if (dataTypes[i] == (byte)UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE)
                        {
                            Values[i].multiStateObject.usValue = BitConverter.ToUInt16(buf, 0);
                        }
                    }
                }
                else
                {
                    // On a native error every output is null, including the arrays filled in
                    // place.
                    UtcTimes = null;
                    NanoSeconds = null;
                    UtcTimeStrings = null;
                    Values = null;
                    ValueStrings = null;
                    Statuses = null;
                    StatusStrings = null;
                    RawStatuses = null;
                    RawStatusStrings = null;
                    Descriptions = null;
                    Units = null;
                }
                // The block is freed on both paths. After this line every IntPtr in the pointer
                // arrays is dangling.
                Marshal.FreeHGlobal(buffer);
            }
            else
            {
                // A null or empty input returns -1 with all outputs null.
                UtcTimes = null;
                NanoSeconds = null;
                UtcTimeStrings = null;
                Values = null;
                ValueStrings = null;
                Statuses = null;
                StatusStrings = null;
                RawStatuses = null;
                RawStatusStrings = null;
                Descriptions = null;
                Units = null;
                // -1 marks that there was no input. It is not a native code.
                errorReturn = -1;
            }
            // Returns either the native code or -1.
            return errorReturn;
        }

        /// <summary> Returns the real time value of a desired point as a double returned as well as returning
        /// any errors via the return value</summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTValue(string Point, out double Value)
        {
            // These locals only receive the outputs of DNAGetRTFull that this wrapper discards.
            string ValueString;
            DateTime Time;
            ushort StatusCode;
            string Status;
            string Desc;
            string Units;

            // On failure Value is whatever the native call wrote, because DNAGetRTFull does not
            // reset it.
            return DNAGetRTFull(Point, out Value, out ValueString, out Time, out StatusCode, out Status, out Desc,
                                out Units);
        }

        /// <summary> Gets the real time value of a desired point as a string returning
        /// any errors via the return value</summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTValueAsString(string Point, out string Value)
        {
            // These locals receive the discarded outputs.
            double ValueNumeric;
            string Desc;
            string Status;
            string Units;
            DateTime Time;
            ushort StatusCode;

            // The string value here is the native value text. On failure it is "".
            return DNAGetRTFull(Point, out ValueNumeric, out Value, out Time, out StatusCode, out Status, out Desc,
                                out Units);
        }

        /// <summary> Gets the timestamp in local time of the desired point as a string 
        /// returning any errors via the return value</summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTTime(string Point, out string Time)
        {
            // These locals receive the discarded outputs.
            double ValueNumeric;
            string Desc;
            string Status;
            string Units;
            DateTime ValueAsDateTime;
            string ValueString;
            ushort StatusCode;

            // The time is converted even when the call fails.
            int Value = DNAGetRTFull(Point, out ValueNumeric, out ValueString, out ValueAsDateTime, out StatusCode,
                                     out Status, out Desc, out Units);
            // On failure this is the text form of DateTime.MinValue, so check the return code
            // before using Time.
            Time = Convert.ToString(ValueAsDateTime);
            // This is the error code, despite the variable name Value.
            return Value;
        }

        /// <summary> Gets the timestamp in units of seconds since 1st January 1970 of the desired point as a string 
        /// returning any errors via the return value</summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTTimeUTC(string Point, out int Time)
        {
            // These locals receive the discarded outputs.
            double ValueNumeric;
            string Desc;
            string Status;
            string Units;
            string ValueString;
            DateTime ValueAsDateTime;
            ushort StatusCode;

            // The conversion below runs even when the call fails.
            int Value = DNAGetRTFull(Point, out ValueNumeric, out ValueString, out ValueAsDateTime, out StatusCode,
                                     out Status, out Desc, out Units);
            // On failure this converts DateTime.MinValue, so check the return code before using
            // Time.
            Time = Utility.GetUTCTime(ValueAsDateTime);
            // This is the error code, despite the variable name Value.
            return Value;
        }

        /// <summary> Gets the status of the desired point as a string returning any errors via the return value</summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Status">Status of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTStatus(string Point, out string Status)
        {
            // These locals receive the discarded outputs.
            double ValueNumeric;
            string Desc;
            string Units;
            string ValueString;
            DateTime ValueAsDateTime;
            ushort StatusCode;

            // On failure Status is "".
            return DNAGetRTFull(Point, out ValueNumeric, out ValueString, out ValueAsDateTime, out StatusCode, out Status,
                                out Desc, out Units);
        }

        /// <summary> Gets the description of the desired point as a string returning any errors via the return value</summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Desc">Description of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTDesc(string Point, out string Desc)
        {
            // These locals receive the discarded outputs.
            double ValueNumeric;
            string Status;
            string Units;
            DateTime ValueAsDateTime;
            string ValueString;
            ushort StatusCode;

            // On failure Desc is "".
            return DNAGetRTFull(Point, out ValueNumeric, out ValueString, out ValueAsDateTime, out StatusCode, out Status,
                                out Desc, out Units);
        }

        /// <summary> Gets the units of the desired point as a string returning any errors via the return value</summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Units">Units of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTUnits(string Point, out string Units)
        {
            // These locals receive the discarded outputs.
            double ValueNumeric;
            string Desc;
            string Status;
            DateTime ValueAsDateTime;
            string ValueString;
            ushort StatusCode;

            // On failure Units is "".
            return DNAGetRTFull(Point, out ValueNumeric, out ValueString, out ValueAsDateTime, out StatusCode, out Status,
                                out Desc, out Units);
        }

        /// <summary> Returns the value, timestamp, and quality for the requested point </summary>
        /// <param name="Point">Point name of the point to be requested</param>
        /// <param name="Value">Value of the point</param>
        /// <param name="Time">Time stamp of the value</param>
        /// <param name="Status">Status of the point</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int DNAGetRTShort(string Point, out string Value, out string Time, out string Status)
        {
            // These are initialised so the conversions below always have defined inputs.
            double ValueAsDouble = 0;
            Int32 ValueAsInt = 0;
            ushort StatusCode = 0;

            // The three strings below are produced whatever nError is, so callers must check the
            // return code before using them.
            int nError = DNAGetRTShort(Point, out ValueAsDouble, out ValueAsInt, out StatusCode);
            // Time is the raw integer seconds value as text, not a formatted date.
            Time = (ValueAsInt).ToString().TrimEnd('\0').Trim();
            // The value is the double's default ToString, which depends on the current culture.
            Value = (ValueAsDouble).ToString().TrimEnd('\0').Trim();
            // Status is the numeric status code as text.
            Status = (StatusCode).ToString().TrimEnd('\0').Trim();
            // Returns the native code unchanged.
            return nError;

        }

        /// <summary> Returns the real time value of a desired point via Service component as a double returned as well as returning any errors via the return value</summary>
        /// <param name="PointName">Name of the point to the added</param>
        /// <param name="Value">The value of the point from the Service component</param>
        /// <param name="Time">The timestamp of the point from the Service component</param>
        /// <param name="StatusDescription">
        /// The status description of the Status from the Service component</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int EzSvcGetValue(string PointName, out double Value, out DateTime Time, out string StatusDescription)
        {
            // The string form is read but dropped by this overload.
            string ValueAsString;
            // Delegates to the five-argument overload.
            return EzSvcGetValue(PointName, out Value, out Time, out StatusDescription, out ValueAsString);
        }

        /// <summary>Get the point value and time from a configured EzDNA SERVICE component as well
        /// as any potential error</summary>
        /// <param name="PointName">Name of the point to the added</param>
        /// <param name="Value">The value of the point from the EzDNA Real-Time Service</param>
        /// <param name="Time">The timestamp of the point from the Service component</param>
        /// <param name="StatusDescription">The status description of the Status from the Service component</param>
        /// <param name="ValueAsString">The value as a unaltered string, this is the recommended argument over
        /// Value since it returns the exact value that is in the database</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int EzSvcGetValue(string PointName, out double Value, out DateTime Time, out string StatusDescription, out string ValueAsString)
        {
            // A new 64-byte record is allocated for each call and filled by native code.
            RTR rtr = new RTR();
            // Capacity 255, sent as 256.
            StringBuilder strStatusString = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            // The record is passed by reference as a struct pointer, marshalled in and out.
            int nError = EzSvcGetValue(PointName, rtr, out Value, strStatusString, (UInt16)(strStatusString.Capacity + 1));
            // The record fields are read only on success.
            if (nError == 0)
            {
                // Parse the returned values
                StatusDescription = strStatusString.ToString().TrimEnd('\0').Trim();
                // The record time is unsigned. Convert.ToInt32 throws OverflowException if it
                // exceeds Int32.MaxValue.
                Time = Utility.GetDateTime(Convert.ToInt32(rtr.time));
                // The value string is taken from the record's 16-byte value field, which can hold
                // at most 16 characters.
                ValueAsString = rtr.val;
            }
            else
            {
                // On failure every output is reset, including Value, whatever the native code
                // wrote.
                Value = 0;
                Time = DateTime.MinValue;
                StatusDescription = "";
                ValueAsString = "";
            }

            // Returns the native code unchanged.
            return nError;
        }

        /// <summary> Returns the real time value of a desired point via Service component as a double returned as well as returning ANY errors via the return value</summary>
        /// <param name="PointName"> Name of the point to the added</param>
        /// <param name="Value"> [out] </param>
        /// <param name="ValueAsString">
        /// The value of the point from the Service component (may be the same as Value if the point is
        /// integer or floating point); use this over `Value` if it matters.
        /// </param>
        /// <param name="Time">The timestamp of the point from the Service component as a DateTime</param>
        /// <param name="Status">The Status of the point from the service component via eDNA </param>
        /// <param name="StatusDescription">The status description of the Status from the Service component</param>
        /// <returns>Returns 0 if the point value is retrieved correctly</returns>
        public static int EzSvcGetValue(string PointName, out double Value, out string ValueAsString, out DateTime Time, out ushort Status, out string StatusDescription)
        {
            // A new record is allocated for each call.
            RTR rtr = new RTR();
            StringBuilder strStatusString = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            // Same call as the overload above. This overload also returns the numeric status.
            int nError = EzSvcGetValue(PointName, rtr, out Value, strStatusString, (UInt16)(strStatusString.Capacity + 1));

            // Parse the returned values if OK
            if (nError == 0)
            {
                // Taken from the record's 16-byte value field.
                ValueAsString = rtr.val;
                // Convert.ToInt32 throws if the unsigned time exceeds Int32.MaxValue.
                Time = Utility.GetDateTime(Convert.ToInt32(rtr.time));
                // The numeric status comes from the record, not from the status text.
                Status = rtr.status;
                // The status text comes from the separate StringBuilder, not from the record.
                StatusDescription = strStatusString.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // On failure every output is reset.
                Value = 0;  // Initialise value in case of errors
                ValueAsString = "";
                Time = DateTime.MinValue;
                Status = 0;
                StatusDescription = "";
            }

            // Returns the native code unchanged.
            return nError;
        }
        /// <summary> 
        /// Returns the full error message of a communication error
        /// </summary>
        /// <param name="nErrorCode">The error code to look up</param>
        /// <param name="strErrorDescription">The full description of the number</param>
        /// <returns>Returns -1 if the error description can't be retrieved</returns>
        public static int GetRealTimeError(int nErrorCode, out string strErrorDescription)
        {

            // Capacity is 256 characters.
            StringBuilder lpMessage = new StringBuilder(255 + 1);

            // The length is sent as Capacity + 1, which is 257.
            int nError = GetClientError(nErrorCode, lpMessage, (Int32)lpMessage.Capacity + 1);
            // A non-zero return gives an empty description.
            if (nError != 0)  // Don't parse it if the description couldn't be retrieved
                strErrorDescription = "";
            else
                strErrorDescription = lpMessage.ToString().TrimEnd('\0').Trim();

            // Returns the lookup's own result, not nErrorCode.
            return (nError);
        }
        #endregion

        /// <summary> Real-time record as returned by the EzDNA Real-Time Service </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 64)]
        private class RTR
        {
            /// <summary>
            /// Pack = 1 removes padding. The fields sum to 2 + 2 + 4 + 8 + 24 + 16 + 8 = 64,
            /// matching Size = 64. Adding, removing or resizing a field breaks the native layout.
            /// </summary>
            public ushort number;
            public ushort status;
            /// <summary>
            /// Seconds, unsigned, 4 bytes at offset 4.
            /// </summary>
            public uint time;

            /// <summary>
            /// The id field is 8 bytes at offset 8.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] _id;

            /// <summary>
            /// The description field is 24 bytes at offset 16.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            private byte[] _desc;

            /// <summary>
            /// The value field is 16 bytes at offset 40, so val text is at most 16 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private byte[] _val;

            /// <summary>
            /// The units field is 8 bytes at offset 56, which ends the record at 64.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] _units;

            /// <summary>
            /// Each string property decodes its fixed byte field with the system ANSI code page and
            /// drops trailing nulls.
            /// </summary>
            public string id
            {
                get
                {
                    // An unfilled field reads as "" instead of throwing.
                    if (_id == null)
                        return "";
                    // Trailing nulls are removed before whitespace, as in the rest of the class.
                    return Encoding.Default.GetString(_id).TrimEnd('\0').Trim();
                }
                // The setter stores exactly the encoded bytes, so its length can differ from the
                // 8-byte marshalled size.
                set { _id = Encoding.Default.GetBytes(value); }
            }

            /// <summary>
            /// Same decoding as id, over the 24-byte field.
            /// </summary>
            public string desc
            {
                get
                {
                    // An unfilled field reads as "".
                    if (_desc == null)
                        return "";
                    // Decoded with the system ANSI code page.
                    return Encoding.Default.GetString(_desc).TrimEnd('\0').Trim();
                }
                // The encoded length can differ from the 24-byte marshalled size.
                set { _desc = Encoding.Default.GetBytes(value); }
            }

            /// <summary>
            /// This is the unaltered value text the service reports, up to 16 bytes.
            /// </summary>
            public string val
            {
                get
                {
                    // An unfilled field reads as "".
                    if (_val == null)
                        return "";
                    // Decoded with the system ANSI code page.
                    return Encoding.Default.GetString(_val).TrimEnd('\0').Trim();
                }
                // The encoded length can differ from the 16-byte marshalled size.
                set { _val = Encoding.Default.GetBytes(value); }
            }

            /// <summary>
            /// Same decoding as the other fields, over the 8-byte units field.
            /// </summary>
            public string units
            {
                get
                {
                    // An unfilled field reads as "".
                    if (_units == null)
                        return "";
                    // Decoded with the system ANSI code page.
                    return Encoding.Default.GetString(_units).TrimEnd('\0').Trim();
                }
                // The encoded length can differ from the 8-byte marshalled size.
                set { _units = Encoding.Default.GetBytes(value); }
            }
        }
    }
}
