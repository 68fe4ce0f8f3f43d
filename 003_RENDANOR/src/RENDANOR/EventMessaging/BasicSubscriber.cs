using System;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines the basic functions for the subscriber management.
    /// </summary>
    public class BasicSubscriber
    {
        private readonly object syncLock = new object();

        private EventAggregator eventAggregator;

        /// <summary>
        /// Function to subscribe on a message type.
        /// </summary>
        /// <typeparam name="T">Defines the message type.</typeparam>
        /// <param name="eventAggregator">Defines the event aggregator.</param>
        /// <param name="MessageAction">Defines the message action.</param>
        public void SubscribeMessages<T>(EventAggregator eventAggregator, Action<T> MessageAction, ISubscription SubscriptionDetails)
        {
            lock (syncLock)
            {
                // Only one subscription at a time. A second call before unsubscribing throws, even
                // for a different message type.
                if (SubscriptionObject == null)
                {
                    SubscriptionObject = eventAggregator.Subscribe(MessageAction, SubscriptionDetails);
                    this.eventAggregator = eventAggregator;
                    this.MessageAction = MessageAction;
                }
                else
                {
                    throw new NotSupportedException("Multiple subscriptions not allowed.");
                }
            }
        }

        /// <summary>
        /// Function to unsubscribe from a message type.
        /// </summary>
        /// <typeparam name="T">Defines the message type.</typeparam>
        public void UnsubscribeMessages<T>()
        {
            lock (syncLock)
            {
                if (SubscriptionObject != null)
                {
                    // Casts back to the types stored at subscribe time. T must be the same type
                    // used in SubscribeMessages; otherwise both casts yield null and nothing is
                    // removed.
                    eventAggregator.UnSubscribe(SubscriptionObject as Subscription<T>, MessageAction as Action<T>);
                    if (SubscriptionObject is Subscription<T>) SubscriptionObject = null;
                }
            }
        }

        /// <summary>
        /// Stored as object because the class is not generic. The type is restored through T in
        /// UnsubscribeMessages.
        /// </summary>
        private object MessageAction;
        private object SubscriptionObject;

        /// <summary>
        /// Gets a nullable subscription details of the subscriber.
        /// </summary>
        public ISubscription SubscriptionDetails { get; }
    }
}
