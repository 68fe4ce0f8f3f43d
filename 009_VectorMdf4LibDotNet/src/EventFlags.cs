namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Flags describing more closely an event
	/// </summary>
	[Flags]
	public enum EventFlags
	{
		/// <summary>
		/// Bits may be combined.
		/// </summary>
		ePostProcessing = 0x0001
		, eGroupNamePresent = 0x0002
	}
}
