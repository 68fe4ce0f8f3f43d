/*
 * Bridges event-aggregator messages to a file. Subscribe stores the subscription, registers
 * ReceiveMessage with the aggregator through a BasicSubscriber, and then asks the file strategy to
 * open a new file. Unsubscribe removes the registration before closing the file, and each message
 * received in between is handed to the strategy for writing.
 */
using RENDANOR.EventMessaging.GenericSubscriber;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class FileStreamer : IGenericSubscriber
    {
        private readonly IFileTypeStrategy fileStreamer;
        private readonly EventAggregator eventAggregator;
        private readonly BasicSubscriber subscriber = new BasicSubscriber();
        public ISubscription Subscription { get; private set; }

        public FileStreamer(EventAggregator eventAggregator, IFileTypeStrategy fileStreamer)
        {
            this.eventAggregator = eventAggregator;
            this.fileStreamer = fileStreamer;
        }

        public void Subscribe<T>(ISubscription SubscriptionDetails)
        {
            this.Subscription = SubscriptionDetails;
            subscriber.SubscribeMessages<T>(eventAggregator, ReceiveMessage, SubscriptionDetails);
            fileStreamer.NewFile();
        }

        public void Unsubscribe<T>()
        {
            subscriber.UnsubscribeMessages<T>();
            fileStreamer.CloseFile();
        }

        public void ReceiveMessage<T>(T Message)
        {
            if (Message != null)
            {
                // The as-cast turns any message that is not an EventAggregatorMessage into null
                // before it reaches the strategy.
                fileStreamer.WriteToFile(Message as EventAggregatorMessage);
            }
        }
    }
}
