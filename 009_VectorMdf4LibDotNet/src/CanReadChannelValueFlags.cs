namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Flags to enable/disable reading of channel data
	/// </summary>
	[Flags]
	public enum CanReadChannelValueFlags
	{
		/// <summary>
		/// Zero means no multi-read check; eCheckMultiReadUseCase reuses the cached result for
		/// repeated calls on the same data pointer.
		/// </summary>
		eCanReadChannelValueFlagsDefault = 0x0000

		/// <summary>
		/// if given the server will check if the client tries to call CanReadChannelValue() multiple times to get channel sample values for the same
		/// DataPointer object. In this case the cached condition as returned by  IDataPointer::CanReadChannelValues() is used instead.
		/// </summary>
		, eCheckMultiReadUseCase = 0x0001
	}
}
