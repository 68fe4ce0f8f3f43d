namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Defines the channel type.
	/// </summary>
	public enum ChannelType
	{
		/// <summary>
		/// information not attainable
		/// </summary>
		eChannelTypeUnspec = -1

		/// <summary>
		/// Fixed length data channel.
		/// </summary>
		, eFixedLength = 0

		/// <summary>
		/// Variable length channel.
		/// This type is set only by the library. It is not possible to add variable length channel elements via the API.
		/// But its usage as type value for channels received from the library.
		/// </summary>
		, eVariableLength = 1

		/// <summary>
		/// Master data channel.
		/// </summary>
		, eMaster = 2

		/// <summary>
		/// No data channel, but only a placeholder (virtual master). The data values are calculated according to specified rules (rule below).
		/// In case of an emty channel list of the SI block (or also enough channel elemnts of raster qauntization) the calculation is t0 + n * tRaser.
		/// </summary>
		, eVirtualMaster = 3

		/// <summary>
		/// Synchronization data channel.
		/// Channel with time stamps, distances or angles max value expected in the associated master channel of this group - this value shall not be used in MDF4.0
		/// </summary>
		, eSynchronization = 4

		/// <summary>
		/// Maximum length channel (time stamp value).
		/// This type is set only by the library. It is not possible to add channel elements with this type via the API. This channel does not allow for calculated data aka conversions
		/// </summary>
		, eMaximumLength = 5

		/// <summary>
		/// This channel is virtual data with given sampling rate.
		/// if bit 31 is set value of channel is t0 + n * s where n is the current sample number and s the defined sampling rate for this virtual channel.
		/// </summary>
		, eVirtualData = 6
	}
}
