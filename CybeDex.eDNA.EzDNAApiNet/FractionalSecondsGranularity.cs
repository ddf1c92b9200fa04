namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// For methods  {@link ArchiveManager.ReadRaw ReadRaw},  {@link ArchiveManager.ReadHighSpeedRaw ReadHighSpeedRaw},
    /// desired granularity of the archive value's <see cref="HighSpeedSeconds" /> is influenced by this setting.  For example,
    /// even though an archive value has an <see cref="HighSpeedSeconds" /> that has number of nano seconds,  the value's time stamp
    /// can be reported with milliseconds,  microseconds,  nanoseconds.  This setting will set the EzDNAApiNet.dll to cause
    /// the archive value's <see cref="HighSpeedSeconds" /> to be dialed back or to be discarded to the number of seconds specified
    /// on this enum constant specified.  <see cref="Seconds" /> will report the time stamps with no milliseconds,  microseconds
    /// or nanoseconds.
    /// </summary>
    public enum FractionalSecondsGranularity
    {
        /// <summary>
        /// The int value is what UHSUTCToStringTime passes as granularity, so these numbers must
        /// stay 0 to 3 in this order.
        /// </summary>
        Seconds = 0,
        Milliseconds = 1,
        Microseconds = 2,
        Nanoseconds = 3
    }
}
