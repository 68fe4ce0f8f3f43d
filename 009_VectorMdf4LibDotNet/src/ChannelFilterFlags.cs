namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// filter ChannelType
	/// </summary>
	[Flags]
	public enum ChannelFilterFlags
	{
		/// <summary>
		/// Include all channel types: FixedLength, VariableLength, Master, Sync, MaximumLength
		/// </summary>
		eChannelFilterFlagsUnspecified = 0

		/// <summary>
		/// Include channel elements that act purely a master channel in a filtered list.
		/// </summary>
		, eIncludeMasterChannels = 1

		/// <summary>
		/// Include child channels that only mirror a structure of a struct channel in a filtered list.
		/// </summary>
		, eIncludeChildStructMembers = 2

		/// <summary>
		/// Include child channels that only mirror a structure of an array channel in a filtered list.
		/// </summary>
		, eIncludeChildArrayElements = 4

		/// <summary>
		/// Include child channels recursively that only mirror a structure of an array channel or struct channel in a filtered list.
		/// </summary>
		, eIncludeChildsRecursively = 8

		/// <summary>
		/// Excludes BusEvent channels from the result list.
		/// </summary>
		, eExcludeBusEventChannels = 16

		/// <summary>
		/// Excludes channels that are not bus event channels from the result list.
		/// </summary>
		, eExcludeNonBusEventChannels = 32

		/// <summary>
		/// Filters data channels that have a variable length sample data type stored in an separate VLSD channel.
		/// </summary>
		, eOnlyVlsdChannels = 64

		/// <summary>
		/// The list of channels is sorted by name. Use a binary search to find the channel with the name. This only works if the channels in the channel group are sorted by name.
		/// Otherwise, the function fails to find existing channels.
		/// </summary>
		, eUseBinarySearchForChannelName = 256

		/// <summary>
		/// Include channels from a logical group structure in a filtered list.
		/// </summary>
		, eIncludeLogicalGroupChannels = 512

		/// <summary>
		/// Include all channels used as data channels. This corresponds to (eIncludeChildStructMembers | eIncludeChildArrayElements | eIncludeChildsRecursively)
		/// but not eIncludeMasterChannels.
		/// </summary>
		, eAllDataChannels = eIncludeChildStructMembers | eIncludeChildArrayElements | eIncludeChildsRecursively

		/// <summary>
		/// Include all channels used as data or master channel. This corresponds to (eAllDataChannels | eIncludeMasterChannels).
		/// </summary>
		, eAllChannels = eAllDataChannels | eIncludeMasterChannels
	}
}
