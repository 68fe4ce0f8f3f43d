namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options for a group data writer
	/// </summary>
	[Flags]
	public enum GroupDataWriterOptionFlags
	{
		/// <summary>
		/// The low two bits match DataWriterOptionFlags; eGroupDataWriterAddLogicalGroup sits high
		/// so the two never overlap.
		/// </summary>
		eGroupDataWriterOptionUnspecified = 0
		, eGroupDataWriterWriteTimeValues = 0x0001
		, eGroupDataWriterRetainRecordAfterFlush = 0x0002
		, eGroupDataWriterAddLogicalGroup = 0x2000000
	}
}
