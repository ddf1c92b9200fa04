/*
 * Native library file names as constants, usable in DllImport attributes because they are
 * compile-time strings.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    internal static class NativeDllImportNames
    {
        public const string eDnaXmlRemote = "ednaxmlremote.dll";
        public const string EzDnaAPI = "ezdnaapi.dll";
        public const string EzDNAServAPI = "ezdnaservapi.dll";
    }
}
