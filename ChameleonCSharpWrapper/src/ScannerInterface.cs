namespace ChameleonCSharpWrapper
{
    /// <summary>
    /// The state of a paper sheet in the scanner
    /// </summary>
	public enum CHPaperStatus : ulong
	{
        /// <summary>
        /// No paper sheet
        /// </summary>
		NOTPRESENT,
        /// <summary>
        /// A paper sheet is in the scanner
        /// </summary>
		PRESENT
	}

	/// <summary>
	/// Scanning mode
	/// </summary>
	public enum CHScanMode : ulong
	{
		/// <summary>
		/// The members are numbered implicitly, so NOSCAN is 0 and SCAN is 1. Reordering them
		/// changes the values sent to the native side.
		/// </summary>
		NOSCAN,
		SCAN,
	}
}
