namespace MesSyStreaming.TestStandInterface
{
    using System;

    /// <summary>
    /// This structure stores all the details of an incoming message if its is of type xyWaveform
    /// </summary>
    public struct xyWaveform
    {
        // Message
        /// <summary>
        /// The array of message values.  Most messages will have one value per message.
        /// </summary>
        public double[] Wave;
        /// <summary>
        /// The array of timestamps corresponding to the elements in the array <see cref="Wave"/>
        /// </summary>
        public double[] TimeStamps;
        /// <summary>
        /// ID of the message
        /// </summary>
        public UInt64 FrameID;
        /// <summary>
        /// Only valid for LIN messages.  Name of the signal "Value" for a LIN message.  This is the default signal name used in eM, but the user may have changed the name of the signal.
        /// </summary>
        public string SignalName;
    }

    /// <summary>
    /// A waveform record containing everything about a sampled signal that should be static over time within an a Waveform.  Within a record, the waveform value is updated
    /// based on the timestamp of the datapoint.  This is different frrom a triggered waveform, in which the waveform updates on a change of the analog value, not based on time.
    /// </summary>
    public struct equallySpacedWaveform
    {
        /// <summary>
        /// Array of analog values
        /// </summary>
        public double[] Wave;
        /// <summary>
        /// Actual time between samples.  For the second sample recorded, the timestamp of the waveform should be <i>deltaT</i> seconds later than the timestamp of the first sample, etc.
        /// </summary>
        public double deltaT;
        /// <summary>
        /// Timestamp of the first sample recorded in the waveform.
        /// </summary>
        public DateTime Timestamp;
        /// <summary>
        /// name of the channel.
        /// </summary>
        public string ChannelName;
    }

    /// <summary>
    /// Selection of waveform returned.
    /// </summary>
    public enum GetWaveformOptions
    {
        /// <summary>
        /// Get all Waves that have arrived in the last server cycle.The minimum cycle time is 10ms, but under heavy loading, the actual time may be longer.
        /// </summary>
        GetWavesSinceLastCall,
        /// <summary>
        /// Get all Waves that have arrived in the last server cycle, but allow the client to reread the data. Not available on real time controllers.The minimum cycle time is 10ms, but under heavy loading, the actual time may be longer.
        /// </summary>
        GetWavesAgain,
        /// <summary>
        /// Get all waveforms that are active from the streaming server beginning (note: this could mean that you will miss background data if the server has been running for a long time and your client has been disabled)
        /// </summary>
        GetAllWavesStillInMemory,
        /// <summary>
        /// Get all Waves that are in a given Timespan.  If you invoke this option and the entire Timestamp is found at once, then use it in subsequent calls always even if you get no data back, because new data could arrive in the future for your timestamp.  If you invoke this option, and an exception is thrown, "The specified timespan was not found.  It may have been overwritten.  You should get the beginning of the memory and use it as the start of your next search. " then try calling with GetAllWavesStillInMemory to get all waveforms still in memory, and then guess when the timespan you requested might be, bracket the requested timespan with a guess an be sure to get no more than 10k waveforms in the next call.
        /// </summary>
        GetWavesByTimespan
    }

    /// <summary>
    /// Three types of channels types supported, either pure CAN/LIN messages, analog channels, or mixed.
    /// </summary>
    public enum StreamType { CanLin, Analog, Mixed };

    /// <summary>
    /// For a given message, the type of filter to apply.  Only those frame/signal pairs that pass the filter condition will show up in the AsciiString.
    /// </summary>
    public enum SmartFilterMode
    {
        /// <summary>
        /// No filtering will be applied, working as if this Smart Filtering did not exist for the given message.
        /// </summary>
        Inactive,
        /// <summary>
        /// Whitelist mode, only values on the whitelist will show up in the AsciiString
        /// </summary>
        WhiteList,
        /// <summary>
        /// Blacklist mode, values on the blacklist will be ignored
        /// </summary>
        BlackList,
        /// <summary>
        /// Min-max mode, only values in the defined range will generate an Ascii message
        /// </summary>
        InRange
    }

    /// <summary>
    /// File types to export
    /// </summary>
    internal enum AsciiFileFormat
    {
        /// <summary>
        /// The numeric values are set explicitly, so renumbering changes any stored or exchanged
        /// format code. RawSpiDebugStream sits apart at 0x21 (33), outside the 0 to 3 timestamp
        /// range.
        /// </summary>
        Timestamp_FractionalSeconds = 0, Timestamp_TickCounter = 1, Timestamp_DateTime = 2, Timestamp_LongTime = 3, RawSpiDebugStream = 0x21
    };

    /// <summary>
    /// Text conversion contract for messages. Each method returns the text as a byte array rather
    /// than a string, so implementations choose the encoding.
    /// </summary>
    internal interface IMessyAsciiConvertable
    {
        /// <summary>
        /// Default form. It uses only the subscription and the chosen timestamp format, without the
        /// signal names from an XnetFile.
        /// </summary>
        byte [] ConvertToDefaultAscii(RENDANOR.EventMessaging.ISubscription subscription, RENDANOR.EventMessaging.GenericSubscriber.GenericMessageCommons.TimeConversionFormat timestampFormat);

        /// <summary>
        /// Converts a message into an ASCII string using the Dbc-names of the signals.
        /// </summary>
        byte[] ConvertToDbcAscii(RENDANOR.EventMessaging.GenericSubscriber.XnetFile xnetFile, RENDANOR.EventMessaging.ISubscription subscription, RENDANOR.EventMessaging.GenericSubscriber.GenericMessageCommons.TimeConversionFormat timestampFormat);
        /// <summary>
        /// Takes no subscription or time format, so its output cannot depend on the timestamp
        /// setting.
        /// </summary>
        byte[] ConvertToDebugAscii();
    }
}
