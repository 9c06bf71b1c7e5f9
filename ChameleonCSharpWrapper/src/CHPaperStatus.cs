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
}
