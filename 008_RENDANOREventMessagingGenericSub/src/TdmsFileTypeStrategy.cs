/*
 * Adapts TDMS file writing to the IFileTypeStrategy interface. Each instance builds one
 * TdmsFileWriterAdapter for the given subscription and file description and wraps it in a
 * SlowFileIoProxy. Opening, closing and writing calls all go through that proxy. An optional
 * ITdmsConverter can turn each message into another message before it is written.
 */
using System;
using RENDANOR.TDMS.ReadWrite;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// Pairs a TDMS channel group name with a channel name, to name where a channel's data goes in
    /// the file.
    /// </summary>
    public class TdmsFileDestination
    {
        public string GroupName { get; }
        public string ChannelName { get; }

        public TdmsFileDestination(string GroupName, string ChannelName)
        {
            this.GroupName = GroupName;
            this.ChannelName = ChannelName;
        }
    }

    public class TdmsFileTypeStrategy : IFileTypeStrategy
    {
        /// <summary>
        /// Every call to CloseFile, NewFile and WriteToFile is forwarded to this proxy, which is
        /// built once in the constructor.
        /// </summary>
        private volatile SlowFileIoProxy tdmsFileHandler;
        private readonly ITdmsConverter converter;

        public TdmsFileTypeStrategy(ISubscription SubscriptionDetails, TdmsFileDescription tdmsFileDescription)
        {
            CheckAndAddSubsription(SubscriptionDetails, tdmsFileDescription);
        }

        /// <summary>
        /// With a converter, every message is passed through converter.Convert before it is
        /// written.
        /// </summary>
        public TdmsFileTypeStrategy(ISubscription SubscriptionDetails, TdmsFileDescription tdmsFileDescription, ITdmsConverter converter)
        {
            CheckAndAddSubsription(SubscriptionDetails, tdmsFileDescription);
            this.converter = converter;
        }

        private void CheckAndAddSubsription(ISubscription SubscriptionDetails, TdmsFileDescription tdmsFileDescription)
        {
            tdmsFileHandler = new SlowFileIoProxy(new TdmsFileWriterAdapter(SubscriptionDetails, tdmsFileDescription));
        }

        public void CloseFile()
        {
            tdmsFileHandler.CloseFile();
        }

        public void NewFile()
        {
            tdmsFileHandler.NewFile();
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            // With no converter, as in the two-argument constructor, the message is written
            // unchanged.
            if (converter != null)
            {
                tdmsFileHandler.WriteToFile(converter.Convert(Message));
            }
            else
            {
                tdmsFileHandler.WriteToFile(Message);
            }
        }
    }
}
