/*
 * Matches only a PublicationString whose text equals one entry in the list.
 */
using System.Collections.Generic;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class SubscriptionList:ISubscription
    {
        private List<string> Subscriptions;

        public SubscriptionList(List<string> Subscriptions)
        {
            this.Subscriptions = Subscriptions;
        }

        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            // Any other details type, and null, leaves this null, so the method returns false.
            var LocalPublicationsDetails = publicationDetails as PublicationString ;
            if (LocalPublicationsDetails != null)
            {
                foreach (string subscription in Subscriptions)
                {
                    // Case-sensitive ordinal comparison; the first equal entry returns true, so
                    // duplicates change nothing.
                    if (subscription == LocalPublicationsDetails.publicationString)
                        return true;
                }
            }
            return false;
        }
    }
}
