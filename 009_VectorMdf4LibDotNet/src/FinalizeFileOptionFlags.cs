namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options used when finalizing a file
	/// </summary>
	[Flags]
	public enum FinalizeFileOptionFlags
	{
		/// <summary>
		/// Bits may be combined; zero means none of these options.
		/// </summary>
		eFinalizeFileOptionUnspecified = 0
		, eOverwriteDestFile = 0x0001
		, eAlwaysSortFile = 0x0002
		, eTestFinalizationMode = 0x0004
	}
}
