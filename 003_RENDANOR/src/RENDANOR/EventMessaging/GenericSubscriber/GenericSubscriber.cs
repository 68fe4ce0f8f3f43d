/*
 * Writes subscribed measurement messages to ASCII or TDMS files and decides which publications
 * each subscription accepts. CAN and LIN messages format themselves as tab-separated text lines.
 * An ASCII writer adds those lines to a buffered file and starts a new file once a size limit is
 * reached. Analog messages split interleaved samples into per-channel waveforms for a TDMS writer.
 * SlowFileIoProxy turns open, write and close calls into commands on a queue, and one background
 * task runs them in posting order against the wrapped strategy. A session must start with NewFile,
 * because writes are dropped while no queue exists, and CloseFile waits for the queue to drain
 * before it logs the message count.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;


using NLog;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// Allows only four (state, command) pairs: NotConnected to Configuration, Configuration to
    /// Transmission, and ConnectionLost from either of those back to NotConnected. Any other pair
    /// throws. The machine starts in NotConnected.
    /// </summary>
    internal class ExtAppSubscriberStateMachine
    {
        /// <summary>
        /// Keyed by StateTransition values. Its Equals and GetHashCode compare the state and
        /// command, so a newly built key finds the matching entry.
        /// </summary>
        Dictionary<StateTransition, ProcessState> transitions;
        public ProcessState CurrentState { get; private set; }

        public ExtAppSubscriberStateMachine()
        {
            CurrentState = ProcessState.NotConnected;
            
            transitions = new Dictionary<StateTransition, ProcessState>
            {
                { new StateTransition(ProcessState.NotConnected, Command.StartConfiguration), ProcessState.Configuration },
                { new StateTransition(ProcessState.Configuration, Command.ConnectionLost), ProcessState.NotConnected },
                { new StateTransition(ProcessState.Configuration, Command.StartTransmission), ProcessState.Transmission },
                { new StateTransition(ProcessState.Transmission, Command.ConnectionLost), ProcessState.NotConnected }
            };
        }

        /// <summary>
        /// Looks up the next state without changing CurrentState. For example, StartTransmission
        /// while NotConnected has no entry and throws "Invalid transition: NotConnected -&gt;
        /// StartTransmission".
        /// </summary>
        public ProcessState GetNext(Command command)
        {
            var transition = new StateTransition(CurrentState, command);
            ProcessState nextState; 
            if (!transitions.TryGetValue(transition, out nextState))
                throw new Exception("Invalid transition: " + CurrentState + " -> " + command);
            return nextState;
        }

        /// <summary>
        /// CurrentState is assigned only after GetNext succeeds, so a rejected command leaves the
        /// state unchanged.
        /// </summary>
        public ProcessState MoveNext(Command command)
        {
            CurrentState = GetNext(command);
            return CurrentState;
        }

        /// <summary>
        /// Dictionary key that pairs a state with a command. Equality is by value, not by
        /// reference.
        /// </summary>
        private class StateTransition
        {
            readonly ProcessState CurrentState;
            readonly Command Command;

            public StateTransition(ProcessState currentState, Command command)
            {
                CurrentState = currentState;
                this.Command = command;
            }

            public override int GetHashCode()
            { 
                // Equal pairs always give equal hashes, which is all the dictionary needs. Equals
                // makes the final decision.
                return 17 + 31 * CurrentState.GetHashCode() + 31 * Command.GetHashCode(); 
            }

            public override bool Equals(object obj)
            {
                StateTransition other = obj as StateTransition;
                // Null or any object of another type compares unequal, because the as-cast gives
                // null.
                return other != null && this.CurrentState == other.CurrentState && this.Command == other.Command;
            }
        }
    }
    
    /// <summary>
    /// Converts each message to bytes through the converter and passes them to the base class's
    /// locked, size-limited file writer.
    /// </summary>
    public class AsciiFileTypeStrategy : AsciiFileWriter
    {
        private IAsciiConverter converter;
        private ISubscription subscription;

        public AsciiFileTypeStrategy(IAsciiConverter converter, ISubscription subscription, string FilenameWithTags, int maxFileSize)
            : base(FilenameWithTags, maxFileSize)
        {
            this.subscription = subscription;
            // With no converter, the default one is used. It accepts only GenericMessage instances
            // and throws for anything else.
            if (converter == null)
            {
                this.converter = new DefaultAsciiConverter();
            }
            else
            {
                this.converter = converter;
            }
        }
      
        #region IFileTypeStrategy Members

        public override void WriteToFile(EventAggregatorMessage Message)
        {
            // The subscription is passed to the converter so a custom converter can use it. The
            // default converter ignores it.
            WriteByteArrayToFile(converter.Convert(Message, subscription));
        }

        #endregion
    }

    public class DefaultAsciiConverter : IAsciiConverter
    {
        #region IAsciiConverter Members

        /// <summary>
        /// Uses the message's own line formatting. Any message that is not a GenericMessage raises
        /// NotSupportedException.
        /// </summary>
        public byte[] Convert(EventAggregatorMessage message, ISubscription subscription)
        {
            var genericMessage = message as GenericMessage;

            if (genericMessage != null)
            {
                return genericMessage.ConvertMessageToByteArray();
            }
            else
            {
                throw new NotSupportedException();
            }
        }
       
        #endregion
    }

    /// <summary>
    /// Owns a FileStream wrapped in a 2048-byte BufferedStream. Every operation takes the same
    /// private lock. C# locks can be re-entered by the thread that holds them, so nested calls such
    /// as ReplaceFile, CloseFile and NewFile do not deadlock.
    /// </summary>
    public abstract class AsciiFileWriter : IFileTypeStrategy
    {
        public FileStream fileStream;
        public BufferedStream streamBuffer;
        public System.Threading.Tasks.Task WriteTask;
        public int maxFileSize;
        public int FileFormat;

        private string FilenameWithTags;

        public abstract void WriteToFile(EventAggregatorMessage Message);
        

        /// <summary>
        /// Size of the BufferedStream that sits between each write and the file stream.
        /// </summary>
        int streamBufferSize = 2048;
        private readonly object locker = new object();

        public AsciiFileWriter(string FilenameWithTags, int maxFileSize)
        {
            this.FilenameWithTags = FilenameWithTags;
            this.maxFileSize = maxFileSize;
        }

        #region IFileTypeStrategy Members

        /// <summary>
        /// Opens a new file from the tag template. Tags are resolved at this moment, so each new
        /// file gets the current time in its name.
        /// </summary>
        public void NewFile()
        {
            lock (locker)
            {
                CreateNewFile();                
            }
        }

        /// <summary>
        /// Order matters here. The pending write is ended and the buffer is flushed first, so
        /// buffered bytes reach the file before the file stream is flushed and closed.
        /// </summary>
        public void CloseFile()
        {
            lock (locker)
            {
                EndWriteTaskAndFlushStreamBuffer();
                CloseFileIfOpen();
                CloseStreamBufferIfExists();
            }
        }

        /// <summary>
        /// Used for size rollover while WriteByteArrayToFile already holds the lock. Re-entering
        /// the lock is what lets this nested call proceed.
        /// </summary>
        public void ReplaceFile()
        {
            lock (locker)
            {
                CloseFile();
                NewFile();
            }
        }
        
        #endregion


        /// <summary>
        /// Silently does nothing for an empty array, before NewFile has been called, or when the
        /// stream cannot be written.
        /// </summary>
        public void WriteByteArrayToFile(byte[] dataToWrite)
        {
            lock (locker)
            {
                if (dataToWrite.Count() > 0 && fileStream != null && fileStream.CanWrite)
                {
                    // The size is checked before writing. The write made when Length has reached
                    // maxFileSize still goes into the current file, and only then is the file
                    // replaced. For example, with a limit of 1000 and Length 1000, the message
                    // lands in the old file and the next message goes to a new one. A file can
                    // therefore grow past maxFileSize.
                    if (fileStream.Length < maxFileSize)
                    {
                        // Only the most recent asynchronous write is kept in WriteTask. That task
                        // is the one ended when the file closes.
                        WriteTask = streamBuffer.WriteAsync(dataToWrite, 0, dataToWrite.Count());
                    }
                    else
                    {

                        WriteTask = streamBuffer.WriteAsync(dataToWrite, 0, dataToWrite.Count());
                        // ReplaceFile ends the write just started, flushes and closes this file,
                        // then opens a new one from the template.
                        ReplaceFile();
                    }
                }
            }
        }

        /// <summary>
        /// Called after the file stream has already been closed, once the buffer's contents were
        /// flushed in EndWriteTaskAndFlushStreamBuffer.
        /// </summary>
        private void CloseStreamBufferIfExists()
        {
            lock (locker)
            {
                if (streamBuffer != null)
                {
                    streamBuffer.Close();
                    streamBuffer.Dispose();
                }
            }
        }

        /// <summary>
        /// Flushes the file stream before closing it, so data the buffer handed over is written to
        /// disk.
        /// </summary>
        private void CloseFileIfOpen()
        {
            lock (locker)
            {
                if (fileStream != null)
                {
                    fileStream.Flush();
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// If any write was recorded, this ends that last write through EndWrite, flushes the
        /// buffer into the file stream and disposes the task. If no write was recorded, nothing is
        /// flushed.
        /// </summary>
        private void EndWriteTaskAndFlushStreamBuffer()
        {
            lock (locker)
            {
                if (WriteTask != null)
                {
                    streamBuffer.EndWrite(WriteTask);
                    streamBuffer.Flush();
                    WriteTask.Dispose();
                }
            }
        }
     
        /// <summary>
        /// Replaces both stream references with new ones. The BufferedStream always wraps the
        /// FileStream created in the same call.
        /// </summary>
        private void CreateNewFile()
        {
            lock (locker)
            {
                fileStream = GetNewFilestream(FilenameWithTags);
                streamBuffer = new BufferedStream(fileStream, streamBufferSize);
            }
        }
        
        /// <summary>
        /// Replaces &lt;time&gt; with HHmmssfff and &lt;date&gt; with yyyyMMdd. For example,
        /// "log_&lt;time&gt;.asc" at 14:05:09.123 becomes "log_140509123.asc". DateTime.Now is read
        /// once for each tag.
        /// </summary>
        private FileStream GetNewFilestream(string PathWithTags)
        {
            lock (locker)
            {
                string path = PathWithTags;

                path = path.Replace("<time>", System.DateTime.Now.ToString("HHmmssfff"));
                path = path.Replace("<date>", System.DateTime.Now.ToString("yyyyMMdd"));

                // The check is done on the full file path, which is normally not a directory, so
                // the parent directory is created. CreateDirectory does nothing if the parent
                // already exists.
                if (!(Directory.Exists(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                // On a name clash, "(n)" is inserted before the extension, counting up from 1
                // until the name is free. For example, if run.txt and run(1).txt both exist, the
                // file becomes run(2).txt.
                if (File.Exists(path))
                {
                    string Directory = Path.GetDirectoryName(path);
                    string newFilename = "";
                    bool fileExists = true;
                    int counter = 1;
                    while (fileExists)
                    {
                        newFilename = Path.Combine(Directory, Path.GetFileNameWithoutExtension(path) + "(" + counter.ToString() + ")" + Path.GetExtension(path));
                        fileExists = File.Exists(newFilename);
                        counter++;
                    }
                    path = newFilename;

                    // File.OpenWrite opens or creates a file without truncating it. The name
                    // chosen by the loop did not exist, so this opens a fresh file.
                    return File.OpenWrite(newFilename);
                }
                else
                {
                    return File.OpenWrite(path);
                }
            }
        }        
    }


    /// <summary>
    /// A CAN frame that can write itself as an ASCII line. Its publication details are the
    /// interface name, which SubscriptionList compares against its entries.
    /// </summary>
    public class GenericCanMessage : EventAggregatorMessage, GenericMessage, ISupportAscii
    {
        public string Interface { get; }
        public uint Id { get; }
        public DateTime TimeStamp { get; }
        public bool IsRxMessage { get; }
        public uint DLC { get; }
        public byte[] Payload { get; }


        public GenericCanMessage(GenericCanMessageStruct message) : base()
        {
            this.Interface = message.Interface;
            // Keeps the low 29 bits, the width of an extended CAN identifier, and drops any flag
            // bits above them. For example, 0x80000123 becomes 0x123.
            Id = message.CanId & 0x1FFFFFFFu;
            TimeStamp = message.TimeStamp;
            IsRxMessage = message.IsRxMessage;
            DLC = message.DLC;
            // Stores the caller's array reference. The DLC later decides how much of it is
            // printed.
            Payload = message.Data;
            publicationDetails = new PublicationString(message.Interface.ToString());
        }

        public string GetTimestampString(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return GenericMessageCommons.GetTimestampString(TimeStamp, timeconversionFormat);
        }

        public byte[] ConvertMessageToByteArray()
        {
            // Uses fractional-seconds timestamps and the message's own interface name.
            return ConvertMessageToByteArray(this.GetTimestampString(GenericMessageCommons.TimeConversionFormat.FractionalSeconds), Interface);
        }

        public byte[] ConvertMessageToByteArray(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return ConvertMessageToByteArray(this.GetTimestampString(timeconversionFormat), Interface);
        }

        /// <summary>
        /// Builds one line: timestamp, interface and id, left-aligned to 16, 15 and 12 characters;
        /// then direction, data length and hex payload, separated by tabs. The line ends with a
        /// newline and is encoded as UTF-8. Id 0x123 prints as "0x123" padded to 12 characters.
        /// </summary>
        public byte[] ConvertMessageToByteArray(string TimestampOverride, string InterfaceOverride)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(string.Format("{0, -16}", TimestampOverride));
            builder.Append("\t");
            builder.Append(String.Format("{0,-15}", InterfaceOverride));
            builder.Append("\t");
            builder.Append(String.Format("{0,-12}", "0x" + this.Id.ToString("X")));
            builder.Append("\t");
            builder.Append(IsRxMessage ? "Rx   d" : "Tx   d");
            builder.Append("\t");
            // The printed length comes from the DLC, not from the payload array. Take then cuts
            // the payload to that length, or to fewer bytes if the array is shorter. A DLC above
            // 15 prints -1, and Take(-1) gives an empty hex field.
            builder.Append((DlcToDataLength(DLC)).ToString());
            builder.Append("\t");
            builder.Append(GenericMessageCommons.ByteArrayToHexString(Payload.Take(DlcToDataLength(DLC)).ToArray()));
            builder.Append(Environment.NewLine);

            return Encoding.UTF8.GetBytes(builder.ToString());
        }
        
        /// <summary>
        /// Maps DLC codes 0 to 8 directly to byte counts, and codes 9 to 15 to 12, 16, 20, 24, 32,
        /// 48 and 64. For example, DLC 13 gives 32 bytes. Any code above 15 returns -1.
        /// </summary>
        private int DlcToDataLength(uint DLC)
        {
            if (DLC <= 8)
                return (int)DLC;

            switch (DLC)
            {
                case (9):
                    {
                        return 12;
                    }
                case (10):
                    {
                        return 16;
                    }
                case (11):
                    {
                        return 20;
                    }
                case (12):
                    {
                        return 24;
                    }
                case (13):
                    {
                        return 32;
                    }
                case (14):
                    {
                        return 48;
                    }
                case (15):
                    {
                        return 64;
                    }
            }

            return -1;
        }
    }

    /// <summary>
    /// A LIN frame whose Data array holds the id in its first byte and the payload after it.
    /// </summary>
    public class GenericLinMessage : EventAggregatorMessage, GenericMessage , ISupportAscii
    {
        public string Interface { get; }
        public DateTime TimeStamp { get; }
        public bool IsRxMessage { get; }
        public byte[] Data { get; }

        /// <summary>
        /// Builds a new copy on every read, leaving out the id byte. An empty Data array makes the
        /// array size -1, which throws.
        /// </summary>
        public byte[] Payload
        {
            get
            {
                var newArray = new byte[Data.Length - 1];
                Array.Copy(Data, 1, newArray, 0, Data.Length - 1); 
                return newArray;
            }
        }

        /// <summary>
        /// The id is the first byte of Data. An empty Data array throws IndexOutOfRangeException.
        /// </summary>
        public uint Id
        {
            get
            {
                return (uint)Data[0];
            }
        }

        public GenericLinMessage(GenericLinMessageStruct message) : base()
        {
            this.Interface = message.Interface;
            TimeStamp = message.TimeStamp;
            IsRxMessage = message.IsRxMessage;
            this.Data = message.Data;
            publicationDetails = new PublicationString(message.Interface.ToString());
        }
        
        public string GetTimestampString(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return GenericMessageCommons.GetTimestampString(TimeStamp, timeconversionFormat);
        }

        public byte[] ConvertMessageToByteArray()
        {
            return ConvertMessageToByteArray(GetTimestampString(GenericMessageCommons.TimeConversionFormat.FractionalSeconds), Interface);
        }

        public byte[] ConvertMessageToByteArray(GenericMessageCommons.TimeConversionFormat timeconversionFormat)
        {
            return ConvertMessageToByteArray(GetTimestampString(timeconversionFormat), Interface);
        }

        /// <summary>
        /// Same column layout as the CAN line but without an id column. The length and hex fields
        /// cover all of Data, including the leading id byte.
        /// </summary>
        public byte[] ConvertMessageToByteArray(string TimestampOverride, string InterfaceOverride)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("{0, -16}", TimestampOverride));
            builder.Append("\t");
            builder.Append(String.Format("{0,-15}", InterfaceOverride));
            builder.Append("\t");
            builder.Append(IsRxMessage ? "Rx   d" : "Tx   d");
            builder.Append("\t");
            builder.Append(Data.Count().ToString());
            builder.Append("\t");
            builder.Append(GenericMessageCommons.ByteArrayToHexString(Data.Take(Data.Count()).ToArray()));
            builder.Append(Environment.NewLine);

            return Encoding.UTF8.GetBytes(builder.ToString());
        }

    }

    /// <summary>
    /// Wraps the string that SubscriptionList compares for equality.
    /// </summary>
    public class PublicationString : IPublicationDetails
    {
        public string publicationString { get; }

        public PublicationString (string publicationDetails)
        {
            publicationString = publicationDetails;
        }        
    }

    /// <summary>
    /// Matches publications whose string equals one of the listed entries. The comparison is
    /// ordinal and case-sensitive, because string == is used.
    /// </summary>
    public class SubscriptionList : ISubscription
    {
        List<string> Subscriptions;

        public SubscriptionList(List<string> Subscriptions)
        {
            this.Subscriptions = Subscriptions;
        }

        /// <summary>
        /// Returns true at the first equal entry. Publication details of any other type, or an
        /// empty list, give false.
        /// </summary>
        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            var canMessagePublicationDetails = publicationDetails as PublicationString;
            if (canMessagePublicationDetails != null)
            {
                foreach (string s in Subscriptions)
                {
                    if (s == canMessagePublicationDetails.publicationString)
                        return true;
                }
            }

            return false;
        }             
    }

    /// <summary>
    /// Runs every call on the wrapped strategy on one background task, in posting order, so a
    /// WriteToFile call returns as soon as the message is queued. NewFile starts a session with a
    /// new queue and task. CloseFile queues the close, waits for the task, logs the count and
    /// discards the queue and task.
    /// </summary>
    class SlowFileIoProxy : IFileTypeStrategy
    {
        readonly IFileTypeStrategy file;
        Task CommandClientTask;
        BufferBlock<ICommand> CommandQueue;
        /// <summary>
        /// Counts messages queued, not messages written. It is only ever incremented, so it keeps
        /// growing across sessions.
        /// </summary>
        uint MessageCounter;
        readonly object thisLock = new object();


        static readonly Logger Logger = LogManager.GetLogger(GlobalConstants.LoggerName);


        public SlowFileIoProxy(IFileTypeStrategy file)
        {
            this.file = file;
        }

       
        /// <summary>
        /// Requires an earlier NewFile, because CommandQueue and CommandClientTask are used
        /// directly. WaitAll blocks until the consumer stops after the close command. If the
        /// consumer faulted with an unexpected error, WaitAll throws AggregateException and the
        /// cleanup below is skipped.
        /// </summary>
        public void CloseFile()
        {
            lock (thisLock)
            {
                CommandQueue.Post(new CloseFileCommand(file));
            }

            Task.WaitAll(CommandClientTask);

            // MessageCounter is unsigned, so this branch is taken only when it is zero.
            if (MessageCounter <= 0)
            {
                Logger.Error(new Exception("No Messages received."));
            }
            else {
                Logger.Info("Number of messages written: " + MessageCounter);
            }

            lock (thisLock)
            {
                // Once the queue is null, WriteToFile drops messages until the next NewFile.
                DisposeOfObjects();
            }
        }

        private void DisposeOfObjects()
        {
            CommandClientTask.Dispose();
            CommandClientTask = null;
            CommandQueue = null;
        }

        public void NewFile()
        {
            lock (thisLock)
            {
                try
                {
                    // Each session gets a new queue. The NewFile command is queued before the
                    // consumer starts, so the file is opened before any later write runs.
                    CommandQueue = new BufferBlock<ICommand>();
                    CommandQueue.Post(new NewFileCommand(file));
                    CommandClientTask = Task.Run(async () => await CommandClient(CommandQueue));
                }
                catch(Exception e)
                {
                    // Records the wrapped file's hash code, which is the same value the consumer
                    // writes in its log lines, so errors can be matched to a session.
                    e.Data.Add("File.HashCode", file.GetHashCode());
                    Logger.Error(e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Client to read CommandQueue
        /// </summary>
        private async Task CommandClient(BufferBlock<ICommand> queue)
        {
            // Receives one command at a time, logs it and runs it. An error whose message contains
            // one of the three known texts is logged and swallowed. Any other error is rethrown,
            // which faults this task and surfaces in CloseFile's WaitAll.
            while (true)
            {
                ICommand cmd = null;
                try
                {
                    cmd = await queue.ReceiveAsync();
                    Logger.Info("Execute command: " + cmd.Name + "  File.HashCode: " + file.GetHashCode());
                    cmd.Execute();

                    // A successful close completes the queue and ends the consumer, so nothing
                    // posted after it runs.
                    if (cmd.Name == "CloseFileCommand")
                    {
                        queue.Complete();
                        break;
                    }
                }
                catch (OperationCanceledException canceledException)
                {
                    Logger.Error(canceledException);
                }
                catch(Exception exception)
                {
                    Logger.Error(exception);

                    if (IsNotExpectedError(exception))
                        throw;

                    Logger.Info("Error not rethrown.");                    
                }

                // A close that failed with a known error still ends the session.
                if (cmd != null && cmd.Name == "CloseFileCommand")
                {
                    queue.Complete();
                    break;
                }

                // Waits for the next item. It returns false only once the block has been completed
                // and is empty.
                if (!await queue.OutputAvailableAsync())
                {
                    break;
                }
            }
        }

        private static bool IsNotExpectedError(Exception ex)
        {
            return !IsExpectedError(ex);
        }
        /// <summary>
        /// Matches by substring of the exception message, so wording changes in the libraries that
        /// throw these errors would change which errors are tolerated.
        /// </summary>
        private static bool IsExpectedError(Exception ex)
        {
            if (ex.Message.Contains("Invalid channel handle."))
            {
                return true;
            }
            if (ex.Message.Contains("Invalid channel group handle."))
            {
                return true;
            }
            if (ex.Message.Contains("File not ready."))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The outer null check avoids taking the lock when no session is open. The inner check is
        /// needed because CloseFile can discard the queue in between. The result of Post is not
        /// checked, so the counter goes up even if the block declines the message.
        /// </summary>
        public void WriteToFile(EventAggregatorMessage Message)
        {
            if (CommandQueue != null)
            {
                lock (thisLock)
                {
                    if (CommandQueue != null)
                    {
                        CommandQueue.Post(new WriteToFileCommand(file, Message));
                        MessageCounter++;
                    }
                }
            }
        }
    }


    /// <summary>
    /// A value-type command that holds the target strategy and one message. CommandClient tells
    /// commands apart by Name, the struct's type name, so renaming CloseFileCommand would stop the
    /// consumer from recognising a close.
    /// </summary>
    struct WriteToFileCommand : ICommand
    {
        readonly EventAggregatorMessage Message;
        readonly IFileTypeStrategy file;

        public string Name { get { return GetType().Name; } }

        public WriteToFileCommand(IFileTypeStrategy file, EventAggregatorMessage Message)
        {
            this.Message = Message;
            this.file = file;
        }

        public void Execute()
        {
            // With a null target the write is skipped. NewFileCommand and CloseFileCommand have no
            // such check.
            if (file != null)
                file.WriteToFile(Message);
        }
    }

    struct NewFileCommand : ICommand
    {
        readonly IFileTypeStrategy file;

        public string Name { get { return GetType().Name; } }

        public NewFileCommand(IFileTypeStrategy file)
        {
            this.file = file;
        }

        public void Execute()
        {
            file.NewFile();
        }
    }

    struct CloseFileCommand : ICommand
    {
        readonly IFileTypeStrategy file;

        public string Name { get { return GetType().Name; } }

        public CloseFileCommand(IFileTypeStrategy file)
        {
            this.file = file;
        }

        public void Execute()
        {
            file.CloseFile();
        }
    }


    /// <summary>
    /// Holds samples for several channels, interleaved by data set: sample i of channel c is at
    /// index i*NumberOfAnalogChannel + c. For example, with 3 channels and 4 data sets, channel 1
    /// reads indices 1, 4, 7 and 10.
    /// </summary>
    public class AnalogDeviceMessage<T> : EventAggregatorMessage, ISupportTdms
    {        
        public T[] AnalogData { get; }
        public TdmsSupportedDataTypes DataType { get; }
        public List<DateTime> Timestamps { get; }

        public int NumberOfDataSets { get; }
        public int NumberOfAnalogChannel { get; }

        /// <summary>
        /// Null when the publication details are of another type. GetWaveforms would then throw
        /// when it reads IpAddress.
        /// </summary>
        public TcpIpDevicePublicationDetails _PublicationDetails
        {
            get
            {
                return publicationDetails as TcpIpDevicePublicationDetails;
            }
        }
        


        public AnalogDeviceMessage(T[] AnalogData, TdmsSupportedDataTypes DataType, int NumberOfDataSets, int NumberOfAnalogChannel, List<DateTime> Timestamps, TcpIpDevicePublicationDetails publicationDetails)
        {
            this.AnalogData = AnalogData;
            this.DataType = DataType;
            this.NumberOfDataSets = NumberOfDataSets;
            this.NumberOfAnalogChannel = NumberOfAnalogChannel;
            this.Timestamps = Timestamps;
            this.publicationDetails = publicationDetails;
        }

        /// <summary>
        /// Builds one waveform for each subscribed channel whose address equals the device's
        /// address, using that channel's TDMS group and channel names. Ports are not compared.
        /// </summary>
        public List<Waveform> GetWaveforms(AnalogChannelSubscription SubscriptionDetails)
        {
            var Waveforms = new List<Waveform>();
            foreach (var ch in SubscriptionDetails.subscribedChannel)
            {
                if (ch.IpAddress == _PublicationDetails.IpAddress)
                {
                    Waveforms.Add(new Waveform(ch.FileDestination.GroupName, ch.FileDestination.ChannelName, GetChannelData(ch), DataType));

                }
            }



            return Waveforms;
        }

        /// <summary>
        /// Reads NumberOfDataSets samples for one channel. It relies on AnalogData holding at least
        /// NumberOfDataSets*NumberOfAnalogChannel values and on ChannelNumber being below
        /// NumberOfAnalogChannel.
        /// </summary>
        T[] GetInterleavedChannelData(int ChannelNumber)
        {
            var Data = AnalogData;
            var ChannelData = new T[NumberOfDataSets];

            for (int i = 0; i < NumberOfDataSets; i++)
            {
                ChannelData[i] = Data[(i * NumberOfAnalogChannel) + ChannelNumber];
            }

            return ChannelData;
        }

        public T[] GetChannelData(SubscribedAnalogChannel channel)
        {
            return GetInterleavedChannelData(channel.ChannelNumber);
        }


        /// <summary>
        /// A subscription that is not an AnalogChannelSubscription becomes null here, and
        /// GetWaveforms then throws NullReferenceException.
        /// </summary>
        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            var subscriptionDetails = subscription as AnalogChannelSubscription;
            tdmsWriter.AppendWaveforms<T>(GetWaveforms(subscriptionDetails));
           
        }

        /// <summary>
        /// Writes the first timestamp as wf_start_time on every subscribed channel, whatever its
        /// address. An empty Timestamps list throws ArgumentOutOfRangeException.
        /// </summary>
        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            var subscribedChannel = (subscription as AnalogChannelSubscription).subscribedChannel;


            foreach (var ch in subscribedChannel)
            {
                var time = Timestamps[0];
                tdmsWriter.CreateChannelProperty(ch.FileDestination.GroupName, ch.FileDestination.ChannelName, "wf_start_time", time);
            }
        }
    }

    /// <summary>
    /// Carries data for one channel as an untyped object, together with a TDMS type tag. The target
    /// channel is found from the channel number and address in the publication details.
    /// </summary>
    public class AnalogChannelMessage : EventAggregatorMessage, ISupportTdms
    {
        public object AnalogData { get; }
        public TdmsSupportedDataTypes DataType { get;}

        public AnalogChannelMessage(object AnalogData, TdmsSupportedDataTypes DataType, AnalogChannelPublicationDetails publicationDetails)
        {
            this.AnalogData = AnalogData;
            this.DataType = DataType;
            this.publicationDetails = publicationDetails;
        }

        /// <summary>
        /// The integer is cast to the enum without any check, so values outside the enum are kept
        /// as they are.
        /// </summary>
        public AnalogChannelMessage(object AnalogData, int DataType, AnalogChannelPublicationDetails publicationDetails)
        {
            this.AnalogData = AnalogData;
            this.DataType = (TdmsSupportedDataTypes)DataType;
            this.publicationDetails = publicationDetails;
        }

        /// <summary>
        /// If several subscribed channels share the channel number and address, the last one wins. If none
        /// matches, both names stay empty.
        /// </summary>
        public void GetChannel(AnalogChannelSubscription SubscriptionDetails, out string GroupName, out string ChannelName)
        {
            GroupName = "";
            ChannelName = "";

            foreach (var ch in SubscriptionDetails.subscribedChannel)
            {
                if(ch.ChannelNumber == (publicationDetails as AnalogChannelPublicationDetails).ChannelNumber && ch.IpAddress == (publicationDetails as AnalogChannelPublicationDetails).IpAddress)
                {
                    GroupName = ch.FileDestination.GroupName;
                    ChannelName = ch.FileDestination.ChannelName;
                }
            }
        }

        /// <summary>
        /// If no subscribed channel matches, empty group and channel names are passed to the
        /// writer.
        /// </summary>
        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            var subscriptionDetails = subscription as AnalogChannelSubscription;
            string GroupName, ChannelName;
            GetChannel(subscriptionDetails, out GroupName, out ChannelName);

            tdmsWriter.AppendDataToChannel(GroupName, ChannelName, AnalogData, DataType);
        }

        /// <summary>
        /// Single-channel messages add no channel properties.
        /// </summary>
        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
          
        }
    }


    public class AnalogChannelSubscription : ISubscription
    {
        public List<SubscribedAnalogChannel> subscribedChannel;

        public AnalogChannelSubscription(List<SubscribedAnalogChannel> subscribedChannel)
        {
            this.subscribedChannel = subscribedChannel;
        }

        /// <summary>
        /// A device-level publication matches if any subscribed channel has its address. A
        /// single-channel publication also needs its channel number to be subscribed. The number
        /// and the address must match on the same entry.
        /// </summary>
        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            if (publicationDetails is TcpIpDevicePublicationDetails)
            {
                return IpAddressesMatch(publicationDetails);
            }
            else if (publicationDetails is AnalogChannelPublicationDetails)
            {
                return IpAddressesMatch(publicationDetails) && IsSubscribedChannel(publicationDetails);
            }

            return false;
        }

        /// <summary>
        /// Goes through the whole list and returns true if any entry has the publication's address.
        /// Publication details of other types give false.
        /// </summary>
        private bool IpAddressesMatch(IPublicationDetails publicationDetails)
        {
            bool ipAddressMatch = false;

            if (publicationDetails is AnalogChannelPublicationDetails)
            {
                foreach (var ch in subscribedChannel)
                {
                    if ((publicationDetails as AnalogChannelPublicationDetails).IpAddress == ch.IpAddress)
                        ipAddressMatch = true;
                }
            }
            else if (publicationDetails is TcpIpDevicePublicationDetails)
            {
                foreach (var ch in subscribedChannel)
                {
                    if ((publicationDetails as TcpIpDevicePublicationDetails).IpAddress == ch.IpAddress)
                        ipAddressMatch = true;
                }
            }

            

            return ipAddressMatch;
        }

        private bool IsSubscribedChannel(object publicationDetails)
        {
            bool subscribed = false;

            foreach (var ch in subscribedChannel)
            {
                // Stops at the first entry with an equal channel number and address.
                subscribed = ch.ChannelNumber == (publicationDetails as AnalogChannelPublicationDetails).ChannelNumber
                    && ch.IpAddress == (publicationDetails as AnalogChannelPublicationDetails).IpAddress;
                if (subscribed)
                    break;
            }

            return subscribed;
        }
    }

    /// <summary>
    /// One subscribed input channel and the TDMS group and channel it is written to.
    /// </summary>
    public class SubscribedAnalogChannel
    {
        public string IpAddress { get; }
        public int Port { get; }
        public int ChannelNumber { get; }
        public TdmsFileDestination FileDestination { get; }

        public SubscribedAnalogChannel(string IpAddress, int Port, int ChannelNumber, TdmsFileDestination FileDestination)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
            this.ChannelNumber = ChannelNumber;
            this.FileDestination = FileDestination;
        }
    }

    public class AnalogChannelPublicationDetails : IPublicationDetails
    {
        public string IpAddress { get; }
        public int Port { get; }
        public int ChannelNumber { get; }

        public AnalogChannelPublicationDetails(string IpAddress, int Port, int ChannelNumber)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
            this.ChannelNumber = ChannelNumber;
        }
    }


    /// <summary>
    /// Static path helpers that follow the same tag and "(n)" naming rules as AsciiFileWriter's
    /// private file creation.
    /// </summary>
    public static class FileName
    {
        /// <summary>
        /// Returns the path unchanged if the file does not exist. Otherwise it returns the first
        /// free "name(n).ext", counting up from 1.
        /// </summary>
        public static string GetIndexedPathIfNeccessary(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                string Directory = Path.GetDirectoryName(filePath);
                string newFilename = "";
                bool fileExists = true;
                int counter = 1;

                while (fileExists)
                {
                    newFilename = Path.Combine(Directory, Path.GetFileNameWithoutExtension(filePath) + "(" + counter.ToString() + ")" + Path.GetExtension(filePath));
                    fileExists = File.Exists(newFilename);
                    counter++;
                }

                filePath = newFilename;
            }

            return filePath;
        }

        /// <summary>
        /// The check is made on the file path itself, so the parent directory is usually created.
        /// Creating a directory that already exists does nothing.
        /// </summary>
        public static void CreateDirecotryIfNeccessary(string filePath)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }
        }

        /// <summary>
        /// Replaces &lt;time&gt; with HHmmssfff and &lt;date&gt; with yyyyMMdd. Each tag reads
        /// DateTime.Now on its own.
        /// </summary>
        public static string HandleFilePathTags(string filePath)
        {
            filePath = filePath.Replace("<time>", System.DateTime.Now.ToString("HHmmssfff"));
            filePath = filePath.Replace("<date>", System.DateTime.Now.ToString("yyyyMMdd"));

            return filePath;
        }
    }

    /// <summary>
    /// Identifies a whole device by address and port. GetWaveforms and AnalogChannelSubscription
    /// compare only the address.
    /// </summary>
    public class TcpIpDevicePublicationDetails : IPublicationDetails
    {
        public string IpAddress { get; set; }
        public int Port { get; set; }

        public TcpIpDevicePublicationDetails(string IpAddress, int Port)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
        }
    }

    public class TcpIpDeviceSubscriptionDetails : ISubscription
    {
        public string IpAddress { get; set; }
        public int Port { get; set; }

        public TcpIpDeviceSubscriptionDetails(string IpAddress, int Port)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
        }

        /// <summary>
        /// Accepts only device publications in which both the address and the port are equal. The
        /// address comparison is an ordinal string comparison.
        /// </summary>
        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            var tcpIpDevicePublicationDetails = publicationDetails as TcpIpDevicePublicationDetails;
            return (tcpIpDevicePublicationDetails != null) && IpAddressMatch(tcpIpDevicePublicationDetails) && PortMatch(tcpIpDevicePublicationDetails);
        }


        private bool PortMatch(TcpIpDevicePublicationDetails publicationDetails)
        {
            return Port == publicationDetails.Port;
        }

        private bool IpAddressMatch(TcpIpDevicePublicationDetails publicationDetails)
        {
            return IpAddress == publicationDetails.IpAddress;
        }
    }


    /// <summary>
    /// Passes every call on to whichever strategy is currently set. The field is volatile so that a
    /// replacement strategy set on one thread is seen by calls on other threads.
    /// </summary>
    public class ReusableProxy : IFileTypeStrategy
    {
        volatile IFileTypeStrategy strategy;

        public ReusableProxy(IFileTypeStrategy strategy )
        {
            this.strategy = strategy;
        }

        /// <summary>
        /// Providing types intentionally
        /// </summary>
        private void CheckAndAddSubsription(ISubscription SubscriptionDetails, TdmsFileDescription tdmsFileDescription)
        {
            // Replaces the target with a new queueing proxy around a TDMS writer. The previous
            // target is not closed here.
            this.strategy = new SlowFileIoProxy(new TdmsFileWriterAdapter(SubscriptionDetails, tdmsFileDescription));
        }
      
       
        public void CloseFile()
        {
            strategy.CloseFile();
        }

        public void NewFile()
        {
            strategy.NewFile();
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            strategy.WriteToFile(Message);
        }
    }


}
