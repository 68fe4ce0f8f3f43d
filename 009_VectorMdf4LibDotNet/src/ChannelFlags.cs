namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// The flags of a channel element
	/// Flags describing more closely a CDChannel object.
	/// 
	/// Flags are not exclusive shall not be typecast into an enum. The defined combinations are listed below
	/// </summary>
	[Flags]
	public enum ChannelFlags
	{
		/// <summary>
		/// no special channel type
		/// </summary>
		eFlagUnspecified = 0

		/// <summary>
		/// all values in this channel are invalid
		/// </summary>
		, eFlagAllValuesInvalid = 0x0001

		/// <summary>
		/// An invalidation bit is used for the values of the channel
		/// </summary>
		, eFlagInvalBitUsed = 0x0002

		/// <summary>
		/// Valid precision values are contained in the channel
		/// </summary>
		, eFlagPrecisionValid = 0x0004

		/// <summary>
		/// Valid minimum and maximum values are contained in the channel
		/// </summary>
		, eFlagValueRangeValid = 0x0008

		/// <summary>
		/// Valid lower and upper limits are contained in the channel
		/// </summary>
		, eFlagLimitRangeValid = 0x0010

		/// <summary>
		/// Valid lower and upper limits for a safety concept are contained in the channel
		/// </summary>
		, eFlagLimitExtRangeValid = 0x0020

		/// <summary>
		/// Values of channel are discrete
		/// In the case of a conversion from value 2 value with interpolation: The eFlagDiscrete flag is mapped into the attribute byte <bit_mask> of 3.xx file format
		/// A channel element is a signal of a calibration component.
		/// </summary>
		, eFlagDiscrete = 0x0040

		/// <summary>
		/// Calibration Channel (flag is not used in 4.xx file format, it is stored implicitly in the attribute TYPE of the unfiltered CHANNEL_CONVERSION block)
		/// </summary>
		, eFlagCalibration = 0x0080

		/// <summary>
		/// Values of channels are calculated
		/// </summary>
		, eFlagCalculated = 0x0100

		/// <summary>
		/// Values of the channels are virtual
		/// </summary>
		, eFlagVirtual = 0x0200

		/// <summary>
		/// This flag means that the channel is written per bus event in case that it is a CAN bus and the bus event has signal data. Bus raw signals are contained in CBusEvent objects.
		/// This channel flag decides how to interpret bus signals.
		/// </summary>
		, eFlagBusEvent = 0x0400

		/// <summary>
		/// Values of channels are monotonously increasing
		/// </summary>
		, eFlagMonotonous = 0x0800

		/// <summary>
		/// Default X axis
		/// 
		/// The DEFAULT_X flag is not in 3.xx file format. It is stored implicitly as attribute CHANNEL_AXIS in the beginning of the corresponding channel group.
		/// 
		/// Comparing with the dBase flags:
		/// DEFAULT_X Flag analog to the channel axis setting and the channel name prefix "default_x" in 3.xx file formats.
		/// INFO Flag analog to the channel names with name prefix "info" in 3.xx file formats .
		/// I Flag dBase analog to the signal name prefix "" (= empty string)
		/// X1 Flag analog to the signal name prefix "x" in 3.xx file formats.
		/// X2 Flag analog to the signal name prefix "xx" in 3.xx file formats.
		/// O1 Flag analog to the signal name prefix "o" in 3.xx file formats.
		/// O2 Flag analog to the signal name prefix "oo" in 3.xx file formats.
		/// L Flag analog to the signal name prefix "logic" in 3.xx file formats.
		/// logic Flag analog to the signal name prefix "l" (?!) in 3.xx file formats.
		/// R Flag analog to the signal name prefix "refsig" in 3.xx file formats.
		/// A Flag analog to the signal name prefix "additional_information" in 3.xx file formats.
		/// N Flag analog to the signal name prefix "user_notes" in 3.xx file formats.
		/// </summary>
		, eFlagDefaultX = 0x1000

		/// <summary>
		/// Special signal (Event-Signal) for masterchannel
		/// 
		/// Comparing with the dBase flags:
		/// S flag analog to signal name prefix "status_string" in 3.xx file formats.
		/// </summary>
		, eFlagEventSignal = 0x2000

		/// <summary>
		/// Variable length data stream in the VLSD data group
		/// </summary>
		, eFlagVlsdDataStream = 0x4000

		/// <summary>
		/// If flag value is zero, a sample of the channel always must have a valid parent range (regarding sample or master channel values). This is the default.
		/// If the flag value is set, only the master channel (and all its data records) needs to have a valid parent range. Actual channels not necessarily.
		/// (Flag only relevant for data channels, not for master channels).
		/// </summary>
		, eChannelExtendParentRange = 0x40000000
	}
}
