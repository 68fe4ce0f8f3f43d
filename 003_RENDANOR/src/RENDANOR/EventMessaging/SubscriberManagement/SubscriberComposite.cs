/*
 * Bundles a stream identifier, a subscriber and its subscription for
 * PublisherSubscriberManager.AddSubscriber. GetSubscription casts the subscription to a concrete
 * type and throws InvalidCastException on a mismatch.
 */
#nullable disable
namespace RENDANOR.EventMessaging.SubscriberManagement
{
    public class SubscriberComposite
  {
    public string identifier { get; }

    public IGenericSubscriber subscriber { get; }

    public ISubscription subscription { get; }

    public T GetSubscription<T>() => (T) this.subscription;

    public SubscriberComposite(
      string identifier,
      IGenericSubscriber subscriber,
      ISubscription subscription)
    {
      this.identifier = identifier;
      this.subscriber = subscriber;
      this.subscription = subscription;
    }
  }
}
