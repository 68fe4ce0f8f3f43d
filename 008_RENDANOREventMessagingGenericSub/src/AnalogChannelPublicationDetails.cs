/*
 * Immutable origin of an analog channel message: the device IP address, port and channel number,
 * all set once in the constructor.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class AnalogChannelPublicationDetails : IPublicationDetails
    {
        public string IpAddress {
            get;
        }

        public int Port {
            get;
        }

        public int ChannelNumber {
            get;
        }

        public AnalogChannelPublicationDetails(string IpAddress,
                                               int Port,
                                               int ChannelNumber)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
            this.ChannelNumber = ChannelNumber;
        }
    }

}
