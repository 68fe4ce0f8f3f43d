namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines a basic publisher for subscriber management.
    /// </summary>
    public class Publisher
    {
        /// <summary>
        /// Initialize the default constructor.
        /// </summary>
        /// <param name="eventAggregator">Defines the event aggregator,
        /// where the messages are published.</param>
        public Publisher(EventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
        }

        /// <summary>
        /// Publishes a message.
        /// </summary>
        /// <typeparam name="T">Defines the message type.</typeparam>
        /// <param name="message">Defines the message.</param>
        public void PublishMessage<T>(T message)
        {
            // Published with the static type T, so subscribers are matched by the type written at
            // the call site.
            EventAggregator.Publish(message);
        }

        private EventAggregator EventAggregator;
    }
}
