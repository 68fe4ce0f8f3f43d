/*
 * Identifies a publishing TCP/IP device by IP address and port; both have public setters, so they
 * can change after construction.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TcpIpDevicePublicationDetails : IPublicationDetails
    {
        public string IpAddress { get; set; }
        public int Port { get; set; }

        public TcpIpDevicePublicationDetails(string IpAddress,
                                   int Port)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
        }
    }

}
