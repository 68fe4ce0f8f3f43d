namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// The type of the parent MDF object a comment shall be linked to
	/// </summary>
	public enum CommentParentType
	{
		/// <summary>
		/// invalid parent type
		/// </summary>
		eCommentParentTypeUnspec = -1

		/// <summary>
		/// Comment parent file object
		/// </summary>
		, eCommentParentFile = 0

		/// <summary>
		/// Comment parent data group object
		/// </summary>
		, eCommentParentDataGroup

		/// <summary>
		/// Comment parent channel group object
		/// </summary>
		, eCommentParentChannelGroup

		/// <summary>
		/// Comment parent channel object
		/// </summary>
		, eCommentParentChannel

		/// <summary>
		/// Comment parent conversion object
		/// </summary>
		, eCommentParentConversion

		/// <summary>
		/// Comment parent source information object
		/// </summary>
		, eCommentParentSourceInfo

		/// <summary>
		/// Comment parent event object
		/// </summary>
		, eCommentParentEvent

		/// <summary>
		/// Comment parent attachment object
		/// </summary>
		, eCommentParentAttachment

		/// <summary>
		/// Comment parent creator information object
		/// </summary>
		, eCommentParentCreatorInfo
	}
}
