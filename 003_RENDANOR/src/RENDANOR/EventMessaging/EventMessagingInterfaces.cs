namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// Describes who published a message; subscriptions decide from it whether they match.
    /// </summary>
    public interface IPublicationDetails
    {
    }

    /// <summary>
    /// Subscription details: tells whether a publication is meant for this subscriber.
    /// </summary>
    public interface ISubscription
    {
        bool SubscriptionMatches(IPublicationDetails publicationDetails);
    }

    /// <summary>
    /// A message published on the event aggregator together with its publication details.
    /// </summary>
    public interface IEventAggregatorMessage
    {
        IPublicationDetails publicationDetails { get; set; }

        bool SubscriptionDetailsMatch(ISubscription subscriptionDetails);
    }

    /// <summary>
    /// A subscriber that the PublisherSubscriberManager keeps under a stream identifier.
    /// </summary>
    public interface IGenericSubscriber
    {
        ISubscription Subscription { get; }

        void Subscribe<T>(ISubscription SubscriptionDetails);

        void Unsubscribe<T>();
    }
}
