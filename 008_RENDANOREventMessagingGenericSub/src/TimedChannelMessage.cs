/*
 * A TDMS message that carries one sampled point: a timestamp and a set of named double values, all
 * in one channel group. When it is written, it appends the timestamp to the timing channel and
 * each value to the channel named by its key. It creates no file properties.
 */
using System;
using System.Collections.Generic;
using RENDANOR.TDMS.ReadWrite;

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
            // For example, a point with the pairs ("A", 1.5) and ("B", 2.0) appends three values
            // to ChannelGroup: the timestamp to TimingChannelName, 1.5 to A and 2.0 to B.
            tdmsWriter.AppendDataToChannel(ChannelGroup, TimingChannelName, TimedChannelPoint.timeStamp, TdmsSupportedDataTypes.TimeStamp);

            foreach (KeyValuePair<string, double> channelValue in TimedChannelPoint.ChannelValuePairs)
            {
                tdmsWriter.AppendDataToChannel(ChannelGroup, channelValue.Key,channelValue.Value, TdmsSupportedDataTypes.Double);
            }
        }

        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
        }
    }

    /// <summary>
    /// A single timestamp with the channel name and value pairs sampled at that moment.
    /// </summary>
    public class TimedChannelPoint
    {
        public DateTime timeStamp { get; }
        public List<KeyValuePair<string, double>> ChannelValuePairs { get; }

        public TimedChannelPoint(DateTime timeStamp, List<KeyValuePair<string, double>> ChannelValuePairs)
        {
            this.timeStamp = timeStamp;
            this.ChannelValuePairs = ChannelValuePairs;
        }
    }
}
