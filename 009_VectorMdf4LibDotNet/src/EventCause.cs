namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Cause of an event
	/// </summary>
	public enum EventCause
	{
		/// <summary>
		/// Values match the EventFilterFlags cause bits from 0x10000 to 0x100000, in the same
		/// order.
		/// </summary>
		eCauseCauseUnspec = -1
		, eCauseOther = 0
		, eCauseError = 1
		, eCauseTool = 2
		, eCauseScript = 3
		, eCauseUser = 4
	}
}
