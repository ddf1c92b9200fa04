using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// General Api routines for managing a DNA proxy server.
    /// </summary>
    public static class Proxy
    {
        /// <summary>
        /// Tells utility to connect through provided proxy
        /// To use,  you must have an active network/dialup connection
        /// proxy client should login after call to this function.
        /// </summary>
        /// <param name="IP_Address">IP address to switch to.</param>
        /// <param name="nPort">Port to connect through.</param>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSwitchToProxy")]
        public static extern int DNASwitchToProxy(string IP_Address, int nPort);

        /// <summary>
        /// Tells utility to connect through provided proxy.
        /// </summary>
        /// <param name="IP_Address">IP address to switch to.</param>
        /// <param name="nPort">Port to connect through..</param>
        /// <param name="Extension">Port extension to connect through.</param>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaSwitchToProxyExt(string IP_Address, int nPort, string Extension);

        /// <summary>
        /// Allows client to disconnect through proxy and switch back to direct connection.
        /// </summary>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaSwitchFromProxy")]
        public static extern int DNASwitchFromProxy();

        /// <summary>
        /// Allows client to determine whether a proxy is in place.
        /// </summary>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaIsProxySet")]
        public static extern int DNAIsProxySet();
    }
}
