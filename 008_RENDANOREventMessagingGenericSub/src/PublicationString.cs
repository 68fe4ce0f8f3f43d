/*
 * Wraps one string as publication details, which SubscriptionList matches by exact string
 * equality.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class PublicationString : IPublicationDetails
    {
        public string publicationString { get; }

        public PublicationString(string publicationDetails)
        {
            publicationString = publicationDetails;
        }
    }
}
