/*
 * Wraps one block of analog samples from a single device channel, with its TDMS data type and its
 * origin, and writes that block into a TDMS file. AppendToTdms passes the subscription to
 * GetChannel. GetChannel finds the subscribed entry whose IP and channel number equal this
 * message's. The data is then appended, through the writer, to that entry's group and channel.
 */
using System;
using RENDANOR.TDMS.ReadWrite;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class AnalogChannelMessage : EventAggregatorMessage, ISupportTdms
    {
        public Object AnalogData { get; }
        public TdmsSupportedDataTypes DataType { get; }

        public AnalogChannelMessage(Object AnalogData, TdmsSupportedDataTypes DataType, AnalogChannelPublicationDetails publicationDetails)
        {
            this.AnalogData = AnalogData;
            this.DataType = DataType;
            this.publicationDetails = publicationDetails;
        }

        /// <summary>
        /// Takes the data type as an int and casts it to TdmsSupportedDataTypes; a number that
        /// names no enum member is kept as is.
        /// </summary>
        public AnalogChannelMessage(Object AnalogData, int DataType, AnalogChannelPublicationDetails publicationDetails)
        {
            this.AnalogData = AnalogData;
            this.DataType = (TdmsSupportedDataTypes)DataType;
            this.publicationDetails = publicationDetails;
        }

        /// <summary>
        /// The last entry whose channel number and IP match wins. With no match both names stay
        /// empty.
        /// </summary>
        public void GetChannel(AnalogChannelSubscription SubscriptionDetails, out String GroupName, out String ChannelName)
        {
            GroupName = "";
            ChannelName = "";
            //iterate over given analog channels
            foreach (var channel in SubscriptionDetails.subscribedChannel)
            {
                //find channel that matches channel number and IP
                if (channel.ChannelNumber == (this.publicationDetails as AnalogChannelPublicationDetails).ChannelNumber
                    && channel.IpAddress == (this.publicationDetails as AnalogChannelPublicationDetails).IpAddress)
                {
                    GroupName = channel.FileDestination.GroupName;
                    ChannelName = channel.FileDestination.ChannelName;
                }
            }
        }

        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            String GroupName;
            String ChannelName;

            // Needs an AnalogChannelSubscription: with any other type the as-cast gives null, and
            // GetChannel throws when it reads the channel list.
            var subscribedAnalogChannel = subscription as AnalogChannelSubscription;
            GetChannel(subscribedAnalogChannel, out GroupName, out ChannelName);
             tdmsWriter.AppendDataToChannel(GroupName, ChannelName, AnalogData, DataType);
        }

        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
        }
    }
}
