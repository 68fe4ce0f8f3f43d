using System;
using System.Collections.Generic;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class AnalogChannelSubscription : ISubscription
    {
        public List<SubscribedAnalogChannel> subscribedChannel;

        public AnalogChannelSubscription(List<SubscribedAnalogChannel> subscribedChannel)
        {
            this.subscribedChannel = subscribedChannel;
        }

        /// <summary>
        /// Device publications match on IP alone; channel publications need a single entry with both
        /// a matching IP and a matching channel number.
        /// Port is never compared.
        /// </summary>
        public bool SubscriptionMatches(IPublicationDetails publicationDetails)
        {
            if (publicationDetails is TcpIpDevicePublicationDetails)
            {
                return IpAddressesMatch(publicationDetails);
            }

            if (publicationDetails is AnalogChannelPublicationDetails)
            {
                return IpAddressesMatch(publicationDetails) && IsSubscribedChannel(publicationDetails);
            }
            return false;
        }

        private bool IpAddressesMatch(IPublicationDetails publicationDetails)
        {
            bool addressMatch = false;
            if (publicationDetails is AnalogChannelPublicationDetails)
            {
                //look if IP of the publication matches any IP found in the subscribed channels 
                foreach (SubscribedAnalogChannel channel in subscribedChannel)
                {
                    addressMatch = channel.IpAddress == ((AnalogChannelPublicationDetails)publicationDetails).IpAddress;
                    if (addressMatch) break;
                }
            }
            else if (publicationDetails is TcpIpDevicePublicationDetails)        
            {
                foreach (SubscribedAnalogChannel channel in subscribedChannel)
                {
                    if (channel.IpAddress == ((TcpIpDevicePublicationDetails)publicationDetails).IpAddress)
                    {
                        addressMatch = true;
                        break;
                    }
                }
            }
            return addressMatch;
        }

        /// <summary>
        /// Checks the channel number and IP together against each entry.
        /// </summary>
        private bool IsSubscribedChannel(Object publicationDetails)
        {
            var channelInSubscription = false;
            foreach (SubscribedAnalogChannel channel in subscribedChannel)
            {
                //compare channel number of publication and subscription
                channelInSubscription = channel.IpAddress == (publicationDetails as AnalogChannelPublicationDetails).IpAddress
                    && channel.ChannelNumber == (publicationDetails as AnalogChannelPublicationDetails).ChannelNumber;
                if (channelInSubscription) break;
            }
            return channelInSubscription;
        }

    }
}
