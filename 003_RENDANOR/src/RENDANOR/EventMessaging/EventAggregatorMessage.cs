namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Defines a generic event aggregator message, that can be published 
    /// on event aggregator.
    /// </summary>
    public class EventAggregatorMessage : IEventAggregatorMessage
    {
        /// <summary>
        /// Sets or gets the publisher details of a generic event aggregator message.
        /// </summary>
        public virtual IPublicationDetails publicationDetails { get; set; }

        /// <summary>
        /// The subscription decides the match, given this message's publication details.
        /// subscriptionDetails must not be null.
        /// </summary>
        public bool SubscriptionDetailsMatch( ISubscription subscriptionDetails) => subscriptionDetails.SubscriptionMatches(publicationDetails);
    }
}
