/*
 * Publisher contract: connect, disconnect, and read the publisher's current tick count.
 */
namespace RENDANOR.EventMessaging.SubscriberManagement
{
    public interface IAutomatedPublisher
    {
        void Connect();

        void Disconnect();

        long GetPublisherTicks();
    }
}
