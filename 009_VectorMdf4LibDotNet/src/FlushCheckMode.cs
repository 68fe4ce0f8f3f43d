namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Mode for checking flushes
	/// </summary>
	public enum FlushCheckMode
	{
		/// <summary>
		/// eFlushCheckAll equals 3, the two single checks combined as bits.
		/// </summary>
		eFlushCheckDisabled = 0
		, eFlushCheckDuringFlush = 1
		, eFlushCheckDuringWrite = 2
		, eFlushCheckAll = 3
	}
}
