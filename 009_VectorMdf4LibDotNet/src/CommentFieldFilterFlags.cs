namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// flags for filtering comment fields
	/// </summary>
	[Flags]
	public enum CommentFieldFilterFlags
	{
		/// <summary>
		/// returns all fields in the list
		/// </summary>
		eIncludeAllFieldTypes = 0

		/// <summary>
		/// returns only single value fields in the list
		/// </summary>
		, eIncludeSingleValueFields = 1

		/// <summary>
		/// returns only multi value fields in the list
		/// </summary>
		, eIncludeMultiValueFields = 2
	}
}
