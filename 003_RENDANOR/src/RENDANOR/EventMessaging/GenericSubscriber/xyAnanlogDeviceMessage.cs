/*
 * Wraps an AnalogDeviceMessage<T> so it can be written to TDMS, reusing its publication details.
 * Writing expects an AnalogChannelSubscription. The waveforms for the subscribed channels are
 * written as short data, and the message's timestamps go to a "#TimingChannel#" channel in the
 * group of the first subscribed channel.
 */
using System;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class xyAnanlogDeviceMessage<T> : EventAggregatorMessage, ISupportTdms
    {
        public AnalogDeviceMessage<T> internalMessage { get; private set; }

        public xyAnanlogDeviceMessage(AnalogDeviceMessage<T> message)
        {
            internalMessage = message;
            publicationDetails = message.publicationDetails;
        }

        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            var sub = subscription as AnalogChannelSubscription;

            tdmsWriter.AppendWaveforms<short>(this.internalMessage.GetWaveforms(sub));

            var grougName = sub.subscribedChannel[0].FileDestination.GroupName;
            tdmsWriter.AppendDataToChannel(grougName, "#TimingChannel#", this.internalMessage.Timestamps.ToArray(), TdmsSupportedDataTypes.DateTime);
        }

        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            foreach (var channel in (subscription as AnalogChannelSubscription).subscribedChannel)
            {
                // Requires at least one timestamp. When the adapter calls this for the first
                // message after each new file, every subscribed channel's wf_start_time becomes
                // that message's first timestamp.
                var dt = internalMessage.Timestamps[0];
                tdmsWriter.CreateChannelProperty(channel.FileDestination.GroupName, channel.FileDestination.ChannelName, "wf_start_time", dt);
            }
        }
    }
}
