/*
 * Names the status codes that the native client functions return; DNACLIENT_OK is zero and every
 * other member is negative.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Enumeration of the various EzDNA return status codes.
    /// </summary>
    public enum DNAClientReturnStatus
    {
        /// <summary>
        /// Wrappers such as DnaClientGetUserid treat a result equal to zero as success.
        /// </summary>
        DNACLIENT_OK = 0,
        DNACLIENT_UNINITED = -1,
        DNACLIENT_MEMORY = -2,
        DNACLIENT_NLOGIN = -3,
        DNACLIENT_NONAME = -5,
        DNACLIENT_NAMES = -6,
        DNACLIENT_FULL = -7,
        DNACLIENT_VERROR = -8,
        DNACLIENT_OOS = -9,
        DNACLIENT_FAILED = -10,
        DNACLIENT_NDIR = -11,
        DNACLIENT_DIRF = -12,
        DNACLIENT_BUSY = -13
    }
}
