/*
 * Matches only PublicationString details whose text equals its own string, using case-sensitive
 * ordinal comparison. Two null strings also match, and any other details type never does.
 */
#nullable disable
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class SubscriptionString : ISubscription
  {
    public string subscriptionString { get; }

    public SubscriptionString(string subscriptionString) => this.subscriptionString = subscriptionString;

    public bool SubscriptionMatches(IPublicationDetails publicationDetails)
    {
      PublicationString publicationString = publicationDetails as PublicationString;
      return publicationString != null && this.subscriptionString == publicationString.publicationString;
    }
  }
}
