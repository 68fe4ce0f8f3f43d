namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Flags for deleting an event
	/// </summary>
	[Flags]
	public enum DeleteEventFlags
	{
		/// <summary>
		/// Bits may be combined; the range flag is meant for range events.
		/// </summary>
		eFlagDeleteEventSecure = 0x0001
		, eFlagDeleteEventRange = 0x0002
	}
}
