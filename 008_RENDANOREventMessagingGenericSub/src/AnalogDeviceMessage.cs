/*
 * Carries one block of interleaved samples for all analog channels of a TCP/IP device, with its
 * data type and timestamps, and turns it into TDMS waveforms. AppendToTdms calls GetWaveforms,
 * which builds one waveform per subscribed entry whose IP equals the device's. Each entry's column
 * is pulled out of the interleaved array by GetInterleavedChannelData. CreateProperties writes the
 * first timestamp as the wf_start_time property of every subscribed channel.
 */
using System;
using System.Collections.Generic;
using RENDANOR.TDMS.ReadWrite;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class AnalogDeviceMessage<T>: EventAggregatorMessage, ISupportTdms
    {
        public T[] AnalogData{ get; }
        public TdmsSupportedDataTypes DataType { get; }
        public List<DateTime> Timestamps { get; }
        public int NumberOfDataSets { get; }
        public int NumberOfAnalogChannel { get; }
        /// <summary>
        /// Typed view of the inherited publication details; null when they are not
        /// TcpIpDevicePublicationDetails.
        /// </summary>
        public TcpIpDevicePublicationDetails _PublicationDetails { get { return publicationDetails as TcpIpDevicePublicationDetails; } }

        public AnalogDeviceMessage(T[] AnalogData, 
                                   TdmsSupportedDataTypes DataType, 
                                   int NumberOfDataSets, 
                                   int NumberOfAnalogChannel, 
                                   List<DateTime> Timestamps,
                                   TcpIpDevicePublicationDetails publicationDetails)
        {
            this.AnalogData = AnalogData;
            this.DataType = DataType;
            this.NumberOfDataSets = NumberOfDataSets;
            this.NumberOfAnalogChannel = NumberOfAnalogChannel;
            this.Timestamps = Timestamps;
            this.publicationDetails = publicationDetails;
        }

        /// <summary>
        /// Only the IP is compared, not the channel number, so every entry for this device gets a
        /// waveform; an empty subscription gives an empty list.
        /// </summary>
        public List<Waveform> GetWaveforms(AnalogChannelSubscription SubscriptionDetails)
        {
            List<Waveform> waveforms = new List<Waveform>();

            //iterate over given analog channels
            foreach (var channel in SubscriptionDetails.subscribedChannel)
            {
                //find channels whose IP address matches the publication
                if (channel.IpAddress == _PublicationDetails.IpAddress)
                {
                    waveforms.Add(new Waveform(channel.FileDestination.GroupName, channel.FileDestination.ChannelName, GetChannelData(channel), DataType));
                }

            }
            return waveforms;
        }

        private T[] GetInterleavedChannelData (int ChannelNumber)
        {
            var data = AnalogData;
            var channelData = new T[NumberOfDataSets];
            for (var currentSample = 0; currentSample < NumberOfDataSets; currentSample++)
            {
                // Samples are stored set after set, each set holding one value per channel. With 3
                // channels and 4 sets, channel 1 reads indices 1, 4, 7 and 10. ChannelNumber must
                // lie from 0 to NumberOfAnalogChannel - 1.
                channelData[currentSample] = data[(currentSample * NumberOfAnalogChannel) + ChannelNumber];
            }
            return channelData;
        }

        public T[] GetChannelData(SubscribedAnalogChannel channel)
        {
            return GetInterleavedChannelData(channel.ChannelNumber);
        }

        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            var subscribedAnalogChannel = subscription as AnalogChannelSubscription;

            tdmsWriter.AppendWaveforms<T>(GetWaveforms(subscribedAnalogChannel));
        }

        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            foreach (var channel in (subscription as AnalogChannelSubscription).subscribedChannel)
            {
                // Timestamps must hold at least one entry; the same first timestamp goes to each
                // subscribed channel, whatever its IP.
                var timestamp = Timestamps[0];
                tdmsWriter.CreateChannelProperty(channel.FileDestination.GroupName, channel.FileDestination.ChannelName, "wf_start_time", timestamp);
            }
        }
    }
}
