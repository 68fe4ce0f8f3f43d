/*
 * Wraps another IFileTypeStrategy so CAN/LIN bundles are filtered by message ID before they are
 * written. NewFile and CloseFile pass straight through to the wrapped writer. Messages that are
 * not bundles are forwarded unchanged.
 */
using System.Collections.Generic;
using RENDANOR.EventMessaging;
using MyReadabilityExtensions;
using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    sealed class CanLinFilterProxy : IFileTypeStrategy
    {
        private readonly IFileTypeStrategy fileWriter;
        private readonly SmartFilterList CanFilter;
        private readonly SmartFilterList LinFilter;

        public CanLinFilterProxy(IFileTypeStrategy strategy, CanLinFilter Filter)
        {
            fileWriter = strategy;
            this.CanFilter = Filter.CanFilter;
            this.LinFilter = Filter.LinFilter;
        }

        void IFileTypeStrategy.CloseFile()
        {
            fileWriter.CloseFile();
        }

        void IFileTypeStrategy.NewFile()
        {
            fileWriter.NewFile();
        }

        void IFileTypeStrategy.WriteToFile(EventAggregatorMessage Message)
        {
            // Only CanLinMessageBundle instances are filtered; everything else goes to the else
            // branch untouched.
            var messageBundle = Message as CanLinMessageBundle;
            if (messageBundle != null)
            {
                List<CanLinMessageBundle.SingleCanLinMessage> filteredMessages = new List<CanLinMessageBundle.SingleCanLinMessage>();
                foreach (var msg in messageBundle.CanLinMessages)
                {
                    if (FilterMatch(msg))
                    {
                        filteredMessages.Add(msg);
                    }
                }
                // When nothing in the bundle passes, no write happens at all, so empty bundles
                // never reach the file writer.
                if (filteredMessages.IsNotEmpty())
                {
                    // The writer receives a clone built from just the matching messages.
                    fileWriter.WriteToFile(messageBundle.Clone(filteredMessages));
                }
            } 
            else
            {
                fileWriter.WriteToFile(Message);
            }
        }

        /// <summary>
        /// CAN messages are tested against CanFilter and LIN messages against LinFilter. A
        /// GenericMessage of any other type fails both checks and is dropped. An Inactive filter
        /// matches every ID of its bus.
        /// </summary>
        private bool FilterMatch(CanLinMessageBundle.SingleCanLinMessage singleMsgs)
        {
            GenericMessage singleMsg = singleMsgs.InternalMessage;
            if (singleMsg is GenericCanMessage && CanFilter.IsFilterMatch(singleMsg.Id))
            {
                   return true;
            }
            else if (singleMsg is GenericLinMessage && LinFilter.IsFilterMatch(singleMsg.Id))
            {
                   return true;
            }
            return false;
        }
    }
}
