namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// flags for merge comments
	/// </summary>
	[Flags]
	public enum CommentMergeFlags
	{
		/// <summary>
		/// Unspecified
		/// </summary>
		eCommentMergeFlagsUnspecified = 0

		/// <summary>
		/// Merge comments fields
		/// </summary>
		, eMergeCommentFields = 1

		/// <summary>
		/// Remove comments fields
		/// </summary>
		, eRemoveCommentFields = 2

		/// <summary>
		/// Append comment text
		/// </summary>
		, eAppendCommentText = 4

		/// <summary>
		/// Append comment text with line break
		/// </summary>
		, eAppendTextWithLineBreak = 8

		/// <summary>
		/// preserve additional information
		/// </summary>
		, ePreserveAdditionalInformation = 16

		/// <summary>
		/// update creator information
		/// </summary>
		, eUpdateCreatorInformation = 32

		/// <summary>
		/// keep existing information
		/// </summary>
		, eKeepExistingInformation = eMergeCommentFields | ePreserveAdditionalInformation

		/// <summary>
		/// keep existing information and append text
		/// </summary>
		, eKeepExistingInformationAppendText = eKeepExistingInformation | eAppendCommentText | eAppendTextWithLineBreak
	}

}
