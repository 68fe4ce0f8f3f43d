/*
 * Carries one timestamped set of double values for channels in a single group and appends it to a
 * TDMS file as one row. The time goes to the named timing channel, and each value goes to the
 * channel named by its key. The message has no one-time file properties.
 */
using System;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TimedChannelMessage : EventAggregatorMessage, ISupportTdms
    {
        public string ChannelGroup { get; }
        public string TimingChannelName { get; }
        public TimedChannelPoint TimedChannelPoint { get; }

        public TimedChannelMessage(string ChannelGroup, string TimingChannelName, TimedChannelPoint TimedChannelPoint)
        {
            this.ChannelGroup = ChannelGroup;
            this.TimingChannelName = TimingChannelName;
            this.TimedChannelPoint = TimedChannelPoint;
        }

        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            tdmsWriter.AppendDataToChannel(ChannelGroup, TimingChannelName, TimedChannelPoint.timeStamp, TdmsSupportedDataTypes.DateTime);
            foreach (var channelValuePair in TimedChannelPoint.ChannelValuePairs)
            {
                tdmsWriter.AppendDataToChannel(ChannelGroup, channelValuePair.Key, channelValuePair.Value, TdmsSupportedDataTypes.Double);
            }
        }

        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            //nothing to do here
        }
    }
}
