namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Comment field type
	/// </summary>
	public enum CommentFieldType
	{
		/// <summary>
		/// Unspecified value
		/// </summary>
		eCommentFieldTypeUnspec = -1

		/// <summary>
		/// A single value field
		/// </summary>
		, eSingleValueField

		/// <summary>
		/// Multi value field
		/// </summary>
		, eMultiValueField
	}
}
