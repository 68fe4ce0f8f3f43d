namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options for a data writer
	/// </summary>
	[Flags]
	public enum DataWriterOptionFlags
	{
		/// <summary>
		/// Bits may be combined; zero keeps the default behaviour.
		/// </summary>
		eDataWriterOptionUnspecified = 0
		, eWriteTimeValues = 0x0001
		, eRetainRecordAfterFlush = 0x0002
	}
}
