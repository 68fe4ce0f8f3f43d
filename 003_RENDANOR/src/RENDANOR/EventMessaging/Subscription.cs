using System;

namespace RENDANOR.EventMessaging
{
    /// <summary>
    /// One entry of the event aggregator: the action to call and the details a published
    /// EventAggregatorMessage is matched against (null when subscribed without details).
    /// </summary>
    public class Subscription<T>
    {
        private readonly Action<T> action;
        private readonly EventAggregator eventAggregator;

        public ISubscription subscriptionDetails { get; }

        public Subscription(Action<T> action, EventAggregator eventAggregator)
            : this(action, eventAggregator, null)
        {
        }

        public Subscription(Action<T> action, EventAggregator eventAggregator, ISubscription subscriptionDetails)
        {
            this.action = action;
            this.eventAggregator = eventAggregator;
            this.subscriptionDetails = subscriptionDetails;
        }

        public Action<T> CreatAction()
        {
            return action;
        }
    }
}
