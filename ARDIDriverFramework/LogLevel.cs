namespace ARDIDriverFramework
{
	/// <summary>
	/// Log levels for ARDIDriver.Log and the DebugLevel bit mask; Error (0) is always written.
	/// </summary>
	public static class LogLevel
	{
		public const int Error = 0;
		public const int Information = 1;
	}
}
