/*
 * One subscribed analog channel: the source device's IP, port and channel number, plus the TDMS
 * group and channel names its data goes to. AnalogDeviceMessage uses ChannelNumber as a zero-based
 * column index into its interleaved samples.
 */
namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class SubscribedAnalogChannel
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

        public TdmsFileDestination FileDestination { get; }

        public SubscribedAnalogChannel(string IpAddress,
                                       int Port,
                                       int ChannelNumber,
                                       TdmsFileDestination FileDestination)
        {
            this.IpAddress = IpAddress;
            this.Port = Port;
            this.ChannelNumber = ChannelNumber;
            this.FileDestination = FileDestination;
        }
    }
}
