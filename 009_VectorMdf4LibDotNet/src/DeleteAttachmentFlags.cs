namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Flags for deleting an attachment
	/// </summary>
	[Flags]
	public enum DeleteAttachmentFlags
	{
		/// <summary>
		/// Bits may be combined; secure deletion and reference removal are independent.
		/// </summary>
		eFlagDeleteSecure = 0x0001
		, eFlagRemoveAtReferences = 0x0002
	}
}
