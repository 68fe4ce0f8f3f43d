namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Flags describing more closely a CDAttachment object.
	/// 
	/// An attachment may contain the binary data of a file either compressed or uncompressed.
	/// 
	/// Mixed flag combinations are not allowed.
	/// </summary>
	[Flags]
	public enum AttachmentFlags
	{
		/// <summary>
		/// embedded attachment in the measurement file (if no embedding flag set then the attachment is not embedded and the name string is an URL)
		/// </summary>
		eFlagEmbedded = 0x0001

		/// <summary>
		/// compressed storage (if no compression flag is set then the attachment is not compressed and the payload can be read directly)
		/// </summary>
		, eFlagCompressed = 0x0002

		/// <summary>
		/// MD5 checksum valid flag
		/// </summary>
		, eFlagMD5CheckSumValid = 0x0004
	}
}
