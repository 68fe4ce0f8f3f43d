namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// filter flags for channel subsets
	/// </summary>
	[Flags]
	public enum ChannelSubSetFilterFlags
	{
		/// <summary>
		/// Unspecified by this library. Possibly given from external sources. Will behave like eSubSetFilterFlagsUnspec, which means that the channel has to have a valid
		/// extension or one of the accepts flags given below
		/// </summary>
		eSubSetFilterFlagsUnspecified = 0

		/// <summary>
		/// Accepts the channel even no extension is given
		/// </summary>
		, eAcceptIfNoExtension = 1

		/// <summary>
		/// Use channel name as mask (default)
		/// </summary>
		, eUseChannelNameAsMask = 2

		/// <summary>
		/// Use name prefix as mask (use only prefix, e.g. "logic" for signal named "logic_CAN01.counter")
		/// </summary>
		, eUseNamePrefixAsMask = 4

		/// <summary>
		/// compare signals case-insensitive
		/// </summary>
		, eCompareNoCase = 8

		/// <summary>
		/// The result set, received alfter cycling through, is sorted by name. Use a binary search to find the channel with the name. This only works if the channels in the channel group are sorted by channel name.
		/// Otherwise, the function fails to find existing channels.
		/// </summary>
		, eUseBinarySearchForResultSet = 256
	}

}
