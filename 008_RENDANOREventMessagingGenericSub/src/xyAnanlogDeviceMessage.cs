/*
 * Wraps an AnalogDeviceMessage so it can be written to TDMS. The waveforms for the subscribed
 * channels and their timestamps are appended to the file. When this is the first message in a
 * file, it also sets each subscribed channel's wf_start_time to the first timestamp. The
 * subscription must be an AnalogChannelSubscription with at least one subscribed channel.
 */
using System;

using RENDANOR.TDMS.ReadWrite;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class xyAnanlogDeviceMessage<T> : EventAggregatorMessage, ISupportTdms
    {
        public AnalogDeviceMessage<T> internalMessage { get; private set; }

        public xyAnanlogDeviceMessage(AnalogDeviceMessage<T> message)
        {
            internalMessage = message;
            // Takes over the wrapped message's publication details, so the wrapper is published
            // like the original.
            publicationDetails = message.publicationDetails;
        }

        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            // save all aquired data
            AnalogChannelSubscription playback = subscription as AnalogChannelSubscription;
            tdmsWriter.AppendWaveforms<short>(internalMessage.GetWaveforms(playback));

            // The timing channel "#TimingChannel#" is placed in the group of the first subscribed
            // channel. All timestamps go there, whichever groups the other channels use.
            string groupName = playback.subscribedChannel[0].FileDestination.GroupName;
            tdmsWriter.AppendDataToChannel(groupName, "#TimingChannel#", internalMessage.Timestamps.ToArray(), TdmsSupportedDataTypes.TimeStamp);
        }

        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            // Every subscribed channel gets the same start time, Timestamps[0], so Timestamps must
            // not be empty.
            foreach (SubscribedAnalogChannel channel in (subscription as AnalogChannelSubscription).subscribedChannel)
            {
                DateTime utc = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                utc = this.internalMessage.Timestamps[0];
                tdmsWriter.CreateChannelProperty(channel.FileDestination.GroupName, channel.FileDestination.ChannelName, "wf_start_time", utc);
            }
        }
    }
}
