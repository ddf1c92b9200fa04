/*
 * Wraps the native ezdnaapi.dll entry points that read and change point, service and
 * configuration-record data. Private extern declarations take raw StringBuilder, byte-array or
 * pointer buffers, and public static wrappers of the same names size those buffers, call the
 * native function and turn the results into trimmed .NET strings, arrays or DateTime values. Most
 * calls return the native int code, with 0 treated as success; on failure the wrappers hand back
 * empty strings, null arrays or DateTime.MinValue rather than partial data. The runtime-list
 * wrappers first ask DNAGetRTNum for the current record count, size a byte buffer from it, and cut
 * the fixed-width records apart with splitStringRecords. The nested CM_HEADER_GROUP and
 * CM_2A_GROUP classes mirror a packed configuration record byte for byte, expose each field as a
 * string property, and are handed to the ReadCMRecords and WriteCMRecords calls.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// The Configuration class provides access to read and write configuration 
    /// function in DNA servers.
    /// </summary>
    public static class Configuration
    {
        #region "Native Function Declarations"

        // The "DclCall" function is used to by the configuration endpoints to
        // allow studio to send commands to the servers.
        [DllImport("ezdnaapi.dll", EntryPoint = "DclCall", CharSet = CharSet.Ansi)]
        public static extern int DclCall(string Service, byte[] SendBuffer, UInt16 SendBufferLength, byte[] ReceiveBuffer, UInt16 ReceiveBufferLength, out UInt16 ActualLengthReceived);

        /// <summary>
        /// No buffer length crosses the boundary here, so the capacity of 18 characters that the
        /// public overload gives its StringBuilder is the only limit on what the native call may
        /// write. The result is reached through the overload with an out string, which does the
        /// trimming.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientSvcDirName", CharSet = CharSet.Ansi)]
        static extern int DnaClientSvcDirName(StringBuilder Service);

        /// <summary>
        /// The managed name differs in case from the export GetDBServError. It is used only through
        /// GetConfigurationError, which supplies a 200-character builder and announces its size as
        /// 201, one more than Capacity, so there is room for a terminating null.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "GetDBServError", CharSet = CharSet.Ansi)]
        static extern int GetDbServError(int nErrorCode, StringBuilder strErrorDescription, int cbErrorDescription);

        // The "DnaClientSvcConnect" function is used to connect to a remote service. Specifying 
        // an empty string for the service (Or NULL and variants) will reset a client service.
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientSvcDirConnect", CharSet = CharSet.Ansi)]
        public static extern int DnaClientSvcConnect(string Service);

        /// <summary>
        /// This connect call takes a service type as well as the service name, unlike
        /// DnaClientSvcConnect above. It is public and has no wrapper, so callers get the native
        /// int code unchanged and must read it themselves.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientNativeDSConnect", CharSet = CharSet.Ansi)]
        public static extern int DnaClientNativeDSConnect(string Service, string Service_type);

        // The "DnaClientDisconnect" function is used to disconnect to a remote service.
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaClientDisconnect", CharSet = CharSet.Ansi)]
        public static extern int DnaClientDisconnect(string Service);
        // returns the number of (24x7) and used (24x7) points
        // in a service's runtime database
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTNum", CharSet = CharSet.Ansi)]
        public static extern int DNAGetRTNum(string Service,
          out UInt32 MaxRecords, out UInt32 CurrentRecord);
        /// <summary>
        /// This call takes nine output buffers, each followed by its length. The wrapper passes
        /// them in the fixed order Security, Alarm, History, Config, ConfigTable, Admin, SysLog,
        /// Aux1, Aux2, and that order must stay the same as the native parameter order. Each buffer
        /// is a 64-character builder announced as length 65.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetRTRefs", CharSet = CharSet.Ansi)]
        static extern int DnaGetRTRefs(string Service, StringBuilder Security, int LenSecurity, StringBuilder Alarm, int LenAlarm, StringBuilder History, int LenHistory, StringBuilder Config, int LenConfig, StringBuilder ConfigTable, int LenConfigTable, StringBuilder Admin, int LenAdmin, StringBuilder SysLog, int LenSysLog, StringBuilder Aux1, int LenAux1, StringBuilder Aux2, int LenAux2);

        /// <summary>
        /// No lengths are passed for the three output buffers, so the wrapper's capacities of 10,
        /// 10 and 1000 characters for site, service and point id are the only bounds.
        /// SplitPointNameEx below does the same split but carries a length for each buffer.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "SplitPointName", CharSet = CharSet.Ansi)]
        static extern int SplitPointName(string FullPointName, StringBuilder Site, StringBuilder Service, StringBuilder PointId);

        /// <summary>
        /// This is the same split as SplitPointName, but each buffer is followed by an int length.
        /// The wrapper sets each length to Capacity + 1, which gives 11, 11 and 1001 for builders
        /// of 10, 10 and 1000.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "SplitPointNameEx", CharSet = CharSet.Ansi)]
        static extern int SplitPointNameEx(string FullPointName, StringBuilder Site, int SiteLen, StringBuilder Service, int ServiceLen, StringBuilder PointId, int PointIdLen);

        /// <summary>
        /// This call is public and has no wrapper. It takes a ushort status word and returns the
        /// native int result directly, so callers must interpret that value themselves.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "IsDigital", CharSet = CharSet.Ansi)]
        public static extern int IsDigital(ushort Status);

        /// <summary>
        /// The buffer length here is a ushort, so each wrapper casts Capacity + 1 down to it.
        /// Capacities must stay at or below 65534 for that cast to carry the true length; the
        /// wrapper uses 256, which gives 257.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ShortIdFromLongId", CharSet = CharSet.Ansi)]
        static extern int ShortIdFromLongId(string Service, string LongId, StringBuilder PointName, ushort LenPointName);

        /// <summary>
        /// This call resolves a point name without a separate service argument, unlike
        /// ShortIdFromLongId. Its wrapper gives it a 256-character buffer announced as 257 and
        /// returns an empty string on a nonzero code.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "LongIdFromShortId", CharSet = CharSet.Ansi)]
        static extern int LongIdFromShortId(string PointName, StringBuilder LongId, ushort LenLongId);

        /// <summary>
        /// The signature matches ShortIdFromLongId. Its wrapper is built the same way, with a
        /// 256-character buffer announced as 257, and differs only in which export it calls.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ShortIdFromLongIdCaseSensitive", CharSet = CharSet.Ansi)]
        static extern int ShortIdFromLongIdCaseSensitive(string Service, string LongId, StringBuilder PointName, ushort LenPointName);

        //The "ReadCMRecords" Wrapper is used to read certain fields pertaining 
        //to the designated Point.
        //There are two ways to use this Wrapper: [Initial change] 5-27-2003
        // (1) [Note: the DNA Server MUST be running]
        //  (i)   read data from the CM database for the designated Point for 
        //        CM maintenance . 
        //  (ii)  set the iForUpdate flag to TURE.
        //  (iii) modify the datum in the structure.    
        //  (iv)  call ReadCMRecords function
        //
        // (2) [Note: The DNA Server is NOT a neccessary condition]
        //  (i)   read data from the CM database for the designated Point for 
        //        regular Point (e.g. Monitoring, Batch and so on) parameter retrieval.
        //  (ii)  make sure the iForUpdate flag to be FALSE.
        //  (iii) call ReadCMRecords function
        // 
        // Care must be taken to allow only one application to read for updating
        // at any given time.
        [DllImport("ezdnaapi.dll", EntryPoint = "ReadCMRecords", CharSet = CharSet.Ansi)]
        public static extern int ReadCMRecords(string Point,
            [In, Out, MarshalAs(UnmanagedType.LPStruct)] CM_HEADER_GROUP HEADER,
            [In, Out, MarshalAs(UnmanagedType.LPStruct)] CM_2A_GROUP GROUP,
            int iForUpdate);

        /// <summary>
        /// This variant adds an iFlashMessage flag to ReadCMRecords. HEADER and GROUP are marked In
        /// and Out, so the marshaller copies their fixed byte arrays into native memory before the
        /// call and copies them back afterwards. The class instances the caller passes are
        /// therefore the ones that hold the record once the call returns. The public three-argument
        /// overload further down calls this one with both flags set to 0.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "ReadCMRecordsEx", CharSet = CharSet.Ansi)]
        public static extern int ReadCMRecordsEx(string Point,
            [In, Out, MarshalAs(UnmanagedType.LPStruct)] CM_HEADER_GROUP HEADER,
            [In, Out, MarshalAs(UnmanagedType.LPStruct)] CM_2A_GROUP GROUP,
            int iForUpdate,
            int iFlashMessage);

        //return values are ref_field01 through ref_field_10 in CM db for a 
        //given Site.Service.Tagname
        [DllImport("ezdnaapi.dll", EntryPoint = "ReadCMRecordsRefFields", CharSet = CharSet.Ansi)]
        static extern int ReadCMRecordsRefFields(string Point, StringBuilder RefField01, ushort LenRefField01, StringBuilder RefField02, ushort LenRefField02, StringBuilder RefField03, ushort LenRefField03, StringBuilder RefField04, ushort LenRefField04, StringBuilder RefField05, ushort LenRefField05, StringBuilder RefField06, ushort LenRefField06, StringBuilder RefField07, ushort LenRefField07, StringBuilder RefField08, ushort LenRefField08, StringBuilder RefField09, ushort LenRefField09, StringBuilder RefField10, ushort LenRefField10, int iFlashMessage);

        //The "WriteCMRecordsEx" function is used to update the server CM entries. 
        //When used in this way, the Remote procedure call functionality will 
        //update the server CM tables, saving the changes to disk and 
        //automatically re-initialise the servers
        //WHEN this function is called, the DNA Server is REQUIRED to run in the 
        //same directory in order to update the CM database properly.
        [DllImport("ezdnaapi.dll", EntryPoint = "WriteCMRecordsEx", CharSet = CharSet.Ansi)]
        public static extern int WriteCMRecordsEx(
            CM_HEADER_GROUP HEADER,
            CM_2A_GROUP GROUP,
            int ReplaceExisting,
            int TickleService,
            int FlashMessage);

        //Writes record to a service that has redundency configured. Works in two stage.
        //First call this function with only the HEADER filled in. Existing is ouput variable, 
        //it will be TRUE if a record for the indentifier exixts and False if it does not occur.
        //If Existing if FALSE it will add a new record to both services.
        //If Existing is TRUE it will overwrite the existing record with the GROUP CM entries if
        //the bOverwrite flag is set.
        [DllImport("ezdnaapi.dll", EntryPoint = "WriteCMRedundantRecords", CharSet = CharSet.Ansi)]
        public static extern int WriteCMRedundantRecords(
            CM_HEADER_GROUP HEADER,
            CM_2A_GROUP GROUP,
            out bool Existing,
            bool ReplaceExisting,
            bool TickleService,
            bool FlashMessage);

        //The WriteCMRecordsRefFields wrapper is used to write to the reference fields 
        //of a CM record. 
        //Ref field 1 through 9 can be a max of 255 characters if PassLengths is true. 
        //Ref field 10 can be only 239 characters because a length byte is required.
        //We MUST have the length of the string being passed in byte 0 for unsigned 
        //numbers in byte 0. If we do not have this inforamtion then we will not know 
        //the length of the string. the highest bit for signed numbers is the senable bit 
        //so we can't have the length for any wrapper that does this. Ref field 10 can 
        //be only 239 characters because a length byte is required.
        [DllImport("ezdnaapi.dll", EntryPoint = "WriteCMRecordsRefFields", CharSet = CharSet.Ansi)]
        public static extern int WriteCMRecordsRefFields(
            string strPoint,
            string strRefField01,
            string strRefField02,
            string strRefField03,
            string strRefField04,
            string strRefField05,
            string strRefField06,
            string strRefField07,
            string strRefField08,
            string strRefField09,
            string strRefField10,
            int iTickleService,
            int iFlashMessage);

        //Delete the CM entry of the DNA Server where "Point" identifying the entry. 
        //The DNA Server MUST run in the same directoty, and the server's point is Deleted.
        [DllImport("ezdnaapi.dll", EntryPoint = "DeleteCMRecords", CharSet = CharSet.Ansi)]
        public static extern int DeleteCMRecords(string Point, int TickleService);

        /// <summary>
        /// This variant adds a FlashMessage flag to DeleteCMRecords. Both are public and have no
        /// wrapper, so callers receive the native int code directly.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DeleteCMRecordsEx", CharSet = CharSet.Ansi)]
        public static extern int DeleteCMRecordsEx(string Point, int TickleService, int FlashMessage);

        // Return the total number of records in the CM database and the max number
        // of records possible in the CM database for that service. (type = Service.eLocalDB=0, eDirectoryDB=1 & eCdb=2)
        [DllImport("ezdnaapi.dll", EntryPoint = "GetCMRecCnts", CharSet = CharSet.Ansi)]
        static extern int GetCMRecCnts(string szServiceName, StringBuilder szServiceType, ushort nType, out int existCnt, out int maxCnt);

        //The "DnaGetServiceEntry" is used to iterate through a list of DNA servers on the network,
        //starting with "StartSvcName". If "StartSvcName" is found, its entry is returned and the pKey 
        //initialized to the next entry.
        //The "bothService" argument return type is unused.
        // The "DnaGetNextServiceEntry" is used to continue to iterate through the 
        //RTS list of servers on the network.
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetServiceEntry", CharSet = CharSet.Ansi)]
        static extern int DnaGetServiceEntry(string ServiceType, string StartSvcName, out UInt32 Key, StringBuilder SvcName, UInt16 LenSvcName, StringBuilder SvcDesc, UInt16 LenSvcDesc, StringBuilder SvcType, UInt16 LenSvcType, StringBuilder Status, UInt16 LenStatus);

        /// <summary>
        /// The Key is passed by value, so this call cannot change the caller's copy. The value
        /// DnaGetServiceEntry wrote is the one handed in on each step, and any progress through the
        /// list is kept only on the native side. The four buffers follow the same order and sizing
        /// as in DnaGetServiceEntry.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextServiceEntry", CharSet = CharSet.Ansi)]
        static extern int DnaGetNextServiceEntry(UInt32 Key, StringBuilder SvcName, UInt16 LenServiceName, StringBuilder SvcDesc, UInt16 LenServiceDescription, StringBuilder SvcType, UInt16 LenServiceType, StringBuilder Status, UInt16 LenStatus);

        // ServiceNames, ServiceDescriptions, ServiceTypes, StatusStrings arrays MUST be Len "Count" !!!
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetServiceList", CharSet = CharSet.Ansi)]
        static extern int DnaGetServiceList(UInt16 Count, string ServiceType, string StartSvcName, IntPtr[] ServiceNames, UInt16 LenServiceName, IntPtr[] ServiceDescriptions, UInt16 LenServiceDescription, IntPtr[] ServiceTypes, UInt16 LenServiceType, IntPtr[] StatusStrings, UInt16 LenStatusString);

        //The "DnaGetRTList" returns Point information.
        //It takes as one of its arguments a starting Site, Service and Point in the 
        //Initial_Site, Initial_Service and Initial_Point arguments. The function interprets 
        //these values as the starting index item, using discover to find matches for
        //the starting items.
        //
        //The Sites, Services and Points along with all other return information are 
        //placed in character arrays, of the length LenSite, LenService, LenPoint, 
        //LenTime, LenStatus and LenDescription respectively. In each case, the maximum 
        //number of records returned is set by the constant MAXBUF ,hence all the 
        //arrays must be dimensioned [MAXBUF], [MAXBUF][LenSite] etc.,
        //
        //In addition, the function returns the number of matching records found in 
        //the variable numFcns (an integer*4)   
        //
        //The function itself returns the record number (an integer*4) of the item 
        //matching the specified starting Site, Service and Point; or a negative 
        //integer if an error occurs, or there are insufficient DNA objects. [Obsolete]
        [DllImport("ezdnaapi.dll", EntryPoint="DnaGetPointListEx", CharSet=CharSet.Ansi)]
        static extern int DnaGetPointListEx(UInt16 Count, string ServiceName, UInt32 Index, IntPtr[] PointIDs, UInt16 LenPointIDs, double[] Values, IntPtr[] TimeStrings, UInt16 LenTimeString, IntPtr[] StatusStrings, UInt16 LenStatusString, IntPtr[] Descriptions, UInt16 LenDescription, IntPtr[] Unitss, UInt16 LenUnits);

        // The "DnaGetPointEntry" function returns the nth Point in the service Runtime
        //database, subject to the WILDCARD filter expression. If "Service" is blank
        //(ie equal to ""), the current default service is selected.
        // The next call of DnaGetNextPointEntry() will return the next item
        //serially.
        // The returned items are real identifiers with REAL VALUES != NULL
        [DllImport("ezdnaapi.dll", EntryPoint="DnaGetPointEntryEx", CharSet=CharSet.Ansi)]
        static extern int DnaGetPointEntryEx(string ServiceName, UInt32 StartingOffset, out UInt32 Key, StringBuilder PointName, UInt16 LenPoint, out double Value, StringBuilder Time, UInt16 LenTime, StringBuilder Status, UInt16 LenStatus, StringBuilder Description, UInt16 LenDescription, StringBuilder Units, UInt16 LenUnits);

        /// <summary>
        /// As with the service iterator, Key goes in by value and Value comes back as an out
        /// double. The five text buffers use the same capacities as in DnaGetPointEntryEx, so both
        /// calls return fields of the same width.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="DnaGetNextPointEntry", CharSet=CharSet.Ansi)]
        static extern int DnaGetNextPointEntry(UInt32 Key, StringBuilder PointName, UInt16 LenPoint, out double Value, StringBuilder Time, UInt16 LenTime, StringBuilder Status, UInt16 LenStatus, StringBuilder Description, UInt16 LenDescription, StringBuilder Units, UInt16 LenUnits);

        //The "DnaSelectPoint" function returns a single Point. This Point value 
        //is returned from an EzAccess+ dialog.
        // The function returns TRUE if the dialog opens and the selected value is
        //read correctly, otherwise it returns FALSE.
        //
        //In addition to these help functions, these are used to select single 
        //Points.
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectPoint", CharSet = CharSet.Ansi)]
        static extern int DnaSelectPoint(StringBuilder Point, ushort LenPoint);

        //The "DnaSelectHistoryPoint" function prompts the user with a dialog asking 
        //to select a single Point value from a History service. When the variables 
        //they contain the user-selected History name and Point.
        // The function returns TRUE if the user made a valid choice and clicked OK, 
        //otherwise it returns FALSE.
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectHistoryPoint", CharSet = CharSet.Ansi)]
        static extern int DnaSelectHistoryPoint(StringBuilder History, ushort LenHistory, StringBuilder Point, ushort LenPoint);

        //The "DnaSelectHistoryPoints" function prompts the user with a dialog asking 
        //to select multiple Point values from a History service. When the variables 
        //were passed in to the function, they contain the default History name and Points.
        //When the function returns, they contain the user-selected History name and Points.
        // The function returns TRUE if the user made a valid choice and clicked OK, 
        //otherwise it returns FALSE.
        [DllImport("ezdnaapi.dll", EntryPoint="DnaSelectHistoryPoints", CharSet=CharSet.Ansi)]
        static extern int DnaSelectHistoryPoints(StringBuilder History, ushort LenHistory, StringBuilder Points, ref int LenPoints);

        //The "DnaSelectPoints" function prompts the user with a dialog asking to select 
        //multiple Point values. When the variables were passed in to the function, 
        //they contain the default service and Points. When the function returns, 
        //they contain the user-selected service and Points. The function returns 
        //TRUE if the user made a valid choice and clicked OK, otherwise it returns 
        //FALSE.
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSelectPoints", BestFitMapping = false, ThrowOnUnmappableChar = true, CharSet = CharSet.Ansi, PreserveSig = true)]
        static extern int DnaSelectPoints(StringBuilder Points, ushort LenPoint); // tagPOINTNAME Point

        /// <summary>
        /// ExtendedId and SinglePointSelect are int flags passed through unchanged. BufferSize is a
        /// ushort, so the 65535 the wrapper passes is the largest length this call can be told.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="DnaSelectPointsEx", CharSet=CharSet.Ansi)]
        static extern int DnaSelectPointsEx(string InitialPoint, StringBuilder Point, ushort BufferSize, int ExtendedId, int SinglePointSelect);

        /// <summary>
        /// This binds the export DnaSelectPointsEx2 under a different managed name. The extra
        /// RestrictToRts string is the last native argument, although the public wrapper takes it
        /// as its first argument.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="DnaSelectPointsEx2", CharSet=CharSet.Ansi)]
        static extern int DnaSelectPointsExRestricted(string InitialPoint, StringBuilder Point, ushort BufferSize, int ExtendedId, int SinglePointSelect, string RestrictToRts);

        //The "DnaSelectService" function prompts the user with a dialog asking to 
        //select a single Service from a specific service type. When the function 
        //returns, the variable they contain the user-selected service. The function 
        //returns TRUE if the user made a valid choice and clicked OK, otherwise it 
        //returns FALSE.
        [DllImport("ezdnaapi.dll", EntryPoint="DnaSelectService", CharSet=CharSet.Ansi)]
        static extern int DnaSelectService(string ServiceType, StringBuilder Service, ushort LenService); // tagSERVICENAME Service

        /////////////////////////////////////////////////////////////////////////////
        //
        // The following functions provide additional functionality
        // to support the extended id feature of eDNA directory service.
        // Note: If the extended id feature is not enabled the short ids can still
        // be used with these functions and the result will be the same at the short id.
        //
        [DllImport("ezdnaapi.dll", EntryPoint="ExtendedIDAvailable", CharSet=CharSet.Ansi)]
        public static extern int ExtendedIDAvailable(string ServiceName); // tagSERVICENAME Service

        /// <summary>
        /// This call is public and has no wrapper. It takes one point string, marshalled as ANSI,
        /// and returns the native int result directly.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="DoesIdExist", CharSet=CharSet.Ansi)]
        public static extern int DoesIdExist(string Point); // LPCTSTR Point

        /// <summary>
        /// This call is public and has no wrapper. It checks by service name together with an
        /// extended id, passes both as ANSI strings, and returns the native int result.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="DoesExtendedIdExist", CharSet=CharSet.Ansi)]
        public static extern int DoesExtendedIdExist(string ServiceName, string ExtendedId); // tagSERVICENAME ServiceName - LPCTSTR ExtendedId

        /// <summary>
        /// The wrapper gives this call a 150-character buffer announced as 151. On a nonzero code
        /// it returns null rather than an empty string, unlike the id wrappers further up.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="ExtendedIdFromShortId", CharSet=CharSet.Ansi)]
        static extern int ExtendedIdFromShortId(string ShortId, StringBuilder ExtendedId, ushort LenExtendedId); // LPCTSTR ShortId - LPTSTR ExtendedId

        /// <summary>
        /// The wrapper gives this call a 300-character buffer announced as 301 for the short id. On
        /// failure the output is null rather than empty.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="ShortIdFromExtendedId", CharSet=CharSet.Ansi)]
        static extern int ShortIdFromExtendedId(string ServiceName, string ExtendedId, StringBuilder ShortId, ushort LenShortId); // tagSERVICENAME ServiceName - LPCTSTR ExtendedId - LPTSTR ShortId

        // This Function takes a "Site.Service.PointName" or "Site.Service.LongId"
        // and returns the Service Name and Point Name for the actual Point
        // in Response. The resolution will be done AS SEEN By the User Station in
        // Response. The resolution of Sites and Aliases will be looked up in the
        // Application Database in Request. This allows the actual Response Service
        // to use Point Aliases and Site Aliassed defined in the Client Station Database.
        //
        // INPUTS:
        //     FullName         A Site.Service.PointName Identifier for the
        //                      Point in Question. The Site and Service Fields
        //                      May Use Aliases Defined in the Application
        //                      Database of the User Station Response. These
        //                      Aliases Will Be Resolved To The Site Service of
        //                      the Client Station eDNA Directory Service.
        //
        // RETURNS:
        //     FALSE        An Error Occured, the Service and PointName
        //                  Are both Blank.
        //     TRUE     	The Service Name and Point Name Return
        //                  pATTEMPT
        //                  Please Note that the Service and Point Name
        //                  May be Blank Single Null Characters If a Match
        //                  Cannot Be Found.
        //
        // OUTPUTS:
        //     pServiceName A NULL Terminated String that contains
        //                  the Name of the Service on the Response
        //                  Station that "Possibly" hosts the Actual PointName.
        //
        //     pPointName   A NULL Terminated String that contains
        //                  the Generic Short Id Point Name for the
        //                  Point on the Response Service by the name
        //                  specified in pServiceName.
        //                  Please Note that if this function returns TRUE the
        //                  Service and the Point may or may not exist. It
        //                  is Up To The Client To Discover This Condition and Act
        //                  Accordingly.

        [DllImport("ezdnaapi.dll", EntryPoint="ResolveId2ShortId", CharSet=CharSet.Ansi)]
        static extern int ResolveId2ShortId(string FullName, StringBuilder ServiceName, StringBuilder ShortId, int bKnownShortId); // LPCTSTR FullName - LPTSTR pServiceName - LPTSTR pPointName

        /// <summary>
        /// The first argument is the name being described; the wrapper fills it from its Point
        /// parameter. The description buffer holds 1024 characters and is announced as 1025.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint="DNAGetExtendedDescription",CharSet=CharSet.Ansi)]
        static extern int DNAGetExtendedDescription(string ServiceName, StringBuilder ExtendedDesc, ushort LenExtendedDesc);

        /// <summary>
        /// The managed name differs from the export DnaGetRtsRedundancyStatus. All three results
        /// come back through out parameters, and the int return is the native code; there is no
        /// wrapper.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetRtsRedundancyStatus", CharSet = CharSet.Ansi)]
        public static extern int DNAGetRTRedundancyStatus(
                     string Service,
                     out ushort Status,
                     out int Remote,
                     out int Connected);

        /// <summary>
        /// This call fills one flat byte buffer with fixed-width records and updates numPoints
        /// through ref. The wrapper sizes the buffer from the DNAGetRTNum count and passes
        /// numPoints starting at 0, so after a success it holds the number of records actually
        /// written.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTIds", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTIds(string ServiceName, byte[] PTList, UInt32 LenPTList, ref UInt16 numPoints);

        /// <summary>
        /// This has the same shape as DNAGetRTIds. The record width is
        /// GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE, and that one constant both sizes the buffer
        /// and cuts it apart.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTDescriptions", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTDescriptions(string ServiceName, byte[] DescList, UInt32 LenDescList, ref UInt16 numPoints);

        /// <summary>
        /// This has the same shape again, but each record is 138 bytes. The wrapper splits each
        /// record into two text fields instead of one.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtIds", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTExtIds(string ServiceName, byte[] ExtPTList, UInt32 LenExtPTList, ref UInt16 numPoints);

        /// <summary>
        /// The signature and record width match DNAGetRTExtIds, and the wrapper cuts the records in
        /// the same 129 plus 9 byte pattern. Only the export name differs.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtIdsSorted", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTExtIdsSorted(string ServiceName, byte[] ExtPTList, UInt32 LenExtPTList, ref UInt16 numPoints);

        /// <summary>
        /// This is the extended-description counterpart of DNAGetRTDescriptions. Its record width
        /// is GeneralConstants.MAX_EXTENDED_DESCRIPTION_SIZE, and each record is kept as a single
        /// string.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtDescriptions", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTExtDescriptions(string ServiceName, byte[] ExtDescList, UInt32 LenExtDescList, ref UInt16 numPoints);

        /// <summary>
        /// The signature and record width match DNAGetRTExtDescriptions, so the wrapper treats the
        /// buffer the same way. Only the export name differs.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTExtDescriptionsSorted", CharSet = CharSet.Ansi)]
        static extern int DNAGetRTExtDescriptionsSorted(string ServiceName, byte[] ExtDescList, UInt32 LenExtDescList, ref UInt16 numPoints);

        /// <summary>
        /// This call returns a bool rather than an int code. Its wrapper therefore also returns
        /// bool and sets the point to null when the search reports false.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaCompressedPointSearch", CharSet = CharSet.Ansi)]
        static extern bool DNACompressedPointSearch(
         string ServiceName, StringBuilder ShortId, int LenShortId);

        /// <summary>
        /// No CharSet is given, and for DllImport that means ANSI marshalling of ServiceName.
        /// Points is a caller-sized byte block of MaxPoints records, LenPoint bytes each. The
        /// wrapper treats NumberPoint as the count of filled records when it splits the block.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaCompressedMultiPointSearch")]
        static extern bool DNACompressedMultiPointSearch(
         string ServiceName, byte[] Points, int LenPoint, int MaxPoints, out int NumberPoint);

        /// <summary>
        /// This call starts a search from nine text filters and outputs nKey as an int.
        /// EzFindPointsSize, EzFindPointsRec and EzFindPointsRemoveKey each take an int key of that
        /// same kind as their first input.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPoints", CharSet = CharSet.Ansi)]
        public static extern int EzFindPoints (string strSite,
          string strService,
          string strShortID, string strLongID, string strExtID,
          string strDescription, string strExtDescription,
          string strPointType, string strUnits,
          out int nKey);

        /// <summary>
        /// This call is public and has no wrapper. It takes the key EzFindPoints output and returns
        /// the native int result directly.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsSize", CharSet = CharSet.Ansi)]
        public static extern int EzFindPointsSize (int nKey);

        /// <summary>
        /// This call takes nine output buffers, each followed by an int size. The wrapper computes
        /// each size as Capacity + 1, casts it to ushort, and it is then widened back to int for
        /// this signature.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsRec", CharSet = CharSet.Ansi)]
        static extern int EzFindPointsRec (int nKey, int nRecord,
          StringBuilder strSite, int SiteSize,
          StringBuilder strService, int ServiceSize,
          StringBuilder strShortID, int ShortIDSize, StringBuilder strLongID, int LongIDSize,
          StringBuilder strExtID, int ExtIDSize,
          StringBuilder strDescription, int DescriptionSize, StringBuilder strExtDescription, int ExtDescriptionSize,
          StringBuilder strPointType, int PointTypeSize,
          StringBuilder strUnits, int UnitsSize);

        /// <summary>
        /// This call is public and has no wrapper. It takes a key of the same kind the other
        /// EzFindPoints calls use.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsRemoveKey", CharSet = CharSet.Ansi)]
        public static extern int EzFindPointsRemoveKey (int nKey);

        /// <summary>
        /// This takes an error-text buffer and its size. EzFindPointsGetLastError wraps it with a
        /// 256-character builder and a size of 257.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzFindPointsGetLastError", CharSet = CharSet.Ansi)]
        static extern int EzFindPointsGetLastError (StringBuilder strError,
         int ErrorSize);

        /////////////////////////////////////////////////////////////////////////////
        //
        // The following functions provide additional functionality
        // to support the simple find point functionality of eDNA directory
        // service without having to use the CM database wrapper.
        //
        // This Support Routine Will be used to search for Points in a simple
        // manner without the need to read a the point's CM record first.
        //
        // The format for the search filter should be passed into the first parameter
        // as the following structure, note that the "{" and "}" are REQUIRED:
        //
        // [detail0ListA.Header.strDetail0ValueA]{[detail0ListA.strDetail0ValueARangeA].[detail0ListB..strDetail0ValueARangeB]}
        // [detail0ListB.Header.strDetail0ValueB]{[detail0ListB.strDetail0ValueARangeA].[detail0ListB.strDetail0ValueARangeB]}
        //
        // the values of detailXListY.Header.strDetailXValueY must correspond directly with
        // the descriptors for each set in the ISetBounder class
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPoints", CharSet = CharSet.Ansi)]
        public static extern int EzSimpleFindPoints (string strSite,
          string strService,
          string strShortID, string strLongID, string strExtID,
          string strDescription, string strExtDescription,
          string strPointType, string strUnits,
          string strReferenceField01, string strReferenceField02,
          string strReferenceField03, string strReferenceField04,
          string strReferenceField05, string strReferenceField06,
          string strReferenceField07, string strReferenceField08,
          string strReferenceField09, string strReferenceField10,
          int nID,
          out int nKey);

        /// <summary>
        /// This call is public and has no wrapper. It takes the key EzSimpleFindPoints output and
        /// returns the native int result.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsSize", CharSet = CharSet.Ansi)]
        public static extern int EzSimpleFindPointsSize (int nKey);

        /// <summary>
        /// This call takes twenty output buffers, each with an int size, plus nID as an out value.
        /// The first nine buffers mirror EzFindPointsRec and the ten reference-field buffers follow
        /// them in order.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsRec", CharSet = CharSet.Ansi)]
        static extern int EzSimpleFindPointsRec (int nKey, int nRecord,
          StringBuilder strSite, int SiteSize,
          StringBuilder strService, int ServiceSize,
          StringBuilder strShortID, int ShortIDSize, StringBuilder strLongID, int LongIDSize,
          StringBuilder strExtID, int ExtIDSize,
          StringBuilder strDescription, int DescriptionSize, StringBuilder strExtDescription, int ExtDescriptionSize,
          StringBuilder strPointType, int PointTypeSize,
          StringBuilder strUnits, int UnitsSize,
          StringBuilder strReferenceField01, int ReferenceField01Size, StringBuilder strReferenceField02, int ReferenceField02Size,
          StringBuilder strReferenceField03, int ReferenceField03Size, StringBuilder strReferenceField04, int ReferenceField04Size,
          StringBuilder strReferenceField05, int ReferenceField05Size, StringBuilder strReferenceField06, int ReferenceField06Size,
          StringBuilder strReferenceField07, int ReferenceField07Size, StringBuilder strReferenceField08, int ReferenceField08Size,
          StringBuilder strReferenceField09, int ReferenceField09Size, StringBuilder strReferenceField10, int ReferenceField10Size,
          out int nID);

        /// <summary>
        /// This call is public and has no wrapper. It takes a key of the same kind the other
        /// EzSimpleFindPoints calls use.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsRemoveKey", CharSet = CharSet.Ansi)]
        public static extern int EzSimpleFindPointsRemoveKey (int nKey);

        /// <summary>
        /// This takes an error-text buffer and its size. EzSimpleFindPointsGetLastError wraps it
        /// with a 256-character builder and a size of 257.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzSimpleFindPointsGetLastError", CharSet = CharSet.Ansi)]
        static extern int EzSimpleFindPointsGetLastError (StringBuilder strError,
         int ErrorSize);
        #endregion

        #region "eDNA API Methods"
        /// <summary>
        /// This overload hides the StringBuilder behind an out string. On a 0 return the text is
        /// cut at trailing nulls and trimmed of spaces; on any other code the output is an empty
        /// string, never null.
        /// </summary>
        public static int DnaClientSvcDirName(out string Service)
        {
            StringBuilder sbService = new StringBuilder(18);
            int retVal = DnaClientSvcDirName(sbService);
            Service = (retVal == 0) ? sbService.ToString().TrimEnd(new char[] { '\0' }).Trim() : "";
            return retVal;
        }

        /// <summary>
        /// This turns a native error code into text. If the lookup itself fails, the description is
        /// an empty string and the lookup's own code is returned, not the code that was passed in.
        /// </summary>
        public static int GetConfigurationError(int nErrorCode, out string strErrorDescription)
        {
            StringBuilder sbErrorDescription = new StringBuilder(200);
            int retVal = GetDbServError(nErrorCode, sbErrorDescription, sbErrorDescription.Capacity + 1);
            strErrorDescription = (retVal == 0) ? sbErrorDescription.ToString().TrimEnd(new char[] { '\0' }).Trim() : "";
            return retVal;
        }

        /// <summary>
        /// Each of the nine outputs receives its own 64-character builder. On a 0 return every
        /// output is trimmed text; otherwise every output is empty.
        /// </summary>
        public static int DnaGetRTRefs(string Service, out string Security, out string Alarm, out string History, out string Config, out string ConfigTable, out string Admin, out string SysLog, out string Aux1, out string Aux2)
        {
            StringBuilder sbSecurity = new StringBuilder(64);
            StringBuilder sbAlarm = new StringBuilder(64);
            StringBuilder sbHistory = new StringBuilder(64);
            StringBuilder sbConfig = new StringBuilder(64);
            StringBuilder sbConfigTable = new StringBuilder(64);
            StringBuilder sbAdmin = new StringBuilder(64);
            StringBuilder sbSysLog = new StringBuilder(64);
            StringBuilder sbAux1 = new StringBuilder(64);
            StringBuilder sbAux2 = new StringBuilder(64);

            int retVal = DnaGetRTRefs(Service, sbSecurity, sbSecurity.Capacity + 1, sbAlarm, sbAlarm.Capacity + 1, sbHistory, sbHistory.Capacity + 1, sbConfig, sbConfig.Capacity + 1, sbConfigTable, sbConfigTable.Capacity + 1, sbAdmin, sbAdmin.Capacity + 1, sbSysLog, sbSysLog.Capacity + 1, sbAux1, sbAux1.Capacity + 1, sbAux2, sbAux2.Capacity + 1);

            // All nine outputs are assigned together on either branch. Callers therefore never see
            // some fields filled and others left empty from one call.
            if (retVal == 0)
            {
                Security = sbSecurity.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Alarm = sbAlarm.ToString().TrimEnd(new char[] { '\0' }).Trim();
                History = sbHistory.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Config = sbConfig.ToString().TrimEnd(new char[] { '\0' }).Trim();
                ConfigTable = sbConfigTable.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Admin = sbAdmin.ToString().TrimEnd(new char[] { '\0' }).Trim();
                SysLog = sbSysLog.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Aux1 = sbAux1.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Aux2 = sbAux2.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                Security = "";
                Alarm = "";
                History = "";
                Config = "";
                ConfigTable = "";
                Admin = "";
                SysLog = "";
                Aux1 = "";
                Aux2 = "";
            }
            return retVal;
        }

        /// <summary>
        /// The three outputs are filled together on a 0 return and all set to empty otherwise. No
        /// lengths are passed, so the builder capacities below are the only limit on what the
        /// native side writes.
        /// </summary>
        public static int SplitPointName(string FullPointName, out string Site, out string Service, out string PointId)
        {
            StringBuilder sbSite = new StringBuilder(10);
            StringBuilder sbService = new StringBuilder(10);
            // The point id builder holds 1000 characters while site and service hold 10 each. Only
            // the first of these buffers sizes reaches the native side as a true bound in the Ex
            // variant below.
            StringBuilder sbPointId = new StringBuilder(1000);
            int retVal = SplitPointName(FullPointName, sbSite, sbService, sbPointId);
            if (retVal == 0)
            {
                Site = sbSite.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Service = sbService.ToString().TrimEnd(new char[] { '\0' }).Trim();
                PointId = sbPointId.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                Site = "";
                Service = "";
                PointId = "";
            }
            return retVal;
        }

        /// <summary>
        /// This is the same as SplitPointName except that it calls the Ex export, which also
        /// receives each buffer's length.
        /// </summary>
        public static int SplitPointNameEx(string FullPointName, out string Site, out string Service, out string PointId)
        {
            StringBuilder sbSite = new StringBuilder(10);
            StringBuilder sbService = new StringBuilder(10);
            StringBuilder sbPointId = new StringBuilder(1000);
            // The lengths passed are 11, 11 and 1001, one more than each capacity, so the native
            // side may write the full capacity plus a terminating null.
            int retVal = SplitPointNameEx(FullPointName, sbSite, sbSite.Capacity + 1, sbService, sbService.Capacity + 1, sbPointId, sbPointId.Capacity + 1);
            if (retVal == 0)
            {
                Site = sbSite.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Service = sbService.ToString().TrimEnd(new char[] { '\0' }).Trim();
                PointId = sbPointId.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                Site = "";
                Service = "";
                PointId = "";
            }
            return retVal;
        }

        /// <summary>
        /// This resolves a name to a short point name. PointName is empty on any nonzero code.
        /// </summary>
        public static int ShortIdFromLongId(string Service, string LongId, out string PointName)
        {
            StringBuilder sbPointName = new StringBuilder(256);
            int retVal = ShortIdFromLongId(Service, LongId, sbPointName, (ushort)(sbPointName.Capacity + 1));
            PointName = (retVal == 0) ? sbPointName.ToString().TrimEnd(new char[] { '\0' }).Trim() : "";
            return retVal;
        }

        /// <summary>
        /// This resolves a short name back to a long id, using the same 256-character buffer and
        /// empty-on-failure rule as ShortIdFromLongId.
        /// </summary>
        public static int LongIdFromShortId(string PointName, out string LongId)
        {
            StringBuilder sbLongId = new StringBuilder(256);
            int retVal = LongIdFromShortId(PointName, sbLongId, (ushort)(sbLongId.Capacity + 1));
            LongId = (retVal == 0) ? sbLongId.ToString().TrimEnd(new char[] { '\0' }).Trim() : "";
            return retVal;
        }

        /// <summary>
        /// This is identical to ShortIdFromLongId apart from calling the case-sensitive export.
        /// </summary>
        public static int ShortIdFromLongIdCaseSensitive(string Service, string LongId, out string PointName)
        {
            StringBuilder sbPointName = new StringBuilder(256);
            int retVal = ShortIdFromLongIdCaseSensitive(Service, LongId, sbPointName, (ushort)(sbPointName.Capacity + 1));
            PointName = (retVal == 0) ? sbPointName.ToString().TrimEnd(new char[] { '\0' }).Trim() : "";
            return retVal;
        }

        /// <summary>
        /// This is a read-only convenience call. It creates fresh header and group objects and
        /// calls the native read with iForUpdate and iFlashMessage both 0. The out objects are
        /// returned even when the code is nonzero, so callers must check the return value before
        /// trusting their contents.
        /// </summary>
        public static int ReadCMRecordsEx(string Point, out CM_HEADER_GROUP HEADER, out CM_2A_GROUP GROUP)
        {
            // The objects are built by their constructors before the call because those
            // constructors allocate every byte array at its declared size. ByValArray marshalling
            // needs arrays of exactly that length.
            HEADER = new CM_HEADER_GROUP();
            GROUP = new CM_2A_GROUP();
            return ReadCMRecordsEx(Point, HEADER, GROUP, 0, 0);
        }

        /// <summary>
        /// This reads the ten reference fields of one record into ten strings. iFlashMessage passes
        /// through unchanged, and the outputs follow the same all-or-empty rule as the other
        /// wrappers.
        /// </summary>
        public static int ReadCMRecordsRefFields(string strPointName, out string strRefField01, out string strRefField02, out string strRefField03, out string strRefField04, out string strRefField05, out string strRefField06, out string strRefField07, out string strRefField08, out string strRefField09, out string strRefField10, int iFlashMessage)
        {
            // Every buffer uses GeneralConstants.MAX_REFERENCE_FIELD_SIZE. Each one is announced
            // as Capacity + 1 cast to ushort, so that constant must stay at or below 65534.
            StringBuilder sbRefField01 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField02 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField03 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField04 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField05 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField06 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField07 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField08 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField09 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbRefField10 = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);

            int retVal = ReadCMRecordsRefFields(strPointName, sbRefField01, (ushort)(sbRefField01.Capacity + 1), sbRefField02, (ushort)(sbRefField02.Capacity + 1), sbRefField03, (ushort)(sbRefField03.Capacity + 1), sbRefField04, (ushort)(sbRefField04.Capacity + 1), sbRefField05, (ushort)(sbRefField05.Capacity + 1), sbRefField06, (ushort)(sbRefField06.Capacity + 1), sbRefField07, (ushort)(sbRefField07.Capacity + 1), sbRefField08, (ushort)(sbRefField08.Capacity + 1), sbRefField09, (ushort)(sbRefField09.Capacity + 1), sbRefField10, (ushort)(sbRefField10.Capacity + 1), iFlashMessage);

            // All ten outputs are assigned on either branch. A failed read never leaves some
            // reference fields filled and others empty.
            if (retVal == 0)
            {
                strRefField01 = sbRefField01.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField02 = sbRefField02.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField03 = sbRefField03.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField04 = sbRefField04.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField05 = sbRefField05.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField06 = sbRefField06.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField07 = sbRefField07.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField08 = sbRefField08.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField09 = sbRefField09.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strRefField10 = sbRefField10.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                strRefField01 = "";
                strRefField02 = "";
                strRefField03 = "";
                strRefField04 = "";
                strRefField05 = "";
                strRefField06 = "";
                strRefField07 = "";
                strRefField08 = "";
                strRefField09 = "";
                strRefField10 = "";
            }
            return retVal;
        }

        /// <summary>
        /// This is shorthand for WriteCMRecordsEx with FlashMessage set to 0. ReplaceExisting and
        /// TickleService pass through unchanged as int flags.
        /// </summary>
        public static int WriteCMRecords(
            CM_HEADER_GROUP HEADER,
            CM_2A_GROUP GROUP,
            int ReplaceExisting,
            int TickleService)
        {
            return WriteCMRecordsEx(HEADER, GROUP, ReplaceExisting, TickleService, 0);
        }

        // new wrapper calls
        public static int GetCMRecCnts(string szServiceName, out string szServiceType, out int existCnt, out int maxCnt)
        {
            // The service-type builder holds 20 characters. The native signature takes no length
            // for it, so this capacity is its only bound. existCnt and maxCnt come straight from
            // the native out parameters on both success and failure.
            StringBuilder sbServiceType = new StringBuilder(20);
            // nType selects the database (eLocalDB = 0), not the buffer length.
            int retVal = GetCMRecCnts(szServiceName, sbServiceType, (ushort)0, out existCnt, out maxCnt);
            szServiceType = (retVal == 0) ? sbServiceType.ToString().TrimEnd(new char[] { '\0' }).Trim() : "";
            return retVal;
        }

        /// <summary>
        /// Key is an out value the native call fills. The caller must keep it and pass it to
        /// DnaGetNextServiceEntry to continue the walk. The four strings are trimmed on a 0 return
        /// and empty otherwise.
        /// </summary>
        public static int DnaGetServiceEntry(string ServiceType, string StartSvcName, out UInt32 Key, out string SvcName, out string SvcDesc, out string SvcType, out string Status)
        {
            StringBuilder sbSvcName = new StringBuilder(GeneralConstants.MAX_SERVICE_NAME_SIZE);
            StringBuilder sbSvcDesc = new StringBuilder(GeneralConstants.MAX_SERVICE_DESCRIPTION_SIZE);
            // The type buffer uses a literal 20 while the other three take GeneralConstants sizes.
            // Every length passed is Capacity + 1, cast to ushort.
            StringBuilder sbSvcType = new StringBuilder(20);
            StringBuilder sbStatus = new StringBuilder(GeneralConstants.MAX_SERVICE_STATUS_SIZE);
            int retVal = DnaGetServiceEntry(ServiceType, StartSvcName, out Key, sbSvcName, (ushort)(sbSvcName.Capacity + 1), sbSvcDesc, (ushort)(sbSvcDesc.Capacity + 1), sbSvcType, (ushort)(sbSvcType.Capacity + 1), sbStatus, (ushort)(sbStatus.Capacity + 1));
            if (retVal == 0)
            {
                SvcName = sbSvcName.ToString().TrimEnd(new char[] { '\0' }).Trim();
                SvcDesc = sbSvcDesc.ToString().TrimEnd(new char[] { '\0' }).Trim();
                SvcType = sbSvcType.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Status = sbStatus.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                SvcName = "";
                SvcDesc = "";
                SvcType = "";
                Status = "";
            }
            return retVal;
        }

        /// <summary>
        /// This continues the walk started by DnaGetServiceEntry, using the same buffer sizes and
        /// the same all-or-empty output rule. Key is read but never changed here.
        /// </summary>
        public static int DnaGetNextServiceEntry(UInt32 Key, out string SvcName, out string SvcDesc, out string SvcType, out string Status)
        {
            StringBuilder sbSvcName = new StringBuilder(GeneralConstants.MAX_SERVICE_NAME_SIZE);
            StringBuilder sbSvcDesc = new StringBuilder(GeneralConstants.MAX_SERVICE_DESCRIPTION_SIZE);
            StringBuilder sbSvcType = new StringBuilder(20);
            StringBuilder sbStatus = new StringBuilder(GeneralConstants.MAX_SERVICE_STATUS_SIZE);
            int retVal = DnaGetNextServiceEntry(Key, sbSvcName, (ushort)(sbSvcName.Capacity + 1), sbSvcDesc, (ushort)(sbSvcDesc.Capacity + 1), sbSvcType, (ushort)(sbSvcType.Capacity + 1), sbStatus, (ushort)(sbStatus.Capacity + 1));
            if (retVal == 0)
            {
                SvcName = sbSvcName.ToString().TrimEnd(new char[] { '\0' }).Trim();
                SvcDesc = sbSvcDesc.ToString().TrimEnd(new char[] { '\0' }).Trim();
                SvcType = sbSvcType.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Status = sbStatus.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                SvcName = "";
                SvcDesc = "";
                SvcType = "";
                Status = "";
            }
            return retVal;
        }

        /// <summary>
        /// This reads Count service entries in a single call. One unmanaged block is carved into
        /// four fixed slots per entry, the native function writes a null-terminated string into
        /// each slot, and every string is copied into managed memory before the block is freed.
        /// </summary>
        public static int DnaGetServiceList(UInt16 Count, string ServiceType, string StartServiceName, out string[] ServiceNames, out string[] ServiceDescriptions, out string[] ServiceTypes, out string[] StatusStrings)
        {
            // These are four parallel pointer arrays, one slot pointer per entry. The loop below
            // fills them with addresses inside a single AllocHGlobal block.
            IntPtr[] tnames = new IntPtr[Count];
            IntPtr[] tdescriptions = new IntPtr[Count];
            IntPtr[] ttypes = new IntPtr[Count];
            IntPtr[] tstatuses = new IntPtr[Count];

            // calculate required allocation
            int allocation = Count * (21 + 36 + 11 + 21);

            // allocate memory
            IntPtr allocPos = Marshal.AllocHGlobal(allocation);

            // set up IntPtr array
            int size = 0;
            // This lays the slots out entry by entry at widths of 21, 36, 11 and 21 bytes, 89
            // bytes per entry, matching the allocation size. For example, with Count = 2, entry 0
            // uses offsets 0, 21, 57 and 68, entry 1 uses 89, 110, 146 and 157, and the block ends
            // at 178 bytes.
            for (int i = 0; i < (int)Count; ++i)
            {
                tnames[i] = IntPtr.Add(allocPos, size);
                size += 21;
                tdescriptions[i] = IntPtr.Add(allocPos, size);
                size += 36;
                ttypes[i] = IntPtr.Add(allocPos, size);
                size += 11;
                tstatuses[i] = IntPtr.Add(allocPos, size);
                size += 21;
            }

            // call dllwrappper
            int retVal = DnaGetServiceList(Count, ServiceType, StartServiceName, tnames, GeneralConstants.MAX_SERVICE_NAME_SIZE, tdescriptions, GeneralConstants.MAX_SERVICE_DESCRIPTION_SIZE, ttypes, GeneralConstants.MAX_SERVICE_TYPE_SIZE, tstatuses, GeneralConstants.MAX_SERVICE_STATUS_SIZE);
            // On success each slot is read with PtrToStringAnsi, which copies up to the first null
            // into a new managed string. This copying must finish before FreeHGlobal runs, because
            // after that every slot pointer refers to freed memory.
            if (retVal == 0)
            {
                // succeeded reinterpret untyped pointers to array of type[]
                ServiceNames = new string[Count];
                ServiceDescriptions = new string[Count];
                ServiceTypes = new string[Count];
                StatusStrings = new string[Count];
                for (int i = 0; i < (int)Count; ++i)
                {
                    ServiceNames[i] = Marshal.PtrToStringAnsi(tnames[i]).TrimEnd(new char[] { '\0' }).Trim();
                    ServiceDescriptions[i] = Marshal.PtrToStringAnsi(tdescriptions[i]).TrimEnd(new char[] { '\0' }).Trim();
                    ServiceTypes[i] = Marshal.PtrToStringAnsi(ttypes[i]).TrimEnd(new char[] { '\0' }).Trim();
                    StatusStrings[i] = Marshal.PtrToStringAnsi(tstatuses[i]).TrimEnd(new char[] { '\0' }).Trim();
                }
            }
            else
            {
                // A failure returns null arrays, not empty ones. The unmanaged block is still
                // freed on this path before the method returns.
                ServiceNames = null;
                ServiceDescriptions = null;
                ServiceTypes = null;
                StatusStrings = null;
            }

            // cleanup - free memory
            Marshal.FreeHGlobal(allocPos);

            // The native code is returned as is. With Count = 0 the loops do nothing, and a
            // success yields four empty arrays.
            return retVal;
        }

        /// <summary>
        /// This older entry point takes a ushort index. It widens usIndex to UInt32 and forwards
        /// every argument to DnaGetPointListEx.
        /// </summary>
        public static int DnaGetPointList(UInt16 Count, string Service, ushort usIndex, out string[] arrPointID, out double[] arrValue, out string[] arrTime, out string[] arrStatus, out string[] arrDescription, out string[] arrUnits)
        {
            return DnaGetPointListEx(Count, Service, usIndex, out arrPointID, out arrValue, out arrTime, out arrStatus, out arrDescription, out arrUnits);
        }

        /// <summary>
        /// This uses the same pooled-buffer scheme as DnaGetServiceList, with five text fields per
        /// point and a managed double array for the values.
        /// </summary>
        public static int DnaGetPointListEx(UInt16 Count, string Service, UInt32 Index, out string[] PointIDs, out double[] Values, out string[] TimeStrings, out string[] StatusStrings, out string[] Descriptions, out string[] Units)
        {
            IntPtr[] tPointIDs = new IntPtr[Count];
            IntPtr[] tTimeStrings = new IntPtr[Count];
            IntPtr[] tStatusStrings = new IntPtr[Count];
            IntPtr[] tDescriptions = new IntPtr[Count];
            IntPtr[] tUnits = new IntPtr[Count];

            // calculate required allocation
            int allocation = Count * (28 + 40 + 255 + 35 + 9);

            // allocate memory
            IntPtr allocPos = Marshal.AllocHGlobal(allocation);

            // set up IntPtr array
            int size = 0;
            // Values is allocated before the call because the native function writes into it. A
            // double array is blittable, so it is pinned during the call and the written numbers
            // land in it directly.
            Values = new double[Count];
            // The slots per entry are 28, 40, 255, 35 and 9 bytes, 367 in all, and the same widths
            // are later passed as lengths. For example, with Count = 2, entry 0 starts its fields
            // at 0, 28, 68, 323 and 358, entry 1 at 367, 395, 435, 690 and 725, and the block ends
            // at 734.
            for (int i = 0; i < (int)Count; ++i)
            {
                tPointIDs[i] = IntPtr.Add(allocPos, size);
                size += 28;
                tTimeStrings[i] = IntPtr.Add(allocPos, size);
                size += 40;
                tStatusStrings[i] = IntPtr.Add(allocPos, size);
                size += 255;
                tDescriptions[i] = IntPtr.Add(allocPos, size);
                size += 35;
                tUnits[i] = IntPtr.Add(allocPos, size);
                size += 9;
            }

            // call dllwrappper
            int retVal = DnaGetPointListEx(Count, Service, Index, tPointIDs, 28, Values, tTimeStrings, 40, tStatusStrings, 255, tDescriptions, 35, tUnits, 9);
            // Each slot is copied into a managed string before the block is freed below, so the
            // returned arrays do not depend on unmanaged memory.
            if (retVal == 0)
            {
                // succeeded reinterpret untyped pointers to array of type[]
                PointIDs = new string[Count];
                TimeStrings = new string[Count];
                StatusStrings = new string[Count];
                Descriptions = new string[Count];
                Units = new string[Count];
                for (int i = 0; i < (int)Count; ++i)
                {
                    PointIDs[i] = Marshal.PtrToStringAnsi(tPointIDs[i]).TrimEnd(new char[] { '\0' }).Trim();
                    TimeStrings[i] = Marshal.PtrToStringAnsi(tTimeStrings[i]).TrimEnd(new char[] { '\0' }).Trim();
                    StatusStrings[i] = Marshal.PtrToStringAnsi(tStatusStrings[i]).TrimEnd(new char[] { '\0' }).Trim();
                    Descriptions[i] = Marshal.PtrToStringAnsi(tDescriptions[i]).TrimEnd(new char[] { '\0' }).Trim();
                    Units[i] = Marshal.PtrToStringAnsi(tUnits[i]).TrimEnd(new char[] { '\0' }).Trim();
                }
            }
            else
            {
                // Values is reset to null here even though an array was allocated before the call.
                // A failure therefore exposes none of the numbers the native side may have
                // written.
                PointIDs = null;
                Values = null;
                TimeStrings = null;
                StatusStrings = null;
                Descriptions = null;
                Units = null;
            }

            // cleanup - free memory
            Marshal.FreeHGlobal(allocPos);

            return retVal;
        }

        /// <summary>
        /// This widens the ushort offset to uint and forwards to DnaGetPointEntryEx. Its outputs
        /// and return code are those of the Ex call.
        /// </summary>
        public static int DnaGetPointEntry(string ServiceName, ushort StartingOffset, out uint Key, out string PointName, out double Value, out DateTime Time, out string Status, out string Description, out string Units)
        {
            return DnaGetPointEntryEx(ServiceName, StartingOffset, out Key, out PointName, out Value, out Time, out Status, out Description, out Units);
        }

        /// <summary>
        /// This reads the point at StartingOffset and outputs the Key that DnaGetNextPointEntry
        /// takes next. Value is an out parameter set by the native call on both paths; only the
        /// text outputs and Time are replaced when the code is nonzero.
        /// </summary>
        public static int DnaGetPointEntryEx(string ServiceName, uint StartingOffset, out uint Key, out string PointName, out double Value, out DateTime Time, out string Status, out string Description, out string Units)
        {
            // must not be zero terminated
            StringBuilder bPointName = new StringBuilder(30);
            // The time, status, description and units builders hold 35, 30, 35 and 30 characters.
            // Each is announced as Capacity + 1, like the point-name buffer.
            StringBuilder bTime = new StringBuilder(35);
            StringBuilder bStatus = new StringBuilder(30);
            StringBuilder bDescription = new StringBuilder(35);
            StringBuilder bUnits = new StringBuilder(30);

            int retVal = DnaGetPointEntryEx(ServiceName, StartingOffset, out Key, bPointName, (ushort)(bPointName.Capacity + 1), out Value, bTime, (ushort)(bTime.Capacity + 1), bStatus, (ushort)(bStatus.Capacity + 1), bDescription, (ushort)(bDescription.Capacity + 1), bUnits, (ushort)(bUnits.Capacity + 1));
            if (retVal == 0)
            {
                PointName = bPointName.ToString().TrimEnd(new char[] { '\0' }).Trim();
                // The trimmed time text is handed to History.FormatTimeToDateTime to become a
                // DateTime. The failure branch skips that conversion altogether.
                Time = History.FormatTimeToDateTime(bTime.ToString().TrimEnd(new char[] { '\0' }).Trim());
                Status = bStatus.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Description = bDescription.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Units = bUnits.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                PointName = "";
                // DateTime.MinValue marks a failed read, because a DateTime cannot be empty the
                // way a string can.
                Time = DateTime.MinValue;
                Status = "";
                Description = "";
                Units = "";
            }
            return retVal;
        }

        /// <summary>
        /// This continues from a Key produced by DnaGetPointEntryEx, using identical buffer sizes,
        /// time conversion and failure values, so both calls return the same shape of record.
        /// </summary>
        public static int DnaGetNextPointEntry(UInt32 Key, out string PointName, out double Value, out DateTime Time, out string Status, out string Description, out string Units)
        {
            StringBuilder bPointName = new StringBuilder(30);
            StringBuilder bTime = new StringBuilder(35);
            StringBuilder bStatus = new StringBuilder(30);
            StringBuilder bDescription = new StringBuilder(35);
            StringBuilder bUnits = new StringBuilder(30);

            int retVal = DnaGetNextPointEntry(Key, bPointName, (ushort)(bPointName.Capacity + 1), out Value, bTime, (ushort)(bTime.Capacity + 1), bStatus, (ushort)(bStatus.Capacity + 1), bDescription, (ushort)(bDescription.Capacity + 1), bUnits, (ushort)(bUnits.Capacity + 1));
            if (retVal == 0)
            {
                PointName = bPointName.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Time = History.FormatTimeToDateTime(bTime.ToString().TrimEnd(new char[] { '\0' }).Trim());
                Status = bStatus.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Description = bDescription.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Units = bUnits.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                PointName = "";
                Time = DateTime.MinValue;
                Status = "";
                Description = "";
                Units = "";
            }
            return retVal;
        }

        /// <summary>
        /// This opens the native point-picker dialog. On a 0 return the chosen point comes back as
        /// trimmed text; otherwise Point is null rather than an empty string.
        /// </summary>
        public static int DnaSelectPoint(out string Point)
        {
            StringBuilder bPoint = new StringBuilder(1024);
            int retval = DnaSelectPoint(bPoint, (ushort)(bPoint.Capacity + 1));
            Point = (retval == 0) ? bPoint.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retval;
        }

        /// <summary>
        /// Unlike the other select wrappers, this native call reports success as 1. The wrapper
        /// maps 1 to 0 and every other value to -1, so callers see the usual 0-for-success code but
        /// lose the native value on failure.
        /// </summary>
        public static int DnaSelectHistoryPoint(out string History, out string Point)
        {
            // The point builder holds 28 characters and is announced as 29; the history builder
            // holds 20 and is announced as 21.
            StringBuilder bPoint = new StringBuilder(28);
            StringBuilder bHistory = new StringBuilder(20);
            int retVal = DnaSelectHistoryPoint(bHistory, (ushort)(bHistory.Capacity + 1), bPoint, (ushort)(bPoint.Capacity + 1));
            if (retVal == 1)
            {
                History = bHistory.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Point = bPoint.ToString().TrimEnd(new char[] { '\0' }).Trim();
                retVal = 0;
            }
            else
            {
                History = "";
                Point = "";
                retVal = -1;
            }
            return retVal;
        }

        /// <summary>
        /// LenPoints is both input and output. A value of 0 asks for the default 65534-character
        /// buffer, and any other value sets the capacity. The native call receives len = Capacity +
        /// 1 by ref. For example, LenPoints 0 gives capacity 65534 and len 65535.
        /// </summary>
        public static int DnaSelectHistoryPoints(out string History, out string[] Points, ref int LenPoints)
        {
            StringBuilder bPoints = new StringBuilder(((LenPoints == 0) ? 65534 : LenPoints));
            StringBuilder bHistory = new StringBuilder(20);
            int len = bPoints.Capacity + 1;
            int retVal = DnaSelectHistoryPoints(bHistory, (ushort)(bHistory.Capacity + 1), bPoints, ref len);

            // A return of -2 is parsed just like 0, and only on -2 is the native len copied back
            // into LenPoints. The selection text is split on '|', so an empty selection gives a
            // one-element array holding an empty string.
            if (retVal == 0 || retVal == -2)
            {
                History = bHistory.ToString().TrimEnd(new char[] { '\0' }).Trim();
                Points = bPoints.ToString().TrimEnd(new char[] { '\0' }).Trim().Split(new char[] { '|' });
                if (retVal == -2)
                    LenPoints = len;
            }
            else
            {
                History = "";
                Points = null;
            }
            return retVal;
        }

        /// <summary>
        /// This passes 65535 directly as the length rather than Capacity + 1. On success the text
        /// is trimmed and split on '|' into one entry per point; on failure Points is null.
        /// </summary>
        public static int DnaSelectPoints(out string[] Points)
        {
            StringBuilder bPoints = new StringBuilder(65535);
            int retVal = DnaSelectPoints(bPoints, 65535);
            Points = (retVal == 0) ? bPoints.ToString().Trim().Split(new char[] { '|' }) : null;
            return retVal;
        }

        /// <summary>
        /// ExtendedId and SinglePointSelect pass through unchanged. The result is split on '|'
        /// exactly as in DnaSelectPoints, and Points is null on failure.
        /// </summary>
        public static int DnaSelectPointsEx(string InitialPoint, out string[] Points, int ExtendedId, int SinglePointSelect)
        {
            StringBuilder bPoints = new StringBuilder(65535);
            int retVal = DnaSelectPointsEx(InitialPoint, bPoints, 65535, ExtendedId, SinglePointSelect);
            Points = (retVal == 0) ? bPoints.ToString().TrimEnd(new char[] { '\0' }).Trim().Split(new char[] { '|' }) : null;
            return retVal;
        }

        /// <summary>
        /// RestrictToRts is the wrapper's first argument but goes last in the native call. The
        /// remaining arguments keep their order.
        /// </summary>
        public static int DnaSelectPointsExRestricted(string RestrictToRts, string InitialPoint, out string[] Points, int ExtendedId, int SinglePointSelect)
        {
            StringBuilder bPoints = new StringBuilder(65535);
            int retVal = DnaSelectPointsExRestricted(InitialPoint, bPoints, 65535, ExtendedId, SinglePointSelect, RestrictToRts);
            Points = (retVal == 0) ? bPoints.ToString().TrimEnd(new char[] { '\0' }).Trim().Split(new char[] { '|' }) : null;
            return retVal;
        }

        /// <summary>
        /// ServiceType passes through unchanged to the native dialog. The chosen service comes back
        /// in a 1024-character buffer announced as 1025, and is null on failure.
        /// </summary>
        public static int DnaSelectService(string ServiceType, out string Service)
        {
            StringBuilder bService = new StringBuilder(1024);
            int retval = DnaSelectService(ServiceType, bService, (ushort)(bService.Capacity + 1));
            Service = (retval == 0) ? bService.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retval;
        }

        /// <summary>
        /// ExtendedId is null, not empty, when the native code is nonzero.
        /// </summary>
        public static int ExtendedIdFromShortId(string ShortId, out string ExtendedId)
        {
            StringBuilder bExtendedId = new StringBuilder(150);
            int retval = ExtendedIdFromShortId(ShortId, bExtendedId, (ushort)(bExtendedId.Capacity + 1));
            ExtendedId = (retval == 0) ? bExtendedId.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retval;
        }

        /// <summary>
        /// This is the reverse of ExtendedIdFromShortId. ServiceName is passed along with the
        /// extended id, and ShortId is null on failure.
        /// </summary>
        public static int ShortIdFromExtendedId(string ServiceName, string ExtendedId, out string ShortId)
        {
            StringBuilder bShortId = new StringBuilder(300);
            int retval = ShortIdFromExtendedId(ServiceName, ExtendedId, bShortId, (ushort)(bShortId.Capacity + 1));
            ShortId = (retval == 0) ? bShortId.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retval;
        }

        /// <summary>
        /// Neither output buffer is given a length, so 30 characters for the service name and 255
        /// for the short id are the only bounds. bKnownShortId passes through unchanged as an int
        /// flag.
        /// </summary>
        public static int ResolveId2ShortId(string FullName, out string ServiceName, out string ShortId, int bKnownShortId)
        {
            StringBuilder bShortId = new StringBuilder(255);
            StringBuilder bServiceName = new StringBuilder(30);
            int retVal = ResolveId2ShortId(FullName, bServiceName, bShortId, bKnownShortId);
            // A 0 return may still carry blank names, per the declaration comment; those arrive
            // here as empty strings, so callers cannot tell them apart from the failure branch by
            // content alone.
            if (retVal == 0)
            {
                ServiceName = bServiceName.ToString().TrimEnd(new char[] { '\0' }).Trim();
                ShortId = bShortId.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                ServiceName = "";
                ShortId = "";
            }
            return retVal;
        }

        /// <summary>
        /// Despite its name, Point is passed as the native function's first argument. The result is
        /// null on failure.
        /// </summary>
        public static int DNAGetExtendedDescription(string Point, out string ExtendedDescription)
        {
            StringBuilder bExtendedDesc = new StringBuilder(1024);
            int retval = DNAGetExtendedDescription(Point, bExtendedDesc, (ushort)(bExtendedDesc.Capacity + 1));
            ExtendedDescription = (retval == 0) ? bExtendedDesc.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retval;
        }

        /// <summary>
        /// This makes two native calls. DNAGetRTNum supplies CurrentRecord, which sizes a buffer of
        /// 9 bytes per record, and then DNAGetRTIds fills that buffer and reports NumberPoint. For
        /// example, CurrentRecord 3 gives a 27-byte buffer split into three 9-character strings.
        /// MaxRecords is read but not used.
        /// </summary>
        public static int DNAGetRTIds(string ServiceName, out string[] IDList, out UInt16 NumberPoint)
        {
            uint MaxRecords, CurrentRecord;
            int retVal = DNAGetRTNum(ServiceName, out MaxRecords, out CurrentRecord);

            // The outputs are set before any branch so every path leaves them defined. They stay 0
            // and null unless both native calls succeed, including when the count is 0.
            NumberPoint = 0;
            IDList = null;

            if ((retVal == 0) && (CurrentRecord > 0))
            {
                // The uint count is cast to int and multiplied by 9. The same Len sizes the array
                // and is announced to the native call, so the buffer and its stated length always
                // agree.
                int Len = (int)CurrentRecord * 9;
                byte[] PointList = new byte[Len];
                // The split uses NumberPoint from the native call, not CurrentRecord, so only
                // records actually written are cut out. The fixed 9-character offsets line up with
                // byte offsets only where Encoding.Default maps each byte to one character.
                if ((retVal = DNAGetRTIds(ServiceName, PointList, (UInt32)Len, ref NumberPoint)) == 0)
                    splitStringRecords(Encoding.Default.GetString(PointList), out IDList, NumberPoint, 9);
            }
            return retVal;
        }

        /// <summary>
        /// This follows the same two-call pattern as DNAGetRTIds, with descriptions instead of ids.
        /// </summary>
        public static int DNAGetRTDescriptions(string ServiceName, out string[] DescriptionList, out UInt16 NumberPoint)
        {
            uint MaxRecords, CurrentRecord;
            int retVal = DNAGetRTNum(ServiceName, out MaxRecords, out CurrentRecord);

            NumberPoint = 0;
            DescriptionList = null;

            if ((retVal == 0) && (CurrentRecord > 0))
            {
                // The record width comes from GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE. That
                // one value sizes the buffer, is announced to the native call, and cuts the
                // result.
                int Len = (int)CurrentRecord * GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE;
                byte[] PointList = new byte[Len];
                if ((retVal = DNAGetRTDescriptions(ServiceName, PointList, (UInt32)Len, ref NumberPoint)) == 0)
                    splitStringRecords(Encoding.Default.GetString(PointList), out DescriptionList, NumberPoint, GeneralConstants.MAX_SHORT_DESCRIPTION_SIZE);
            }
            return retVal;
        }

        /// <summary>
        /// Records are 138 bytes each. splitStringRecords is told to cut every record into a
        /// 129-byte field followed by a 9-byte field, so ExtendedIDList holds two entries per
        /// point, 2 × NumberPoint in all.
        /// </summary>
        public static int DNAGetRTExtIds(string ServiceName, out string[] ExtendedIDList, out UInt16 NumberPoint)
        {
            uint MaxRecords, CurrentRecord;
            int retVal = DNAGetRTNum(ServiceName, out MaxRecords, out CurrentRecord);

            NumberPoint = 0;
            ExtendedIDList = null;

            if ((retVal == 0) && (CurrentRecord > 0))
            {
                // For example, CurrentRecord 2 gives a 276-byte buffer, which the split turns into
                // four strings of 129, 9, 129 and 9 characters.
                int Len = (int)CurrentRecord * 138;
                byte[] PointList = new byte[Len];
                if ((retVal = DNAGetRTExtIds(ServiceName, PointList, (UInt32)Len, ref NumberPoint)) == 0)
                    splitStringRecords(Encoding.Default.GetString(PointList), out ExtendedIDList, NumberPoint, 138, 9);
            }
            return retVal;
        }

        /// <summary>
        /// This is identical to DNAGetRTExtIds apart from the export it calls. The output array
        /// alternates the same two field widths.
        /// </summary>
        public static int DNAGetRTExtIdsSorted(string ServiceName, out string[] ExtendedIDList, out UInt16 NumberPoint)
        {
            uint MaxRecords, CurrentRecord;
            int retVal = DNAGetRTNum(ServiceName, out MaxRecords, out CurrentRecord);

            NumberPoint = 0;
            ExtendedIDList = null;

            if ((retVal == 0) && (CurrentRecord > 0))
            {
                int Len = (int)CurrentRecord * 138;
                byte[] PointList = new byte[Len];
                if ((retVal = DNAGetRTExtIdsSorted(ServiceName, PointList, (UInt32)Len, ref NumberPoint)) == 0)
                    splitStringRecords(Encoding.Default.GetString(PointList), out ExtendedIDList, NumberPoint, 138, 9);
            }

            return retVal;
        }

        /// <summary>
        /// This follows the same two-call pattern with extended descriptions. Each record is one
        /// string of GeneralConstants.MAX_EXTENDED_DESCRIPTION_SIZE characters, with no sub-record
        /// split.
        /// </summary>
        public static int DNAGetRTExtDescriptions(string ServiceName, out string[] ExtDescriptionList, out UInt16 NumberPoint)
        {
            uint MaxRecords, CurrentRecord;
            int retVal = DNAGetRTNum(ServiceName, out MaxRecords, out CurrentRecord);

            NumberPoint = 0;
            ExtDescriptionList = null;

            if ((retVal == 0) && (CurrentRecord > 0))
            {
                int Len = (int)CurrentRecord * GeneralConstants.MAX_EXTENDED_DESCRIPTION_SIZE;
                byte[] PointList = new byte[Len];
                if ((retVal = DNAGetRTExtDescriptions(ServiceName, PointList, (UInt32)Len, ref NumberPoint)) == 0)
                    splitStringRecords(Encoding.Default.GetString(PointList), out ExtDescriptionList, NumberPoint, GeneralConstants.MAX_EXTENDED_DESCRIPTION_SIZE);
            }
            return retVal;
        }

        /// <summary>
        /// This is the sorted counterpart of DNAGetRTExtDescriptions and uses the same widths and
        /// split.
        /// </summary>
        public static int DNAGetRTExtDescriptionsSorted(string ServiceName, out string[] ExtDescriptionList, out UInt16 NumberPoint)
        {
            uint MaxRecords, CurrentRecord;
            int retVal = DNAGetRTNum(ServiceName, out MaxRecords, out CurrentRecord);

            NumberPoint = 0;
            ExtDescriptionList = null;

            if ((retVal == 0) && (CurrentRecord > 0))
            {
                int Len = (int)CurrentRecord * GeneralConstants.MAX_EXTENDED_DESCRIPTION_SIZE;
                byte[] PointList = new byte[Len];
                if ((retVal = DNAGetRTExtDescriptionsSorted(ServiceName, PointList, (UInt32)Len, ref NumberPoint)) == 0)
                    splitStringRecords(Encoding.Default.GetString(PointList), out ExtDescriptionList, NumberPoint, GeneralConstants.MAX_EXTENDED_DESCRIPTION_SIZE);
            }
            return retVal;
        }

        /// <summary>
        /// This uses a 9-character buffer announced as 10 and treats true as success. Point is null
        /// whenever the search returns false.
        /// </summary>
        public static bool DNACompressedPointSearch(string ServiceName, out string Point)
        {
            StringBuilder sbPoint = new StringBuilder(9);
            bool retVal = DNACompressedPointSearch(ServiceName, sbPoint, sbPoint.Capacity + 1);
            Point = (retVal) ? sbPoint.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retVal;
        }

        /// <summary>
        /// This sizes a byte block of MaxPoints records at 9 bytes each and decodes it as ASCII
        /// rather than Encoding.Default. For example, MaxPoints 4 gives 36 bytes, of which
        /// NumberPoint records are used.
        /// </summary>
        public static bool DNACompressedMultiPointSearch(string ServiceName, out string[] Points, int MaxPoints, out int NumberPoint)
        {
            int len = MaxPoints * 9;
            byte[] PointList = new byte[len];
            if (DNACompressedMultiPointSearch(ServiceName, PointList, 9, MaxPoints, out NumberPoint))
            {
                string s = System.Text.Encoding.ASCII.GetString(PointList, 0, len);
                // The text is split on null characters with a limit of NumberPoint pieces and
                // empty pieces removed. The last piece keeps the rest of the buffer, so the loop
                // below strips its trailing null padding. A NumberPoint of 0 gives an empty array.
                Points = s.Split(new string[] { "\0" }, NumberPoint, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < NumberPoint; ++i)
                    Points[i] = Points[i].TrimEnd(new char[] { '\0' }).Trim();
                return true;
            }
            else
            {
                // A failure resets NumberPoint to 0 even if the native call wrote some other value
                // into it.
                NumberPoint = 0;
                Points = null;
                return false;
            }
        }

        /// <summary>
        /// This reads record nRecord of the result set named by nKey into nine strings. The
        /// capacities 10, 10, 10, 62, 152, 33, 230, 3 and 32 go out as sizes 11, 11, 11, 63, 153,
        /// 34, 231, 4 and 33.
        /// </summary>
        public static int EzFindPointsRec(int nKey, int nRecord, out string strSite, out string strService, out string strShortID, out string strLongID, out string strExtID, out string strDescription, out string strExtDescription, out string strPointType, out string strUnits)
        {
            StringBuilder bSite = new StringBuilder(10);
            StringBuilder bService = new StringBuilder(10);
            StringBuilder bShortID = new StringBuilder(10);
            StringBuilder bLongID = new StringBuilder(62);
            StringBuilder bExtID = new StringBuilder(152);
            StringBuilder bDescription = new StringBuilder(33);
            StringBuilder bExtDescription = new StringBuilder(230);
            StringBuilder bPointType = new StringBuilder(3);
            StringBuilder bUnits = new StringBuilder(32);

            int retVal = EzFindPointsRec(nKey, nRecord, bSite, (ushort)(bSite.Capacity + 1), bService, (ushort)(bService.Capacity + 1), bShortID, (ushort)(bShortID.Capacity + 1), bLongID, (ushort)(bLongID.Capacity + 1), bExtID, (ushort)(bExtID.Capacity + 1), bDescription, (ushort)(bDescription.Capacity + 1), bExtDescription, (ushort)(bExtDescription.Capacity + 1), bPointType, (ushort)(bPointType.Capacity + 1), bUnits, (ushort)(bUnits.Capacity + 1));
            // All nine outputs are assigned together on either branch: trimmed text on a 0 return,
            // empty strings otherwise.
            if (retVal == 0)
            {
                strSite = bSite.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strService = bService.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strShortID = bShortID.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strLongID = bLongID.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strExtID = bExtID.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strDescription = bDescription.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strExtDescription = bExtDescription.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strPointType = bPointType.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strUnits = bUnits.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                strSite = "";
                strService = "";
                strShortID = "";
                strLongID = "";
                strExtID = "";
                strDescription = "";
                strExtDescription = "";
                strPointType = "";
                strUnits = "";
            }
            return retVal;
        }

        /// <summary>
        /// This uses a 256-character builder announced as 257. strError is null, not empty, when
        /// the native code is nonzero.
        /// </summary>
        public static int EzFindPointsGetLastError(out string strError)
        {
            StringBuilder bError = new StringBuilder(256);
            int retVal = EzFindPointsGetLastError(bError, bError.Capacity + 1);
            strError = (retVal == 0) ? bError.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retVal;
        }

        /// <summary>
        /// This uses the same nine point fields and sizes as EzFindPointsRec, plus ten reference
        /// fields and an integer nID. The nID value comes straight from the native out parameter on
        /// both branches.
        /// </summary>
        public static int EzSimpleFindPointsRec(int nKey, int nRecord, out string strSite, out string strService, out string strShortID, out string strLongID, out string strExtID, out string strDescription, out string strExtDescription, out string strPointType, out string strUnits, out string strReferenceField01, out string strReferenceField02, out string strReferenceField03, out string strReferenceField04, out string strReferenceField05, out string strReferenceField06, out string strReferenceField07, out string strReferenceField08, out string strReferenceField09, out string strReferenceField10, out int nID)
        {
            StringBuilder bSite = new StringBuilder(10);
            StringBuilder bService = new StringBuilder(10);
            StringBuilder bShortID = new StringBuilder(10);
            StringBuilder bLongID = new StringBuilder(62);
            StringBuilder bExtID = new StringBuilder(152);
            StringBuilder bDescription = new StringBuilder(33);
            StringBuilder bExtDescription = new StringBuilder(230);
            StringBuilder bPointType = new StringBuilder(3);
            StringBuilder bUnits = new StringBuilder(32);
            // Each of the ten reference-field builders holds 251 characters and is announced as
            // 252.
            StringBuilder bReferenceField01 = new StringBuilder(251);
            StringBuilder bReferenceField02 = new StringBuilder(251);
            StringBuilder bReferenceField03 = new StringBuilder(251);
            StringBuilder bReferenceField04 = new StringBuilder(251);
            StringBuilder bReferenceField05 = new StringBuilder(251);
            StringBuilder bReferenceField06 = new StringBuilder(251);
            StringBuilder bReferenceField07 = new StringBuilder(251);
            StringBuilder bReferenceField08 = new StringBuilder(251);
            StringBuilder bReferenceField09 = new StringBuilder(251);
            StringBuilder bReferenceField10 = new StringBuilder(251);

            int retVal = EzSimpleFindPointsRec(nKey, nRecord, bSite, (ushort)(bSite.Capacity + 1), bService, (ushort)(bService.Capacity + 1), bShortID, (ushort)(bShortID.Capacity + 1), bLongID, (ushort)(bLongID.Capacity + 1), bExtID, (ushort)(bExtID.Capacity + 1), bDescription, (ushort)(bDescription.Capacity + 1), bExtDescription, (ushort)(bExtDescription.Capacity + 1), bPointType, (ushort)(bPointType.Capacity + 1), bUnits, (ushort)(bUnits.Capacity + 1), bReferenceField01, (ushort)(bReferenceField01.Capacity + 1), bReferenceField02, (ushort)(bReferenceField02.Capacity + 1), bReferenceField03, (ushort)(bReferenceField03.Capacity + 1), bReferenceField04, (ushort)(bReferenceField04.Capacity + 1), bReferenceField05, (ushort)(bReferenceField05.Capacity + 1), bReferenceField06, (ushort)(bReferenceField06.Capacity + 1), bReferenceField07, (ushort)(bReferenceField07.Capacity + 1), bReferenceField08, (ushort)(bReferenceField08.Capacity + 1), bReferenceField09, (ushort)(bReferenceField09.Capacity + 1), bReferenceField10, (ushort)(bReferenceField10.Capacity + 1), out nID);

            // All nineteen string outputs are assigned together, so a failed read returns every
            // field empty.
            if (retVal == 0)
            {
                strSite = bSite.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strService = bService.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strShortID = bShortID.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strLongID = bLongID.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strExtID = bExtID.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strDescription = bDescription.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strExtDescription = bExtDescription.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strPointType = bPointType.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strUnits = bUnits.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField01 = bReferenceField01.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField02 = bReferenceField02.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField03 = bReferenceField03.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField04 = bReferenceField04.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField05 = bReferenceField05.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField06 = bReferenceField06.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField07 = bReferenceField07.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField08 = bReferenceField08.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField09 = bReferenceField09.ToString().TrimEnd(new char[] { '\0' }).Trim();
                strReferenceField10 = bReferenceField10.ToString().TrimEnd(new char[] { '\0' }).Trim();
            }
            else
            {
                strSite = "";
                strService = "";
                strShortID = "";
                strLongID = "";
                strExtID = "";
                strDescription = "";
                strExtDescription = "";
                strPointType = "";
                strUnits = "";
                strReferenceField01 = "";
                strReferenceField02 = "";
                strReferenceField03 = "";
                strReferenceField04 = "";
                strReferenceField05 = "";
                strReferenceField06 = "";
                strReferenceField07 = "";
                strReferenceField08 = "";
                strReferenceField09 = "";
                strReferenceField10 = "";
            }
            return retVal;
        }

        /// <summary>
        /// This mirrors EzFindPointsGetLastError: a 256-character builder, size 257, and null on
        /// failure.
        /// </summary>
        public static int EzSimpleFindPointsGetLastError(out string strError)
        {
            StringBuilder bError = new StringBuilder(256);
            int retVal = EzSimpleFindPointsGetLastError(bError, bError.Capacity + 1);
            strError = (retVal == 0) ? bError.ToString().TrimEnd(new char[] { '\0' }).Trim() : null;
            return retVal;
        }

        /// <summary>
        /// This cuts a decoded buffer into fixed-width strings. Without subRecordSize, each of
        /// recordCount pieces is recordSize characters wide. With it, each record is read as two
        /// pieces, the first recordSize − subRecordSize wide and the second subRecordSize wide, and
        /// the number of output entries doubles.
        /// </summary>
        private static void splitStringRecords(string records, out string[] result, int recordCount, int recordSize, int subRecordSize = 0)
        {
            // size is the width of the long piece, size0 the width of the short one, size1 the
            // width of the piece about to be read, and offset the running start position in the
            // string.
            int size = recordSize, size0 = 0, size1, offset = 0;
            if (subRecordSize != 0)
            {
                size = recordSize - subRecordSize;
                size0 = subRecordSize;
                // The result array must have room for two entries per record, and the loop below
                // reads that many pieces.
                recordCount *= 2; // twice the records, alternate size
            }
            result = new string[recordCount];
            size1 = size;
            // A trace with recordSize 138, subRecordSize 9 and recordCount 2: size is 129 and
            // size0 is 9, and four pieces are read at offsets 0 (129 wide), 129 (9 wide), 138 (129
            // wide) and 267 (9 wide), ending at 276, which is 2 × 138.
            for (int i = 0; i < recordCount; ++i)
            {
                // The decoded text must be at least as long as all the pieces read; otherwise
                // Substring throws ArgumentOutOfRangeException. Each piece is cut at trailing
                // nulls and then trimmed of spaces.
                result[i] = records.Substring(offset, size1).TrimEnd(new char[] { '\0' }).Trim();
                offset += size1;
                if (subRecordSize != 0)
                    size1 = ((i & 1) == 0) ? size0 : size;
            }
        }
        #endregion

        #region "Service_site structure"
        //The "SITE_SERVICE" structure is used to identify a DNA Server.
        //SITE_SERVICE struct is complete analog to the TAGNAME structure. Refer to the "SITE_SERVICE" 
        //section in the EZDNAAPI.TXT file.
        [Obsolete()]
        public struct SITE_SERVICE
        {
            /// <summary>
            /// These are plain managed strings with no layout or marshalling attributes, unlike the
            /// byte-array fields in the CM record classes.
            /// </summary>
            public string site;
            public string service;
        }
        #endregion

        #region "CM_HEADER_GROUP structure"
        /// <summary>
        /// This class is marshalled as a packed, sequential block of eleven byte arrays, 144 bytes
        /// in all, laid out in declaration order: site 0–7, service 8–15, point_id 16–23, long_id
        /// 24–83, point_version 84–91, point_type 92–93, desc 94–117, units 118–125, cm_record_type
        /// 126–129, L2_point_type 130–137, L2_size 138–143. Reordering or resizing any field
        /// changes that layout.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]

        //The "CM_HEADER_GROUP" structure is to host the basic data for the CM record
        //of a certain Point.
        public class CM_HEADER_GROUP : ISerializable
        {
            // 8 byte site
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] siteA;
            /// <summary>
            /// The getter decodes exactly 8 bytes, cuts trailing nulls, then trims spaces at both
            /// ends, so leading spaces in stored text are lost on read. The setter encodes with
            /// Encoding.Default and copies the bytes into the fixed array through setBytes.
            /// </summary>
            public string site
            {
                get
                {
                    return (siteA == null) ? "" : (Encoding.Default.GetString(siteA, 0, 8).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    // For example, setting "AB" stores two bytes followed by six zero bytes, and
                    // setting a 10-byte name keeps only the first 8. A null value makes GetBytes
                    // throw ArgumentNullException.
                    setBytes(ref siteA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte service
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] serviceA;
            /// <summary>
            /// This field sits at bytes 8–15 and follows the same 8-byte decode and truncate rules
            /// as site.
            /// </summary>
            public string service
            {
                get
                {
                    return (serviceA == null) ? "" : (Encoding.Default.GetString(serviceA, 0, 8).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref serviceA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte point_id
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] point_idA;
            /// <summary>
            /// This field sits at bytes 16–23. A value longer than 8 encoded bytes is cut on set,
            /// so reading it back can return a shorter string than was assigned.
            /// </summary>
            public string point_id
            {
                get
                {
                    return (point_idA == null) ? "" : (Encoding.Default.GetString(point_idA, 0, 8).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref point_idA, Encoding.Default.GetBytes(value));
                }
            }

            // 60 byte long_Id
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
            byte[] long_idA;
            /// <summary>
            /// At 60 bytes (offsets 24–83) this is the widest header field. Any encoded value past
            /// byte 60 is dropped by setBytes.
            /// </summary>
            public string long_id
            {
                get
                {
                    return (long_idA == null) ? "" : (Encoding.Default.GetString(long_idA, 0, 60).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref long_idA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte point_version
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] point_versionA;
            /// <summary>
            /// This field sits at bytes 84–91 and is decoded and stored with the same 8-byte rules.
            /// </summary>
            public string point_version
            {
                get
                {
                    return (point_versionA == null) ? "" : (Encoding.Default.GetString(point_versionA, 0, 8).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref point_versionA, Encoding.Default.GetBytes(value));
                }
            }

            // 2 byte point type
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            byte[] point_typeA;
            /// <summary>
            /// This field is only 2 bytes (offsets 92–93), so a three-character value keeps just
            /// its first two bytes.
            /// </summary>
            public string point_type
            {
                get
                {
                    return (point_typeA == null) ? "" : (Encoding.Default.GetString(point_typeA, 0, 2).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref point_typeA, Encoding.Default.GetBytes(value));
                }
            }

            // 24 byte description
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            byte[] descA;
            /// <summary>
            /// This field holds 24 bytes at offsets 94–117. The width is counted in encoded bytes,
            /// not characters.
            /// </summary>
            public string desc
            {
                get
                {
                    return (descA == null) ? "" : (Encoding.Default.GetString(descA, 0, 24).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref descA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte units
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] unitsA;
            /// <summary>
            /// This field sits at bytes 118–125 and uses the same 8-byte rules.
            /// </summary>
            public string units
            {
                get
                {
                    return (unitsA == null) ? "" : (Encoding.Default.GetString(unitsA, 0, 8).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref unitsA, Encoding.Default.GetBytes(value));
                }
            }

            // 4 byte cm_record_type
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            byte[] cm_record_typeA;
            /// <summary>
            /// This is a 4-byte field at offsets 126–129. A longer value is truncated to 4 bytes.
            /// </summary>
            public string cm_record_type
            {
                get
                {
                    return (cm_record_typeA == null) ? "" : (Encoding.Default.GetString(cm_record_typeA, 0, 4).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref cm_record_typeA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte L2_point_type
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] L2_point_typeA;
            /// <summary>
            /// This field sits at bytes 130–137 and uses the same 8-byte rules.
            /// </summary>
            public string L2_point_type
            {
                get
                {
                    return (L2_point_typeA == null) ? "" : (Encoding.Default.GetString(L2_point_typeA, 0, 8).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref L2_point_typeA, Encoding.Default.GetBytes(value));
                }
            }

            // 6 byte L2_size
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            byte[] L2_sizeA;
            /// <summary>
            /// This is a 6-byte field at offsets 138–143, the last in the header block. Numeric
            /// content is stored as text, not as a binary number.
            /// </summary>
            public string L2_size
            {
                get
                {
                    return (L2_sizeA == null) ? "" : (Encoding.Default.GetString(L2_sizeA, 0, 6).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref L2_sizeA, Encoding.Default.GetBytes(value));
                }
            }

            /// <summary>
            /// This allocates every array at exactly its SizeConst, because ByValArray marshalling
            /// needs arrays of that length. All fields therefore start as zero bytes, which the
            /// getters read back as empty strings.
            /// </summary>
            public CM_HEADER_GROUP()
            {
                this.siteA = new byte[8];
                this.serviceA = new byte[8];
                this.point_idA = new byte[8];
                this.long_idA = new byte[60];
                this.point_versionA = new byte[8];
                this.point_typeA = new byte[2];
                this.descA = new byte[24];
                this.unitsA = new byte[8];
                this.cm_record_typeA = new byte[4];
                this.L2_point_typeA = new byte[8];
                this.L2_sizeA = new byte[6];
            }

            // Allow binary serialization
            protected CM_HEADER_GROUP(SerializationInfo info, StreamingContext context)
            {
                // Each property is restored from the key of the same name that GetObjectData
                // writes. Every value goes back in through its property setter.
                this.site = info.GetString("site");
                this.service = info.GetString("service");
                this.point_id = info.GetString("point_id");
                this.long_id = info.GetString("long_id");
                this.point_version = info.GetString("point_version");
                this.point_type = info.GetString("point_type");
                this.desc = info.GetString("desc");
                this.units = info.GetString("units");
                this.cm_record_type = info.GetString("cm_record_type");
                this.L2_point_type = info.GetString("L2_point_type");
                this.L2_size = info.GetString("L2_size");
            }

            /// <summary>
            /// This gives one line per field in the form name: "value", with each value already
            /// trimmed by its getter, and is meant for display.
            /// </summary>
            public override string ToString()
            {
                return "site:           \"" + site + "\"" + Environment.NewLine +
                "service:        \"" + service + "\"" + Environment.NewLine +
                "point_id:       \"" + point_id + "\"" + Environment.NewLine +
                "long_id:        \"" + long_id + "\"" + Environment.NewLine +
                "point_version:  \"" + point_version + "\"" + Environment.NewLine +
                "desc:           \"" + desc + "\"" + Environment.NewLine +
                "units:          \"" + units + "\"" + Environment.NewLine +
                "cm_record_type: \"" + cm_record_type + "\"" + Environment.NewLine +
                "L2_point_type:  \"" + L2_point_type + "\"" + Environment.NewLine +
                "L2_size:        \"" + L2_size + "\"" + Environment.NewLine;
            }

            /// <summary>
            /// This stores the trimmed string form of each property, not the raw bytes, so trailing
            /// zero padding and surrounding spaces are not kept.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("site", this.site);
                info.AddValue("service", this.service);
                info.AddValue("point_id", this.point_id);
                info.AddValue("long_id", this.long_id);
                info.AddValue("point_version", this.point_version);
                info.AddValue("point_type", this.point_type);
                info.AddValue("desc", this.desc);
                info.AddValue("units", this.units);
                info.AddValue("cm_record_type", this.cm_record_type);
                info.AddValue("L2_point_type", this.L2_point_type);
                info.AddValue("L2_size", this.L2_size);
            }

            /// <summary>
            /// This builds a Hashtable keyed by each public property name, holding that property's
            /// current string value, found by reflection. For this class that gives eleven entries,
            /// and because property names are unique, Add never meets a duplicate key.
            /// </summary>
            public System.Collections.Hashtable PropertyValues()
            {
                Hashtable h = new Hashtable();
                PropertyInfo[] pi = this.GetType().GetProperties();
                foreach (PropertyInfo i in pi)
                    h.Add(i.Name, i.GetValue(this, null));

                return h;
            }

            /// <summary>
            /// This copies the smaller of the two lengths and then zero-fills dest from src.Length
            /// to its end. dest keeps its own length, which keeps the marshalled size fixed. For
            /// example, an 8-byte dest and a 3-byte src copy 3 bytes and zero indexes 3 to 7.
            /// </summary>
            private void setBytes(ref byte[] dest, byte[] src)
            {
                int len = Math.Min(src.Length, dest.Length);
                Buffer.BlockCopy(src, 0, dest, 0, len);
                // When src is as long as dest or longer, this loop does nothing and the bytes past
                // dest.Length are dropped without any error.
                for (int i = src.Length; i < dest.Length; ++i)
                    dest[i] = 0;
            }
        }
        #endregion

        #region "CM_2A_GROUP structure"
        /// <summary>
        /// This class is marshalled as a packed, sequential block of 54 byte arrays, 908 bytes in
        /// all, and travels with the header to the CM read and write calls. Offsets follow
        /// declaration order: sig 0–1, scan_period 2–9, invert_digital_sense 10,
        /// digital_alarm_string 11–26, digital_norm_string 27–42, the six enabled/value pairs
        /// 43–144, and the spares 268–907.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]

        //The CM_2A_GROUP structure is to host the alarm limit data for the corresponding CM record 
        //of a certain PointThe CM_2A_GROUP structure is to host the alarm limit data for the 
        //corresponding CM record of a certain Point.
        public class CM_2A_GROUP : ISerializable
        {
            // 2 byte sig
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            byte[] sigA;
            /// <summary>
            /// Unlike the header, the getters here decode the whole array rather than a fixed
            /// count. This gives the same text because every array is allocated at its SizeConst.
            /// </summary>
            public string sig
            {
                get
                {
                    return (sigA == null) ? "" : (Encoding.Default.GetString(sigA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref sigA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte scan_period
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] scan_periodA;
            /// <summary>
            /// This is an 8-byte field at offsets 2–9, stored as text.
            /// </summary>
            public string scan_period
            {
                get
                {
                    return (scan_periodA == null) ? "" : (Encoding.Default.GetString(scan_periodA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref scan_periodA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte invert_digital_sense
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] invert_digital_senseA;
            /// <summary>
            /// This one-byte field at offset 10 holds a single single-byte character, so setting
            /// "TRUE" keeps only "T".
            /// </summary>
            public string invert_digital_sense
            {
                get
                {
                    return (invert_digital_senseA == null) ? "" : (Encoding.Default.GetString(invert_digital_senseA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref invert_digital_senseA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte digital_alarm_string
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] digital_alarm_stringA;
            /// <summary>
            /// This field holds 16 bytes at offsets 11–26. Longer alarm text is cut to 16 encoded
            /// bytes.
            /// </summary>
            public string digital_alarm_string
            {
                get
                {
                    return (digital_alarm_stringA == null) ? "" : (Encoding.Default.GetString(digital_alarm_stringA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref digital_alarm_stringA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte digital_norm_string
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] digital_norm_stringA;
            /// <summary>
            /// This is a 16-byte field at offsets 27–42, the last field before the limit pairs
            /// begin.
            /// </summary>
            public string digital_norm_string
            {
                get
                {
                    return (digital_norm_stringA == null) ? "" : (Encoding.Default.GetString(digital_norm_stringA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref digital_norm_stringA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte high_oor_enabled
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] high_oor_enabledA;
            /// <summary>
            /// This is the first of six pairs that each take one flag byte and one 16-byte value,
            /// 17 bytes per pair, starting at offset 43.
            /// </summary>
            public string high_oor_enabled
            {
                get
                {
                    return (high_oor_enabledA == null) ? "" : (Encoding.Default.GetString(high_oor_enabledA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref high_oor_enabledA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte high_oor_value
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] high_oor_valueA;
            /// <summary>
            /// This value is kept as up to 16 bytes of text at offsets 44–59, not as a number. For
            /// example, "1234.5" uses 6 bytes and the other 10 are zeroed.
            /// </summary>
            public string high_oor_value
            {
                get
                {
                    return (high_oor_valueA == null) ? "" : (Encoding.Default.GetString(high_oor_valueA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref high_oor_valueA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte high_alarm_enabled
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] high_alarm_enabledA;
            /// <summary>
            /// This flag sits at offset 60 and its value at 61–76.
            /// </summary>
            public string high_alarm_enabled
            {
                get
                {
                    return (high_alarm_enabledA == null) ? "" : (Encoding.Default.GetString(high_alarm_enabledA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref high_alarm_enabledA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte high_alarm_value
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] high_alarm_valueA;
            public string high_alarm_value
            {
                get
                {
                    return (high_alarm_valueA == null) ? "" : (Encoding.Default.GetString(high_alarm_valueA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref high_alarm_valueA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte high_warning_enabled
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] high_warning_enabledA;
            /// <summary>
            /// This flag sits at offset 77 and its value at 78–93.
            /// </summary>
            public string high_warning_enabled
            {
                get
                {
                    return (high_warning_enabledA == null) ? "" : (Encoding.Default.GetString(high_warning_enabledA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref high_warning_enabledA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte high_warning_value
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] high_warning_valueA;
            public string high_warning_value
            {
                get
                {
                    return (high_warning_valueA == null) ? "" : (Encoding.Default.GetString(high_warning_valueA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref high_warning_valueA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte low_warning_enabled
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] low_warning_enabledA;
            /// <summary>
            /// This flag sits at offset 94 and its value at 95–110.
            /// </summary>
            public string low_warning_enabled
            {
                get
                {
                    return (low_warning_enabledA == null) ? "" : (Encoding.Default.GetString(low_warning_enabledA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref low_warning_enabledA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte low_warning_value
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] low_warning_valueA;
            public string low_warning_value
            {
                get
                {
                    return (low_warning_valueA == null) ? "" : (Encoding.Default.GetString(low_warning_valueA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref low_warning_valueA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte low_alarm_enabled
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] low_alarm_enabledA;
            /// <summary>
            /// This flag sits at offset 111 and its value at 112–127.
            /// </summary>
            public string low_alarm_enabled
            {
                get
                {
                    return (low_alarm_enabledA == null) ? "" : (Encoding.Default.GetString(low_alarm_enabledA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref low_alarm_enabledA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte low_alarm_value
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] low_alarm_valueA;
            public string low_alarm_value
            {
                get
                {
                    return (low_alarm_valueA == null) ? "" : (Encoding.Default.GetString(low_alarm_valueA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref low_alarm_valueA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte low_oor_enabled
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] low_oor_enabledA;
            /// <summary>
            /// This flag sits at offset 128 and its value at 129–144, which ends the six pairs at
            /// 43 + 6 × 17 = 145.
            /// </summary>
            public string low_oor_enabled
            {
                get
                {
                    return (low_oor_enabledA == null) ? "" : (Encoding.Default.GetString(low_oor_enabledA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref low_oor_enabledA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte low_oor_value
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] low_oor_valueA;
            public string low_oor_value
            {
                get
                {
                    return (low_oor_valueA == null) ? "" : (Encoding.Default.GetString(low_oor_valueA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref low_oor_valueA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte report_alarm
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] report_alarmA;
            /// <summary>
            /// This is a one-byte field at offset 145.
            /// </summary>
            public string report_alarm
            {
                get
                {
                    return (report_alarmA == null) ? "" : (Encoding.Default.GetString(report_alarmA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref report_alarmA, Encoding.Default.GetBytes(value));
                }
            }

            // 4 byte alarm_priority
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            byte[] alarm_priorityA;
            /// <summary>
            /// This is a 4-byte text field at offsets 146–149. A value such as "12345" keeps only
            /// "1234".
            /// </summary>
            public string alarm_priority
            {
                get
                {
                    return (alarm_priorityA == null) ? "" : (Encoding.Default.GetString(alarm_priorityA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref alarm_priorityA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte alarm_site
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] alarm_siteA;
            /// <summary>
            /// This field sits at bytes 150–157 and alarm_service follows at 158–165.
            /// </summary>
            public string alarm_site
            {
                get
                {
                    return (alarm_siteA == null) ? "" : (Encoding.Default.GetString(alarm_siteA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref alarm_siteA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte alarm_service
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] alarm_serviceA;
            public string alarm_service
            {
                get
                {
                    return (alarm_serviceA == null) ? "" : (Encoding.Default.GetString(alarm_serviceA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref alarm_serviceA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte report_history
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] report_historyA;
            /// <summary>
            /// These two one-byte flags sit at offsets 166 and 167.
            /// </summary>
            public string report_history
            {
                get
                {
                    return (report_historyA == null) ? "" : (Encoding.Default.GetString(report_historyA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref report_historyA, Encoding.Default.GetBytes(value));
                }
            }

            // 1 byte report_force_history
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            byte[] report_force_historyA;
            public string report_force_history
            {
                get
                {
                    return (report_force_historyA == null) ? "" : (Encoding.Default.GetString(report_force_historyA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref report_force_historyA, Encoding.Default.GetBytes(value));
                }
            }

            // 6 byte force_period
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            byte[] force_periodA;
            /// <summary>
            /// This is a 6-byte field at offsets 168–173, and minimum_period follows at 174–179.
            /// </summary>
            public string force_period
            {
                get
                {
                    return (force_periodA == null) ? "" : (Encoding.Default.GetString(force_periodA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref force_periodA, Encoding.Default.GetBytes(value));
                }
            }


            // 6 byte minimum_period
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            byte[] minimum_periodA;
            public string minimum_period
            {
                get
                {
                    return (minimum_periodA == null) ? "" : (Encoding.Default.GetString(minimum_periodA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref minimum_periodA, Encoding.Default.GetBytes(value));
                }
            }

            // 4 byte history_expire_days
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            byte[] history_expire_daysA;
            /// <summary>
            /// This is a 4-byte field at offsets 180–183.
            /// </summary>
            public string history_expire_days
            {
                get
                {
                    return (history_expire_daysA == null) ? "" : (Encoding.Default.GetString(history_expire_daysA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref history_expire_daysA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte history_dead_band
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] history_dead_bandA;
            /// <summary>
            /// This is a 16-byte text field at offsets 184–199.
            /// </summary>
            public string history_dead_band
            {
                get
                {
                    return (history_dead_bandA == null) ? "" : (Encoding.Default.GetString(history_dead_bandA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref history_dead_bandA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte history_site
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] history_siteA;
            /// <summary>
            /// This field sits at bytes 200–207 and history_service follows at 208–215.
            /// </summary>
            public string history_site
            {
                get
                {
                    return (history_siteA == null) ? "" : (Encoding.Default.GetString(history_siteA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref history_siteA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte history_service
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] history_serviceA;
            public string history_service
            {
                get
                {
                    return (history_serviceA == null) ? "" : (Encoding.Default.GetString(history_serviceA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref history_serviceA, Encoding.Default.GetBytes(value));
                }
            }

            // 4 byte system_number
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            byte[] system_numberA;
            /// <summary>
            /// This is a 4-byte field at offsets 216–219, followed by backup_site at 220–227 and
            /// backup_service at 228–235.
            /// </summary>
            public string system_number
            {
                get
                {
                    return (system_numberA == null) ? "" : (Encoding.Default.GetString(system_numberA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref system_numberA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte backup_site
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] backup_siteA;
            public string backup_site
            {
                get
                {
                    return (backup_siteA == null) ? "" : (Encoding.Default.GetString(backup_siteA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref backup_siteA, Encoding.Default.GetBytes(value));
                }
            }

            // 8 byte backup_service
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            byte[] backup_serviceA;
            public string backup_service
            {
                get
                {
                    return (backup_serviceA == null) ? "" : (Encoding.Default.GetString(backup_serviceA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref backup_serviceA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte analog_display_top
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] analog_display_topA;
            /// <summary>
            /// This is a 16-byte field at offsets 236–251, and analog_display_bottom follows at
            /// 252–267.
            /// </summary>
            public string analog_display_top
            {
                get
                {
                    return (analog_display_topA == null) ? "" : (Encoding.Default.GetString(analog_display_topA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref analog_display_topA, Encoding.Default.GetBytes(value));
                }
            }

            // 16 byte analog_display_bottom
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            byte[] analog_display_bottomA;
            public string analog_display_bottom
            {
                get
                {
                    return (analog_display_bottomA == null) ? "" : (Encoding.Default.GetString(analog_display_bottomA).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref analog_display_bottomA, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_01
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_01A;
            /// <summary>
            /// The twenty spare fields are 32 bytes each. spare_n starts at 268 + 32 × (n − 1), so
            /// spare_01 spans 268–299.
            /// </summary>
            public string spare_01
            {
                get
                {
                    return (spare_01A == null) ? "" : (Encoding.Default.GetString(spare_01A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_01A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_02
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_02A;
            public string spare_02
            {
                get
                {
                    return (spare_02A == null) ? "" : (Encoding.Default.GetString(spare_02A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_02A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_03
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_03A;
            public string spare_03
            {
                get
                {
                    return (spare_03A == null) ? "" : (Encoding.Default.GetString(spare_03A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_03A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_04
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_04A;
            public string spare_04
            {
                get
                {
                    return (spare_04A == null) ? "" : (Encoding.Default.GetString(spare_04A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_04A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_05
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_05A;
            public string spare_05
            {
                get
                {
                    return (spare_05A == null) ? "" : (Encoding.Default.GetString(spare_05A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_05A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_06
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_06A;
            public string spare_06
            {
                get
                {
                    return (spare_06A == null) ? "" : (Encoding.Default.GetString(spare_06A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_06A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_07
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_07A;
            public string spare_07
            {
                get
                {
                    return (spare_07A == null) ? "" : (Encoding.Default.GetString(spare_07A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_07A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_08
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_08A;
            public string spare_08
            {
                get
                {
                    return (spare_08A == null) ? "" : (Encoding.Default.GetString(spare_08A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_08A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_09
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_09A;
            public string spare_09
            {
                get
                {
                    return (spare_09A == null) ? "" : (Encoding.Default.GetString(spare_09A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_09A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_10
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_10A;
            /// <summary>
            /// Using the same rule, spare_10 starts at 268 + 32 × 9 = 556.
            /// </summary>
            public string spare_10
            {
                get
                {
                    return (spare_10A == null) ? "" : (Encoding.Default.GetString(spare_10A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_10A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_11
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_11A;
            public string spare_11
            {
                get
                {
                    return (spare_11A == null) ? "" : (Encoding.Default.GetString(spare_11A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_11A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_12
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_12A;
            public string spare_12
            {
                get
                {
                    return (spare_12A == null) ? "" : (Encoding.Default.GetString(spare_12A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_12A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_13
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_13A;
            public string spare_13
            {
                get
                {
                    return (spare_13A == null) ? "" : (Encoding.Default.GetString(spare_13A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_13A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_14
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_14A;
            public string spare_14
            {
                get
                {
                    return (spare_14A == null) ? "" : (Encoding.Default.GetString(spare_14A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_14A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_15
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_15A;
            public string spare_15
            {
                get
                {
                    return (spare_15A == null) ? "" : (Encoding.Default.GetString(spare_15A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_15A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_16
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_16A;
            public string spare_16
            {
                get
                {
                    return (spare_16A == null) ? "" : (Encoding.Default.GetString(spare_16A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_16A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_17
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_17A;
            public string spare_17
            {
                get
                {
                    return (spare_17A == null) ? "" : (Encoding.Default.GetString(spare_17A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_17A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_18
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_18A;
            public string spare_18
            {
                get
                {
                    return (spare_18A == null) ? "" : (Encoding.Default.GetString(spare_18A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_18A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_19
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_19A;
            public string spare_19
            {
                get
                {
                    return (spare_19A == null) ? "" : (Encoding.Default.GetString(spare_19A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_19A, Encoding.Default.GetBytes(value));
                }
            }

            // 32 byte spare_20
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            byte[] spare_20A;
            /// <summary>
            /// This is the last field, at offsets 876–907, which brings the block to 908 bytes.
            /// </summary>
            public string spare_20
            {
                get
                {
                    return (spare_20A == null) ? "" : (Encoding.Default.GetString(spare_20A).TrimEnd(new char[] { '\0' })).Trim();
                }
                set
                {
                    setBytes(ref spare_20A, Encoding.Default.GetBytes(value));
                }
            }


            /// <summary>
            /// This allocates all 54 arrays at their SizeConst lengths, for the same marshalling
            /// reason as the header constructor. Every field starts as zero bytes and reads back as
            /// empty.
            /// </summary>
            public CM_2A_GROUP()
            {
                this.sigA = new byte[2];
                this.scan_periodA = new byte[8];
                this.invert_digital_senseA = new byte[1];
                this.digital_alarm_stringA = new byte[16];
                this.digital_norm_stringA = new byte[16];
                this.high_oor_enabledA = new byte[1];
                this.high_oor_valueA = new byte[16];
                this.high_alarm_enabledA = new byte[1];
                this.high_alarm_valueA = new byte[16];
                this.high_warning_enabledA = new byte[1];
                this.high_warning_valueA = new byte[16];
                this.low_warning_enabledA = new byte[1];
                this.low_warning_valueA = new byte[16];
                this.low_alarm_enabledA = new byte[1];
                this.low_alarm_valueA = new byte[16];
                this.low_oor_enabledA = new byte[1];
                this.low_oor_valueA = new byte[16];
                this.report_alarmA = new byte[1];
                this.alarm_priorityA = new byte[4];
                this.alarm_siteA = new byte[8];
                this.alarm_serviceA = new byte[8];
                this.report_historyA = new byte[1];
                this.report_force_historyA = new byte[1];
                this.force_periodA = new byte[6];
                this.minimum_periodA = new byte[6];
                this.history_expire_daysA = new byte[4];
                this.history_dead_bandA = new byte[16];
                this.history_siteA = new byte[8];
                this.history_serviceA = new byte[8];
                this.system_numberA = new byte[4];
                this.backup_siteA = new byte[8];
                this.backup_serviceA = new byte[8];
                this.analog_display_topA = new byte[16];
                this.analog_display_bottomA = new byte[16];
                this.spare_01A = new byte[32];
                this.spare_02A = new byte[32];
                this.spare_03A = new byte[32];
                this.spare_04A = new byte[32];
                this.spare_05A = new byte[32];
                this.spare_06A = new byte[32];
                this.spare_07A = new byte[32];
                this.spare_08A = new byte[32];
                this.spare_09A = new byte[32];
                this.spare_10A = new byte[32];
                this.spare_11A = new byte[32];
                this.spare_12A = new byte[32];
                this.spare_13A = new byte[32];
                this.spare_14A = new byte[32];
                this.spare_15A = new byte[32];
                this.spare_16A = new byte[32];
                this.spare_17A = new byte[32];
                this.spare_18A = new byte[32];
                this.spare_19A = new byte[32];
                this.spare_20A = new byte[32];
            }

            // Allow binary serialization
            protected CM_2A_GROUP(SerializationInfo info, StreamingContext context)
            {
                // Each property is restored from the key GetObjectData writes for it, passing
                // through the property setters.
                this.sig = info.GetString("sig");
                this.scan_period = info.GetString("scan_period");
                this.invert_digital_sense = info.GetString("invert_digital_sense");
                this.digital_alarm_string = info.GetString("digital_alarm_string");
                this.digital_norm_string = info.GetString("digital_norm_string");
                this.high_oor_enabled = info.GetString("high_oor_enabled");
                this.high_oor_value = info.GetString("high_oor_value");
                this.high_alarm_enabled = info.GetString("high_alarm_enabled");
                this.high_alarm_value = info.GetString("high_alarm_value");
                this.high_warning_enabled = info.GetString("high_warning_enabled");
                this.high_warning_value = info.GetString("high_warning_value");
                this.low_warning_enabled = info.GetString("low_warning_enabled");
                this.low_warning_value = info.GetString("low_warning_value");
                this.low_alarm_enabled = info.GetString("low_alarm_enabled");
                this.low_alarm_value = info.GetString("low_alarm_value");
                this.low_oor_enabled = info.GetString("low_oor_enabled");
                this.low_oor_value = info.GetString("low_oor_value");
                this.report_alarm = info.GetString("report_alarm");
                this.alarm_priority = info.GetString("alarm_priority");
                this.alarm_site = info.GetString("alarm_site");
                this.alarm_service = info.GetString("alarm_service");
                this.report_history = info.GetString("report_history");
                this.report_force_history = info.GetString("report_force_history");
                this.force_period = info.GetString("force_period");
                this.minimum_period = info.GetString("minimum_period");
                this.history_expire_days = info.GetString("history_expire_days");
                this.history_dead_band = info.GetString("history_dead_band");
                this.history_site = info.GetString("history_site");
                this.history_service = info.GetString("history_service");
                this.system_number = info.GetString("system_number");
                this.backup_site = info.GetString("backup_site");
                this.backup_service = info.GetString("backup_service");
                this.analog_display_top = info.GetString("analog_display_top");
                this.analog_display_bottom = info.GetString("analog_display_bottom");
                this.spare_01 = info.GetString("spare_01");
                this.spare_02 = info.GetString("spare_02");
                this.spare_03 = info.GetString("spare_03");
                this.spare_04 = info.GetString("spare_04");
                this.spare_05 = info.GetString("spare_05");
                this.spare_06 = info.GetString("spare_06");
                this.spare_07 = info.GetString("spare_07");
                this.spare_08 = info.GetString("spare_08");
                this.spare_09 = info.GetString("spare_09");
                this.spare_10 = info.GetString("spare_10");
                this.spare_11 = info.GetString("spare_11");
                this.spare_12 = info.GetString("spare_12");
                this.spare_13 = info.GetString("spare_13");
                this.spare_14 = info.GetString("spare_14");
                this.spare_15 = info.GetString("spare_15");
                this.spare_16 = info.GetString("spare_16");
                this.spare_17 = info.GetString("spare_17");
                this.spare_18 = info.GetString("spare_18");
                this.spare_19 = info.GetString("spare_19");
                this.spare_20 = info.GetString("spare_20");
            }

            /// <summary>
            /// The blank lines between groups come from extra Environment.NewLine pieces and carry
            /// no data.
            /// </summary>
            public override string ToString()
            {
                return "sig:                   \"" + sig + "\"" + Environment.NewLine + Environment.NewLine +
                       "scan_period:           \"" + scan_period + "\"" + Environment.NewLine +
                       "invert_digital_sense:  \"" + invert_digital_sense + "\"" + Environment.NewLine +
                       "digital_alarm_string:  \"" + digital_alarm_string + "\"" + Environment.NewLine +
                       "digital_norm_string:   \"" + digital_norm_string + "\"" + Environment.NewLine + Environment.NewLine +
                       "high_oor_enabled:      \"" + high_oor_enabled + "\"" + Environment.NewLine +
                       "high_oor_value:        \"" + high_oor_value + "\"" + Environment.NewLine +
                       "high_alarm_enabled:    \"" + high_alarm_enabled + "\"" + Environment.NewLine +
                       "high_alarm_value:      \"" + high_alarm_value + "\"" + Environment.NewLine +
                       "high_warning_enabled:  \"" + high_warning_enabled + "\"" + Environment.NewLine +
                       "high_warning_value:    \"" + high_warning_value + "\"" + Environment.NewLine +
                       "low_warning_enabled:   \"" + low_warning_enabled + "\"" + Environment.NewLine +
                       "low_warning_value:     \"" + low_warning_value + "\"" + Environment.NewLine +
                       "low_alarm_enabled:     \"" + low_alarm_enabled + "\"" + Environment.NewLine +
                       "low_alarm_value:       \"" + low_alarm_value + "\"" + Environment.NewLine +
                       "low_oor_enabled:       \"" + low_oor_enabled + "\"" + Environment.NewLine +
                       "low_oor_value:         \"" + low_oor_value + "\"" + Environment.NewLine + Environment.NewLine +
                       "report_alarm:          \"" + report_alarm + "\"" + Environment.NewLine +
                       "alarm_priority:        \"" + alarm_priority + "\"" + Environment.NewLine +
                       "alarm_site:            \"" + alarm_site + "\"" + Environment.NewLine +
                       "alarm_service:         \"" + alarm_service + "\"" + Environment.NewLine + Environment.NewLine +
                       "report_history:        \"" + report_history + "\"" + Environment.NewLine +
                       "report_force_history:  \"" + report_force_history + "\"" + Environment.NewLine +
                       "force_period:          \"" + force_period + "\"" + Environment.NewLine +
                       "history_expire_days:   \"" + history_expire_days + "\"" + Environment.NewLine +
                       "history_dead_band:     \"" + history_dead_band + "\"" + Environment.NewLine + Environment.NewLine +
                       "history_site:          \"" + history_site + "\"" + Environment.NewLine +
                       "history_service:       \"" + history_service + "\"" + Environment.NewLine +
                       "system_number:         \"" + system_number + "\"" + Environment.NewLine +
                       "backup_site:           \"" + backup_site + "\"" + Environment.NewLine +
                       "backup_service:        \"" + backup_service + "\"" + Environment.NewLine +
                       "analog_display_top:    \"" + analog_display_top + "\"" + Environment.NewLine +
                       "analog_display_bottom: \"" + analog_display_bottom + "\"" + Environment.NewLine + Environment.NewLine +
                       "spare_01:              \"" + spare_01 + "\"" + Environment.NewLine +
                       "spare_02:              \"" + spare_02 + "\"" + Environment.NewLine +
                       "spare_03:              \"" + spare_03 + "\"" + Environment.NewLine +
                       "spare_04:              \"" + spare_04 + "\"" + Environment.NewLine +
                       "spare_05:              \"" + spare_05 + "\"" + Environment.NewLine +
                       "spare_06:              \"" + spare_06 + "\"" + Environment.NewLine +
                       "spare_07:              \"" + spare_07 + "\"" + Environment.NewLine +
                       "spare_08:              \"" + spare_08 + "\"" + Environment.NewLine +
                       "spare_09:              \"" + spare_09 + "\"" + Environment.NewLine +
                       "spare_10:              \"" + spare_10 + "\"" + Environment.NewLine +
                       "spare_11:              \"" + spare_11 + "\"" + Environment.NewLine +
                       "spare_12:              \"" + spare_12 + "\"" + Environment.NewLine +
                       "spare_13:              \"" + spare_13 + "\"" + Environment.NewLine +
                       "spare_14:              \"" + spare_14 + "\"" + Environment.NewLine +
                       "spare_15:              \"" + spare_15 + "\"" + Environment.NewLine +
                       "spare_16:              \"" + spare_16 + "\"" + Environment.NewLine +
                       "spare_17:              \"" + spare_17 + "\"" + Environment.NewLine +
                       "spare_18:              \"" + spare_18 + "\"" + Environment.NewLine +
                       "spare_19:              \"" + spare_19 + "\"" + Environment.NewLine +
                       "spare_20:              \"" + spare_20 + "\"" + Environment.NewLine;
            }

            /// <summary>
            /// This stores each of the 54 properties under its own name as trimmed text, so padding
            /// bytes are not preserved.
            /// </summary>
            void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("sig", this.sig);
                info.AddValue("scan_period", this.scan_period);
                info.AddValue("invert_digital_sense", this.invert_digital_sense);
                info.AddValue("digital_alarm_string", this.digital_alarm_string);
                info.AddValue("digital_norm_string", this.digital_norm_string);
                info.AddValue("high_oor_enabled", this.high_oor_enabled);
                info.AddValue("high_oor_value", this.high_oor_value);
                info.AddValue("high_alarm_enabled", this.high_alarm_enabled);
                info.AddValue("high_alarm_value", this.high_alarm_value);
                info.AddValue("high_warning_enabled", this.high_warning_enabled);
                info.AddValue("high_warning_value", this.high_warning_value);
                info.AddValue("low_warning_enabled", this.low_warning_enabled);
                info.AddValue("low_warning_value", this.low_warning_value);
                info.AddValue("low_alarm_enabled", this.low_alarm_enabled);
                info.AddValue("low_alarm_value", this.low_alarm_value);
                info.AddValue("low_oor_enabled", this.low_oor_enabled);
                info.AddValue("low_oor_value", this.low_oor_value);
                info.AddValue("report_alarm", this.report_alarm);
                info.AddValue("alarm_priority", this.alarm_priority);
                info.AddValue("alarm_site", this.alarm_site);
                info.AddValue("alarm_service", this.alarm_service);
                info.AddValue("report_history", this.report_history);
                info.AddValue("report_force_history", this.report_force_history);
                info.AddValue("force_period", this.force_period);
                info.AddValue("minimum_period", this.minimum_period);
                info.AddValue("history_expire_days", this.history_expire_days);
                info.AddValue("history_dead_band", this.history_dead_band);
                info.AddValue("history_site", this.history_site);
                info.AddValue("history_service", this.history_service);
                info.AddValue("system_number", this.system_number);
                info.AddValue("backup_site", this.backup_site);
                info.AddValue("backup_service", this.backup_service);
                info.AddValue("analog_display_top", this.analog_display_top);
                info.AddValue("analog_display_bottom", this.analog_display_bottom);
                info.AddValue("spare_01", this.spare_01);
                info.AddValue("spare_02", this.spare_02);
                info.AddValue("spare_03", this.spare_03);
                info.AddValue("spare_04", this.spare_04);
                info.AddValue("spare_05", this.spare_05);
                info.AddValue("spare_06", this.spare_06);
                info.AddValue("spare_07", this.spare_07);
                info.AddValue("spare_08", this.spare_08);
                info.AddValue("spare_09", this.spare_09);
                info.AddValue("spare_10", this.spare_10);
                info.AddValue("spare_11", this.spare_11);
                info.AddValue("spare_12", this.spare_12);
                info.AddValue("spare_13", this.spare_13);
                info.AddValue("spare_14", this.spare_14);
                info.AddValue("spare_15", this.spare_15);
                info.AddValue("spare_16", this.spare_16);
                info.AddValue("spare_17", this.spare_17);
                info.AddValue("spare_18", this.spare_18);
                info.AddValue("spare_19", this.spare_19);
                info.AddValue("spare_20", this.spare_20);
            }

            /// <summary>
            /// This is the same reflection approach as in the header class. Here it yields 54
            /// entries, one per public string property.
            /// </summary>
            public System.Collections.Hashtable PropertyValues()
            {
                Hashtable h = new Hashtable();
                PropertyInfo[] pi = this.GetType().GetProperties();
                foreach (PropertyInfo i in pi)
                    h.Add(i.Name, i.GetValue(this, null));

                return h;
            }

            /// <summary>
            /// This is the same copy and zero-fill rule as the header's setBytes. It is repeated
            /// here because that method is private to its class.
            /// </summary>
            private void setBytes(ref byte[] dest, byte[] src)
            {
                int len = Math.Min(src.Length, dest.Length);
                Buffer.BlockCopy(src, 0, dest, 0, len);
                for (int i = src.Length; i < dest.Length; ++i)
                    dest[i] = 0;
            }
        }
        #endregion
    }
}
