namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Comment node type
	/// </summary>
	public enum CommentNodeType
	{
		/// <summary>
		/// Unspecified value
		/// </summary>
		eCommentNodeTypeUnspec = -1

		/// <summary>
		/// Root node type
		/// </summary>
		, eRootNode = 0

		/// <summary>
		/// Tree node type
		/// </summary>
		, eTreeNode = 1

		/// <summary>
		/// List node type
		/// </summary>
		, eListNode = 2

		/// <summary>
		/// Item node type
		/// </summary>
		, eItemNode = 3
	}
}
