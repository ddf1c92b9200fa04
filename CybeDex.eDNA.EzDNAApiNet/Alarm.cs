using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// eDNA operations to manage alarms.  These are functions exported from the EzDNAAPI.
    /// </summary>
    public static class Alarm
    {
        /// <summary>
        /// This function acknowledges the alarm state of a point.
        /// </summary>
        /// <param name="Point">The Point identifier of a point.</param>
        /// <returns>Returns 0 on success otherwise one of DNACLIENT_xxx status bits.</returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaAlarmAck(string Point);

        /// <summary>
        /// This function resets the alarm state of a point.
        /// </summary>
        /// <param name="Point">The Point identifier of a point.</param>
        /// <returns>Returns 0 on success otherwise one of DNACLIENT_xxx status bits.</returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaAlarmReset(string Point);

        /// <summary>
        /// This function clears the alarm state of a point.
        /// </summary>
        /// <param name="Point">The Point identifier of a point.</param>
        /// <returns>Returns 0 on success otherwise one of DNACLIENT_xxx status bits.</returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaAlarmClear(string Point);
    }
}
