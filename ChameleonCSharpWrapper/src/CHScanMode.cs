namespace ChameleonCSharpWrapper
{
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
