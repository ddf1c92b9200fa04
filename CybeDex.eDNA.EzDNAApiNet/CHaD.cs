/*
 * Binds the CHaD calls of ezdnaapi.dll: locating the server, filtered queries for instances and
 * points, and reading the records a query yields. A query call fills a handle through its ref
 * argument, the matching Size call takes that handle, and a Rec wrapper reads one record of it by
 * index. The imports that return text are private, and each sits behind a public wrapper. The
 * wrapper allocates StringBuilders sized from GeneralConstants and copies the trimmed text into
 * its ref parameters only when the import returns 0. Every wrapper passes the native return code
 * back unchanged.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    ///   CHaD (asset hierarchy) queries through the EzDNA API (ezdnaapi.dll). A query returns a
    ///   handle whose records are read one at a time.
    /// </summary>
    public static class CHaD
    {
        /// <summary>
        /// Selects how EzChadGetInstance filters: by the name fields, by path, or by parent.
        /// </summary>
        public enum InstanceParameterType
        {
            /// <summary>
            /// The members take the default int values 0, 1 and 2 in this order, and those numbers
            /// are what EzChadGetInstance receives, so reordering or inserting members changes the
            /// request sent.
            /// </summary>
            iptFields,
            iptPath,
            iptWhereParent
        }

        /// <summary>
        /// Its single member is sent to EzChadGetPoint as 0.
        /// </summary>
        public enum PointParameterType
        {
            iptFields
        }

        #region P/Invoke Methods of ezdnaapi.dll

        /// <summary> Finds the CHaD server's URL through the service directory </summary>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadResolveServerUrl();

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadSetServerUrl(string Url);

        /// <summary>
        /// Private import; callers use the ref string overload of the same name below, which
        /// supplies the buffer and its length.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzChadGetServerUrl", CharSet = CharSet.Ansi)]
        static extern int EzChadGetServerUrl(StringBuilder Url, int LenUrl);

        /// <summary> Returns 0 when the CHaD server is not connected </summary>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadIsServerConnected();

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadLoadServer();

        /// <summary>
        /// Queries instances; empty strings and -1 leave a field unfiltered, and an instance name of
        /// "%" matches every instance.
        /// </summary>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadGetInstance(InstanceParameterType Type, string Server, string Parent, int ParentId, string Class, int ClassId, string Path, string Instance, int InstanceId, ref int Handle);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadGetInstanceSize(int Handle);

        /// <summary>
        /// Private import: each text field is followed by its buffer length, and the three ids are
        /// out parameters; the public overload below wraps it.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzChadGetInstanceRec", CharSet = CharSet.Ansi)]
        static extern int EzChadGetInstanceRec(int Handle, int Record, StringBuilder Server, int LenServer, StringBuilder Parent, int LenParent, out int ParentId, StringBuilder Class, int LenClass, out int ClassId, StringBuilder Path, int LenPath, StringBuilder Instance, int LenInstance, out int InstanceId);

        /// <summary>
        /// Queries points; empty strings and -1 leave a field unfiltered, and an attribute of "%"
        /// matches every point.
        /// </summary>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadGetPoint(PointParameterType Type, string Server, string LinkedPoint, string Attribute, int Instance, string PointLink, string MemberName, string Path, string Reference, string Origin, string Class, ref int Handle);

        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi)]
        public static extern int EzChadGetPointSize(int Handle);

        /// <summary>
        /// Private import with eight text buffers, each followed by its length, and three out ints,
        /// Link, MemberAttribute and Instance, placed between them.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "EzChadGetPointRec", CharSet = CharSet.Ansi)]
        static extern int EzChadGetPointRec(int Handle, int Record, StringBuilder Server, int LenServer, StringBuilder LinkedPoint, int LenLinkedPoint, StringBuilder Attribute, int LenAttribute, out int Link, StringBuilder PointLink, int LenPointLink, out int MemberAttribute, StringBuilder MemberName, int LenMemberName, out int Instance, StringBuilder Path, int LenPath, StringBuilder Reference, int LenReference, StringBuilder Origin, int LenOrigin);

        /// <summary>
        /// Private import behind GetLastChadError(ref string), which supplies a 255 character
        /// buffer.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "GetLastChadError", CharSet = CharSet.Ansi)]
        static extern int GetLastChadError(StringBuilder Error, int LenError);

        #endregion

        /// <summary>
        /// Url keeps the value it was passed unless the call returns 0.
        /// </summary>
        public static int EzChadGetServerUrl(ref string Url)
        {
            StringBuilder sbUrl = new StringBuilder(GeneralConstants.MAX_CHAD_PATH_SIZE);
            // A StringBuilder is marshalled as a native buffer of Capacity characters plus a
            // terminating null, so Capacity + 1 is the length the native side may fill.
            int retVal = EzChadGetServerUrl(sbUrl, sbUrl.Capacity + 1);
            if (retVal == 0)
                Url = sbUrl.ToString().TrimEnd('\0').Trim();
            return retVal;
        }

        /// <summary>
        /// ParentId, ClassId and InstanceId go straight through as out arguments, so the native
        /// call writes them whatever it returns; the five strings change only on success.
        /// </summary>
        public static int EzChadGetInstanceRec(int Handle, int Record, ref string Server, ref string Parent, ref int ParentId, ref string Class, ref int ClassId, ref string Path, ref string Instance, ref int InstanceId)
        {
            // Parent and Instance both hold instance names, so they share the instance name size.
            StringBuilder sbServer = new StringBuilder(GeneralConstants.MAX_CHAD_SERVER_NAME_SIZE);
            StringBuilder sbParent = new StringBuilder(GeneralConstants.MAX_CHAD_INSTANCE_NAME_SIZE);
            StringBuilder sbClass = new StringBuilder(GeneralConstants.MAX_CHAD_CLASS_NAME_SIZE);
            StringBuilder sbPath = new StringBuilder(GeneralConstants.MAX_CHAD_PATH_SIZE);
            StringBuilder sbInstance = new StringBuilder(GeneralConstants.MAX_CHAD_INSTANCE_NAME_SIZE);
            int retVal = EzChadGetInstanceRec(Handle, Record, sbServer, sbServer.Capacity + 1, sbParent, sbParent.Capacity + 1, out ParentId, sbClass, sbClass.Capacity + 1, out ClassId, sbPath, sbPath.Capacity + 1, sbInstance, sbInstance.Capacity + 1, out InstanceId);
            if (retVal == 0)
            {
                Server = sbServer.ToString().TrimEnd('\0').Trim();
                Parent = sbParent.ToString().TrimEnd('\0').Trim();
                Class = sbClass.ToString().TrimEnd('\0').Trim();
                Path = sbPath.ToString().TrimEnd('\0').Trim();
                Instance = sbInstance.ToString().TrimEnd('\0').Trim();
            }
            return retVal;
        }

        /// <summary>
        /// As with instances, Link, MemberAttribute and Instance are always overwritten, while the
        /// eight strings change only when the call returns 0.
        /// </summary>
        public static int EzChadGetPointRec(int Handle, int Record, ref string Server, ref string LinkedPoint, ref string Attribute, ref int Link, ref string PointLink, ref int MemberAttribute, ref string MemberName, ref int Instance, ref string Path, ref string Reference, ref string Origin)
        {
            StringBuilder sbServer = new StringBuilder(GeneralConstants.MAX_CHAD_SERVER_NAME_SIZE);
            // LinkedPoint and PointLink hold point ids; Attribute gets the attribute value size
            // and MemberName the attribute name size.
            StringBuilder sbLinkedPoint = new StringBuilder(GeneralConstants.MAX_POINT_ID_SIZE);
            StringBuilder sbAttribute = new StringBuilder(GeneralConstants.MAX_CHAD_ATTRIBUTE_VALUE_SIZE);
            StringBuilder sbPointLink = new StringBuilder(GeneralConstants.MAX_POINT_ID_SIZE);
            StringBuilder sbMemberName = new StringBuilder(GeneralConstants.MAX_CHAD_ATTRIBUTE_NAME_SIZE);
            StringBuilder sbPath = new StringBuilder(GeneralConstants.MAX_CHAD_PATH_SIZE);
            StringBuilder sbReference = new StringBuilder(GeneralConstants.MAX_REFERENCE_FIELD_SIZE);
            StringBuilder sbOrigin = new StringBuilder(GeneralConstants.MAX_DATA_SOURCE_NAME_SIZE);
            // Arguments must follow the native signature's order exactly, with the out ints
            // between the buffers rather than grouped.
            int retVal = EzChadGetPointRec(Handle, Record, sbServer, sbServer.Capacity + 1, sbLinkedPoint, sbLinkedPoint.Capacity + 1, sbAttribute, sbAttribute.Capacity + 1, out Link, sbPointLink, sbPointLink.Capacity + 1, out MemberAttribute, sbMemberName, sbMemberName.Capacity + 1, out Instance, sbPath, sbPath.Capacity + 1, sbReference, sbReference.Capacity + 1, sbOrigin, sbOrigin.Capacity + 1);
            if (retVal == 0)
            {
                Server = sbServer.ToString().TrimEnd('\0').Trim();
                LinkedPoint = sbLinkedPoint.ToString().TrimEnd('\0').Trim();
                Attribute = sbAttribute.ToString().TrimEnd('\0').Trim();
                PointLink = sbPointLink.ToString().TrimEnd('\0').Trim();
                MemberName = sbMemberName.ToString().TrimEnd('\0').Trim();
                Path = sbPath.ToString().TrimEnd('\0').Trim();
                Reference = sbReference.ToString().TrimEnd('\0').Trim();
                Origin = sbOrigin.ToString().TrimEnd('\0').Trim();
            }
            return retVal;
        }

        public static int GetLastChadError(ref string Error)
        {
            StringBuilder sbError = new StringBuilder(255);
            int retVal = GetLastChadError(sbError, sbError.Capacity + 1);
            if (retVal == 0)
                Error = sbError.ToString().TrimEnd('\0').Trim();
            return retVal;
        }
    }
}
