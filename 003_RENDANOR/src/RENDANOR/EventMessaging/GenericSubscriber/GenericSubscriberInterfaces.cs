using System;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// A file the streamers write to: NewFile opens it, WriteToFile adds one message, CloseFile
    /// ends it.
    /// </summary>
    public interface IFileTypeStrategy
    {
        void NewFile();

        void CloseFile();

        void WriteToFile(EventAggregatorMessage Message);
    }

    /// <summary>
    /// Turns a message into the bytes of its text line(s) for an ASCII file.
    /// </summary>
    public interface IAsciiConverter
    {
        byte[] Convert(EventAggregatorMessage message, ISubscription subscription);
    }

    /// <summary>
    /// Turns a message into one that TdmsFileTypeStrategy can write (ISupportTdms).
    /// </summary>
    public interface ITdmsConverter
    {
        EventAggregatorMessage Convert(EventAggregatorMessage message);
    }

    /// <summary>
    /// A message that knows how to write itself into a TDMS file.
    /// </summary>
    public interface ISupportTdms
    {
        void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription);

        void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription);
    }

    /// <summary>
    /// A message that gives its own ASCII line.
    /// </summary>
    public interface ISupportAscii
    {
        byte[] ConvertMessageToByteArray();
    }

    /// <summary>
    /// A CAN or LIN bus message.
    /// </summary>
    public interface GenericMessage
    {
        string Interface { get; }
        uint Id { get; }
        DateTime TimeStamp { get; }
        bool IsRxMessage { get; }
        byte[] Payload { get; }

        string GetTimestampString(GenericMessageCommons.TimeConversionFormat timeconversionFormat);

        byte[] ConvertMessageToByteArray();

        byte[] ConvertMessageToByteArray(GenericMessageCommons.TimeConversionFormat timeconversionFormat);

        byte[] ConvertMessageToByteArray(string TimestampOverride, string InterfaceOverride);
    }

    /// <summary>
    /// A file operation queued by SlowFileIoProxy.
    /// </summary>
    interface ICommand
    {
        string Name { get; }

        void Execute();
    }

    /// <summary>
    /// Fields a CAN message is built from.
    /// </summary>
    public struct GenericCanMessageStruct
    {
        public string Interface;
        public uint CanId;
        public DateTime TimeStamp;
        public bool IsRxMessage;
        public uint DLC;
        public byte[] Data;
    }

    /// <summary>
    /// Fields a LIN message is built from; Data[0] is the identifier.
    /// </summary>
    public struct GenericLinMessageStruct
    {
        public string Interface;
        public DateTime TimeStamp;
        public bool IsRxMessage;
        public byte[] Data;
    }

    /// <summary>
    /// States of the external application subscriber's connection.
    /// </summary>
    internal enum ProcessState
    {
        NotConnected,
        Configuration,
        Transmission
    }

    /// <summary>
    /// Moves between the ProcessState values.
    /// </summary>
    internal enum Command
    {
        StartConfiguration,
        StartTransmission,
        ConnectionLost
    }
}
