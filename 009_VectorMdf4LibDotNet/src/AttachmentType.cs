namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Attachment type
	/// </summary>
	public enum AttachmentType
	{
		/// <summary>
		/// ! No attachment type
		/// </summary>
		eAttachmentTypeUnspec = -1

		/// <summary>
		/// external attachment
		/// </summary>
		, eExternal = 0

		/// <summary>
		/// embedded attachment
		/// </summary>
		, eEmbedded = 1

		/// <summary>
		/// embedded and compressed attachment
		/// </summary>
		, eEmbeddedCompressed = 3
	}
}
