/*
 * Collects analog channel subscriptions; each pairs a device address, port and channel number with
 * the TDMS group and channel name it is written to.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Collections.Generic;

namespace MesSyStreaming.TestStandInterface
{
    public class AnalogSubscriptionList
    {
        internal List<SubscribedAnalogChannel> subscribedSources { get; } = new List<SubscribedAnalogChannel>();

        public void AddSubscription(string IpAddress, int Port, int AnalogChannel, string GroupName, string ChannelName)
        {
            subscribedSources.Add(new SubscribedAnalogChannel(IpAddress, Port, AnalogChannel, new TdmsFileDestination(GroupName, ChannelName)));
        }
    }
}
