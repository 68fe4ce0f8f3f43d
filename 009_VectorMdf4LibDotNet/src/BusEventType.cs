namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Describes the type of a single measured bus event.
	/// </summary>
	public enum BusEventType
	{
		/// <summary>
		/// information not attainable
		/// </summary>
		eBusEventUnspec = -1

		/// <summary>
		/// a bus event without signal data
		/// </summary>
		, eBusEventNone = 0

		/// <summary>
		/// including one raw data record (8 bytes payload).
		/// </summary>
		, eBusEventPlain = 1

		/// <summary>
		/// including raw data according to attached signal structure.
		/// </summary>
		, eBusEventAndSignals = 2
	}
}
