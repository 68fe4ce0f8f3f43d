/*
 * Subscribes to a single TCP/IP device: a publication matches only if it is
 * TcpIpDevicePublicationDetails with the same IP string and the same port.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TcpIpDeviceSubscriptionDetails : ISubscription
    {
        public string IpAddress { get; set; }
        public int Port { get; set; }

        public TcpIpDeviceSubscriptionDetails(string IpAddress, int Port)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
        }

        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            var tcpIpDevicePublicationDetails = publicationDetails as TcpIpDevicePublicationDetails;
            if (tcpIpDevicePublicationDetails != null)
            {
                TcpIpDevicePublicationDetails PublicationDetails = tcpIpDevicePublicationDetails;
                // Both must agree: the same IP with port 5000 against 5001 fails.
                return IpAddressMatch(PublicationDetails) && PortMatch(PublicationDetails);
            }
            // Other details types and null give false.
            return false;
        }

        bool PortMatch(TcpIpDevicePublicationDetails publicationDetails)
        {
            return Port == ((TcpIpDevicePublicationDetails)publicationDetails).Port;
        }

        bool IpAddressMatch(TcpIpDevicePublicationDetails publicationDetails)
        {
            // Plain string equality, so two differently written forms of one address don't match.
            return IpAddress == ((TcpIpDevicePublicationDetails)publicationDetails).IpAddress;
        }
    }

}
