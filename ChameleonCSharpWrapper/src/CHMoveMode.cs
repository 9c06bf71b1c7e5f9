namespace ChameleonCSharpWrapper
{
	/// <summary>
	/// CMC7 transport mode
	/// </summary>
	public enum CHMoveMode : ulong
	{
		NOMOVE	= 0,
		EJECT	= 1,
		RETRACT = 2,
		WAIT	= 3,
		/// <summary>
		/// NUM is the member count, not a transport mode. Keep it last so it stays equal to the
		/// number of real modes.
		/// </summary>
		NUM		= 4
	}
}
