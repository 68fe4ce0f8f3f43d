/*
 * Writes subscribed messages into TDMS files and starts a new file once the current one grows too
 * large. NewFile builds a file from the TdmsFileDescription: the path, the standard properties,
 * the groups and channels, the custom properties and the scaling. It then saves the file and marks
 * it ready. WriteToFile lets ISupportTdms messages append themselves to the open writer and
 * replaces the file when its size on disk passes maxFileSize. Every member takes the same lock, so
 * open, write and close steps from different threads do not interleave.
 */
using System;
using NLog;
using RENDANOR.TDMS.ReadWrite;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    class TdmsFileWriterAdapter : IFileTypeStrategy
    {
        private TdmsReaderWriter tdmsWriter;

        /// <summary>
        /// Set to true only at the end of NewFile and to false in CloseFile. WriteToFile throws
        /// while it is false.
        /// </summary>
        private bool FileReadyToWrite;
        private string CurrentFilePath;
        /// <summary>
        /// Cleared by NewFile so that the first ISupportTdms message written to each file creates
        /// that file's properties.
        /// </summary>
        private bool TimestampsWritten;

        /// <summary>
        /// C# lock is re-entrant on the same thread, so nested calls such as WriteToFile to
        /// ReplaceFile to CloseFile and NewFile take this lock again without blocking.
        /// </summary>
        private readonly object syncCallsLock = new object();
        private readonly TdmsFileDescription TdmsFile;
        private readonly ISubscription SubscriptionDetails;

        public TdmsFileWriterAdapter(ISubscription SubscriptionDetails, TdmsFileDescription FileDescription)
        {
            this.SubscriptionDetails = SubscriptionDetails;
            TdmsFile = FileDescription;
        }

        public void CloseFile()
        {
            lock (syncCallsLock)
            {
                FileReadyToWrite = false;
                // The writer is saved and closed and then dropped. CloseFile therefore needs a
                // NewFile before it, or tdmsWriter is null here.
                tdmsWriter.SaveFile();
                tdmsWriter.CloseFile();
                tdmsWriter = null;
            }
        }

        public void NewFile()
        {
            lock (syncCallsLock)
            {
                TdmsFileDescription.FileProperties fileProperties = TdmsFile.fileProperties;

                tdmsWriter = new TdmsReaderWriter();

                // The configured path is worked out again for every new file, including each file
                // that ReplaceFile creates.
                CurrentFilePath = AdaptFilePathIfRequired(fileProperties.filePath);
                
                tdmsWriter.CreateFile(CurrentFilePath, true, true, true);
                tdmsWriter.SetStandardFileProperties(fileProperties.Name, fileProperties.Title, fileProperties.Author, fileProperties.Description);

                // Groups and channels are created before the properties and scaling entries, which
                // address them by group and channel name.
                AddChannelGroups(TdmsFile.ChannelGroups);

                CreateTdmsProperties();
                AddChannelScaling();

                // The file is saved here so that it exists on disk and GetFileSize can read its
                // length before the first message is written.
                tdmsWriter.SaveFile();

                FileReadyToWrite = true;
                TimestampsWritten = false;
            }
        }

        private string AdaptFilePathIfRequired(string TdmsFilePath)
        {
            // The configured path passes through FileName.HandleFilePathTags and then
            // FileName.GetIndexedPathIfNeccessary. CreateDirecotryIfNeccessary is called on that
            // result, and the same result is returned.
            lock (syncCallsLock)
            {
                string path = FileName.HandleFilePathTags(TdmsFilePath);
                string IndexedPath = FileName.GetIndexedPathIfNeccessary(path);
                FileName.CreateDirecotryIfNeccessary(IndexedPath);
                return IndexedPath;
            }
        }
        
        private void AddChannelScaling()
        {
            lock (syncCallsLock)
            {
                // A null Scaling list is allowed and adds no scaling information.
                if (TdmsFile.Scaling != null)
                {
                    foreach (TdmsFileDescription.ChannelScaling scaling in TdmsFile.Scaling)
                    {
                        tdmsWriter.AddScalingInformation(scaling.ChannelGroupName, scaling.ChannelName, new TdmsChannelScalingInformation(scaling.Gain, scaling.Offset));
                    }
                }
            }
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            lock (syncCallsLock)
            {
                // A null message is ignored without an error. A non-null message sent before
                // NewFile, or after CloseFile, throws.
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
                // Messages that do not implement ISupportTdms write nothing, but they still lead
                // to the size check below.
                if (Message is ISupportTdms)
                {
                    ISupportTdms tdmsMessage = Message as ISupportTdms;

                    CreateTimestamps(tdmsMessage);
                    tdmsMessage.AppendToTdms(tdmsWriter, SubscriptionDetails);  
                }

                // The size is checked after each write, in bytes from FileInfo.Length. For
                // example, with maxFileSize 1000000 and a file of 1000500 bytes, the message that
                // was just written stays in that file, which is then closed, and a new file is
                // opened for the next message.
                if (GetFileSize() > TdmsFile.fileProperties.maxFileSize)
                {
                    ReplaceFile();
                }
            }
        }

        private void CreateTimestamps(ISupportTdms msg)
        {
            // Only the first ISupportTdms message after NewFile gets to create its properties. The
            // flag is set in every case.
            if (!TimestampsWritten)
            {
                msg.CreateProperties(tdmsWriter, SubscriptionDetails);
            }
            TimestampsWritten = true;
        }

        /// <summary>
        /// Closes the current file and opens a new one under the same lock, so no write can fall
        /// between the two steps.
        /// </summary>
        public void ReplaceFile()
        {
            lock (syncCallsLock)
            {
                CloseFile();
                NewFile();
            }
        }
        
        private void AddChannelGroups(System.Collections.Generic.List<TdmsFileDescription.ChannelGroup> channelGroups)
        {
            lock (syncCallsLock)
            {
                // The channel group list and the Channels list of each group must not be null, or
                // foreach throws.
                foreach (TdmsFileDescription.ChannelGroup channelGroup in channelGroups)
                {
                    tdmsWriter.CreateChannelGroup(channelGroup.Name, channelGroup.Description);

                    foreach (TdmsFileDescription.Channel channel in channelGroup.Channels)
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
                // TdmsFile.Properties must not be null. Individual null entries are skipped by
                // CreateTdmsProperty.
                foreach (TdmsFileDescription.Property tdmsProperty in TdmsFile.Properties)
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
                    tdmsWriter.CreateProperty(tdmsProperty.ChannelGroupName, tdmsProperty.ChannelName, tdmsProperty.PropertyName, tdmsProperty.PropertyValue);
                }
            }
        }

        public long GetFileSize()
        {
            lock (syncCallsLock)
            {
                // CurrentFilePath is set by NewFile. Before that, it is null and FileInfo throws.
                System.IO.FileInfo Info = new System.IO.FileInfo(CurrentFilePath);
                return Info.Length;
            }
        }

        public bool CanWrite()
        {
            lock (syncCallsLock)
            {
                // Reports whether NewFile has run since the last CloseFile.
                return FileReadyToWrite;
            }
        }
    }
}
