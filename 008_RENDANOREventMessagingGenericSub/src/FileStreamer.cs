/*
 * Connects an event aggregator subscription to a file-writing strategy. Subscribe stores the
 * subscription details, registers ReceiveMessage with the aggregator through a BasicSubscriber,
 * and then asks the strategy to start a new file. Each non-null message that arrives is passed to
 * the strategy's WriteToFile. Unsubscribe detaches from the aggregator first and then closes the
 * file.
 */
using NLog;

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
                // The as cast turns any message that is not an EventAggregatorMessage into null
                // before it reaches the strategy.
                fileStreamer.WriteToFile(Message as EventAggregatorMessage);
            }
        }
    }
}
