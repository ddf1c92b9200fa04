using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// eDNA operations to manage playback.  These are functions exported from the EzDNAAPI.
    /// </summary>
    public static class Playback
    {
        /// <summary>
        /// Initializes the play back.
        /// </summary>
        /// <param name="StartTime">The start time.</param>
        /// <param name="interval">The interval.</param>
        /// <param name="time_frame">The time frame.</param>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int InitPlayBack(int StartTime, int interval, int time_frame);

        /// <summary>
        /// Currents the play back stat.
        /// </summary>
        /// <param name="pplayback_time">The pplayback time.</param>
        /// <param name="pStartTime">The p start time.</param>
        /// <param name="pinterval">The pinterval.</param>
        /// <param name="ptime_frame">The PTIME frame.</param>
        /// <param name="pstepsize">The pstepsize.</param>
        /// <param name="pcontinuous">The pcontinuous.</param>
        /// <param name="pplayback_mode">The pplayback mode.</param>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int CurPlayBackStat(ref int pplayback_time, ref int pStartTime, ref int pinterval, ref int ptime_frame, ref int pstepsize, ref int pcontinuous, ref int pplayback_mode);

        /// <summary>
        /// Sets the play mode.
        /// </summary>
        /// <param name="stepsize">The stepsize.</param>
        /// <param name="continuous">The continuous.</param>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int SetPlayMode(int stepsize, int continuous);

        /// <summary>
        /// Stops the play back.
        /// </summary>
        /// <returns></returns>
        [DllImport("ezdnaapi.dll")]
        public static extern int StopPlayBack();
    }
}
