using System;

#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
  public class GenericSubscriptionProperty<T> : ISubscription
  {
    public object subscriptionProperty { get; }

    public GenericSubscriptionProperty(T subscriptionProperty) => this.subscriptionProperty = subscriptionProperty;

    public bool SubscriptionMatches(IPublicationDetails publicationDetails)
    {
      // Only publications of exactly GenericPublicationProperty<T> can match; any other T gives
      // false.
      if (!(publicationDetails is GenericPublicationProperty<T> publicationProperty))
        return false;
      // Dynamic Equals lets value types and overridden Equals compare by value; a null
      // subscription value matches only a null publication value.
      if (this.subscriptionProperty == null)
        return publicationProperty.publicationProperty == null;
      return (bool) ((dynamic) this.subscriptionProperty).Equals(publicationProperty.publicationProperty);
    }
  }
}
