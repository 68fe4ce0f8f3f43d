/*
 * Writes messages into a TDMS file laid out by a TdmsFileDescription and rolls over to a new file
 * once the size limit is passed. NewFile must run before any write or CloseFile: it creates the
 * writer, lays out groups, channels, properties and scaling, and marks the file ready. Each write
 * appends the message, writes its one-time properties if it is the first message in the file, and
 * then replaces the file when it exceeds maxFileSize. All members lock one object, and because C#
 * locks are reentrant, nested helper calls on the same thread do not block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RENDANOR.EventMessaging.GenericSubscriber;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    internal class TdmsFileWriterAdapter : IFileTypeStrategy
    {
        private TdmsReaderWriter tdmsWriter;
        private readonly object syncCallsLock = new object();
        private bool FileReadyToWrite;
        private string CurrentFilePath;
        private bool TimestampsWritten;
        private readonly TdmsFileDescription TdmsFile;
        private readonly ISubscription SubscriptionDetails;

        public TdmsFileWriterAdapter(ISubscription SubscriptionDetails, TdmsFileDescription FileDescription)
        {
            this.SubscriptionDetails = SubscriptionDetails;
            this.TdmsFile = FileDescription;
        }

        /// <summary>
        /// Requires a preceding NewFile, since tdmsWriter is null otherwise. Clearing
        /// FileReadyToWrite first makes any later write throw "File not ready." until NewFile runs
        /// again.
        /// </summary>
        public void CloseFile()
        {
            lock (syncCallsLock)
            {
                FileReadyToWrite = false;
                tdmsWriter.SaveFile();
                tdmsWriter.CloseFile();
                tdmsWriter = null;
            }
        }

        public void NewFile()
        {
            lock (syncCallsLock)
            {
                // Read at every NewFile, so a path or size set on the description later applies
                // from the next file on.
                var currentFileSetup = TdmsFile.fileProperties;
                tdmsWriter = new TdmsReaderWriter();
                // The resulting path is kept because GetFileSize reads the file's length from it
                // after every write.
                CurrentFilePath = AdaptFilePathIfRequired(currentFileSetup.filePath);
                tdmsWriter.CreateFile(CurrentFilePath, true, true, true);
                tdmsWriter.SetStandardFileProperties(currentFileSetup.Name, currentFileSetup.Title, currentFileSetup.Author, currentFileSetup.Description);

                // Groups and channels are created before properties and scaling, which refer to
                // them by group and channel name.
                AddChannelGroups(TdmsFile.ChannelGroups);

                CreateTdmsProperties();
                AddChannelScaling();
                tdmsWriter.SaveFile();
                FileReadyToWrite = true;
                // Reset so that the first message written to this new file calls CreateProperties
                // again.
                TimestampsWritten = false;
            }
        }

        private string AdaptFilePathIfRequired(string TdmsFilePath)
        {
            lock (syncCallsLock)
            {
                var newTdmsFilePath = FileName.HandleFilePathTags((TdmsFilePath));
                newTdmsFilePath = FileName.GetIndexedPathIfNeccessary(newTdmsFilePath);
                FileName.CreateDirecotryIfNeccessary(newTdmsFilePath);
                return newTdmsFilePath;
            }
        }

        private void AddChannelScaling()
        {
            lock (syncCallsLock)
            {
                if (TdmsFile.Scaling != null)
                {
                    foreach (var ChannelScaling in TdmsFile.Scaling)
                    {
                        tdmsWriter.AddScalingInformation(ChannelScaling.ChannelGroupName, ChannelScaling.ChannelName, new TdmsChannelScalingInformation(ChannelScaling.Gain, ChannelScaling.Offset));
                    }
                }
            }
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            lock (syncCallsLock)
            {
                // A null message is ignored without error; a message that arrives while no file is
                // open throws.
                if (Message != null)
                {
                    if (FileReadyToWrite)
                    {
                        WriteMessageToFile(Message);
                    }
                    else
                    {
                        throw new Exception("File not ready.");
                    }
                }
            }
        }

        private void WriteMessageToFile(IEventAggregatorMessage Message)
        {
            lock (syncCallsLock)
            {
                // Messages that do not implement ISupportTdms write nothing, but the size check
                // below still runs.
                if (Message is ISupportTdms)
                {
                    var tdmsMessage = Message as ISupportTdms;
                    CreateTimestamps(tdmsMessage);
                    tdmsMessage.AppendToTdms(tdmsWriter, SubscriptionDetails);
                }

                // Example: with maxFileSize 5,242,880 (5 MB), a write that leaves the file at
                // 5,242,881 bytes closes it and starts a new one.
                if (GetFileSize() > TdmsFile.fileProperties.maxFileSize)
                {
                    ReplaceFile();
                }
            }
        }

        private void CreateTimestamps(ISupportTdms msg)
        {
            if (!TimestampsWritten)
            {
                msg.CreateProperties(tdmsWriter,SubscriptionDetails);
            }
            // Set unconditionally, so CreateProperties runs only for the first ISupportTdms
            // message after each NewFile.
            TimestampsWritten = true;
        }

        public void ReplaceFile()
        {
            lock (syncCallsLock)
            {
                // Runs while holding the lock, so no other caller can write between closing the
                // old file and opening the new one.
                CloseFile();
                NewFile();
            }
        }

        private void AddChannelGroups(List<TdmsFileDescription.ChannelGroup> channelGroups)
        {
            lock (syncCallsLock)
            {
                foreach (var channelGroup in channelGroups)
                {
                    tdmsWriter.CreateChannelGroup(channelGroup.Name, channelGroup.Description);
                    foreach (var channel in channelGroup.Channels)
                    {
                        tdmsWriter.CreateChannel(channelGroup.Name, channel.Name, channel.TdmsChannelDataType, channel.Description, channel.UnitString);
                    }
                }
            }
        }

        private void CreateTdmsProperties()
        {
            lock (syncCallsLock)
            {
                foreach (var tdmsProperty in TdmsFile.Properties)
                {
                    CreateTdmsProperty(tdmsProperty);
                }
            }
        }

        private void CreateTdmsProperty(TdmsFileDescription.Property tdmsProperty)
        {
            lock (syncCallsLock)
            {
                if (tdmsProperty != null)
                {
                    // The dynamic cast lets the CreateProperty overload be chosen at run time from
                    // the value's actual type instead of object; null entries in the list are
                    // skipped.
                    tdmsWriter.CreateProperty(tdmsProperty.ChannelGroupName, tdmsProperty.ChannelName, tdmsProperty.PropertyName, (dynamic)tdmsProperty.PropertyValue);
                }
            }
        }

        public long GetFileSize()
        {
            lock (syncCallsLock)
            {
                FileInfo file = new FileInfo(CurrentFilePath);
                return file.Length;
            }
        }

        public bool CanWrite()
        {
            lock (syncCallsLock)
            {
                return FileReadyToWrite;
            }
        }
    }
}
