/*
 * Sits in front of another file-writing strategy and removes CAN and LIN frames that fail the
 * configured filters before they reach it. Opening and closing files pass straight through. Only
 * CanLinMessageBundle messages are filtered, and any other message type is forwarded untouched.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Collections.Generic;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class CanLinFilterProxy : IFileTypeStrategy
    {
        private readonly IFileTypeStrategy fileWriter;

        private readonly SmartFilterList CanFilter;

        private readonly SmartFilterList LinFilter;

        public CanLinFilterProxy(IFileTypeStrategy strategy, CanLinFilter Filter)
        {
            fileWriter = strategy;
            CanFilter = Filter.CanFilter;
            LinFilter = Filter.LinFilter;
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
            CanLinMessageBundle bundledMessage = Message as CanLinMessageBundle;
            if (bundledMessage != null )
            {
                var filteredMessages = new List<CanLinMessageBundle.SingleCanLinMessage>();

                foreach(CanLinMessageBundle.SingleCanLinMessage singleMsgs in bundledMessage.CanLinMessages)
                {
                    if(FilterMatch(singleMsgs))
                    {
                        filteredMessages.Add(singleMsgs);
                    }
                }
                // A bundle with no surviving frame is not written at all; otherwise a clone built
                // from only the matching frames is written.
                if (filteredMessages.IsNotEmpty())
                {
                    fileWriter.WriteToFile((EventAggregatorMessage)bundledMessage.Clone(filteredMessages));
                }
            }
            else
            {
                fileWriter.WriteToFile(Message);
            }
        }

        private bool FilterMatch(CanLinMessageBundle.SingleCanLinMessage singleMsgs)
        {
            GenericMessage message = singleMsgs.InternalMessage;
            // Each frame is checked only against the filter for its own bus, and a message that is
            // neither CAN nor LIN never matches, so it is dropped. An Inactive filter matches
            // every ID.
            if((message is GenericCanMessage && CanFilter.IsFilterMatch(message.Id)) || (message is GenericLinMessage && LinFilter.IsFilterMatch(message.Id)))
            {
                return true;
            }
            return false;
        }
    }
}
