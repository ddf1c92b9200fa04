namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Flags to set and check {@link PointStatus EDNAApiPoint point statuses}.
    /// <p>Beware that utility will check values based on analog or digital.</p>
    /// </summary>
    public enum DNAStatusFlags : ushort
    {
        /// <summary>
        /// Unused, no status.
        /// </summary>
        RTSTAT_UNUSED = 0,

        /// <summary>
        /// The point value is initialized.
        /// </summary>
        RTSTAT_INITED = 1,

        /// <summary>
        /// The point value has been updated since the last time this point value was read.
        /// </summary>
        RTSTAT_UPDATED = 2,

        /// <summary>
        /// The point data pipe to the source is broken.
        /// </summary>
        RTSTAT_UNRELIABLE = 4,

        /// <summary>
        /// The point value is out of range.
        /// </summary>
        RTSTAT_OOR = 8,

        /// <summary>
        /// The point value is at the low low limit.
        /// </summary>
        RTSTAT_LL_ALARM = 16,

        /// <summary>
        /// The point value is at the low limit.
        /// </summary>
        RTSTAT_L_ALARM = 32,

        /// <summary>
        /// The point value is at the high limit.
        /// </summary>
        RTSTAT_H_ALARM = 64,

        /// <summary>
        /// The point value is at the high high limit.
        /// </summary>
        RTSTAT_HH_ALARM = 128,

        /// <summary>
        /// Single state alarm status on digital points.
        /// </summary>
        RTSTAT_SET = 64,

        /// <summary>
        /// Chatter alarm status on digital points.
        /// </summary>
        RTSTAT_CHATTERING = 16,

        /// <summary>
        /// Warning alarm status on digital points.
        /// </summary>
        RTSTAT_WARNING = 128,

        /// <summary>
        /// The point has had an alarm condition which has been Reset without being Acknowledged, Alarm status is a combination
        ///  of this,  RTSTAT_UNACKAL or RTSTAT_H_ALARM.
        /// </summary>
        RTSTAT_UNACKRST = 512,

        /// <summary>
        /// The point has had an alarm condition which has not been Acknowledged, Alarm status is a combination of this,
        ///  RTSTAT_UNACKRST or RTSTAT_H_ALARM.
        /// </summary>
        RTSTAT_UNACKAL = 1024,

        /// <summary>
        /// The point has had an alarm condition which has repeated after the point was reset alarm state.
        /// </summary>
        RTSTAT_REPEAT = 2048,

        /// <summary>
        /// Mask for the type of point - analog in, digital in, analog out, or digital out.
        /// </summary>
        RTSTAT_TYPE_MASK = 0xF000,

        /// <summary>
        /// The point is an analog in point.
        /// </summary>
        RTSTAT_ANALOG_IN = 0,

        /// <summary>
        /// The point is a digital in point.
        /// </summary>
        RTSTAT_DIGITAL_IN = 0x1000,

        /// <summary>
        /// The point is an analog out point.
        /// </summary>
        RTSTAT_ANALOG_OUT = 0x2000,

        /// <summary>
        /// The point is a digital out point.
        /// </summary>
        RTSTAT_DIGITAL_OUT = 0x3000,

        /// <summary>
        /// Alarm acknowldegment status, used on point write status to disable alarm acknowledgement,
        /// so system will not increment or update
        /// the point's alarm count when the point value is written.
        /// </summary>
        RTSTAT_MANUAL = 0x100,

        /// <summary>
        /// Mask for alarm statuses on analog points.
        /// </summary>
        ANALOG_ALARM_MASK = RTSTAT_UNRELIABLE | RTSTAT_OOR | RTSTAT_LL_ALARM | RTSTAT_L_ALARM | RTSTAT_H_ALARM | RTSTAT_HH_ALARM,

        /// <summary>
        /// Mask for alarm statuses on digital points.
        /// </summary>
        DIGITAL_ALARM_MASK = RTSTAT_UNRELIABLE | RTSTAT_SET | RTSTAT_CHATTERING | RTSTAT_WARNING

    }

}
