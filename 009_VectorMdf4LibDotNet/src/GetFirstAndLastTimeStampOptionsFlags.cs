namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options for getting the first and last time stamp
	/// </summary>
	[Flags]
	public enum GetFirstAndLastTimeStampOptionsFlags
	{
		/// <summary>
		/// Bits may be combined; the Ignore options drop sources from the first/last calculation,
		/// and ePreferChannelMinMaxInfo changes which source is tried first.
		/// </summary>
		eGetFirstAndLastTimeStampOptionsFlagsUnspecified = 0
		, eIgnoreUnsortedGroups = 0x0001
		, eIgnoreVirtualTimeChannel = 0x0002
		, eUseIndexIfNoTimeChannel = 0x0004
		, eIgnoreChannelMinMaxInfo = 0x0008
		, eIgnoreConversionMinMaxInfo = 0x0010
		, ePreferChannelMinMaxInfo = 0x0020
		, eIgnoreCanapeMetaDataSignals = 0x0040
		, eIgnoreCanapeSingleEventSignals = 0x0080
	}
}
