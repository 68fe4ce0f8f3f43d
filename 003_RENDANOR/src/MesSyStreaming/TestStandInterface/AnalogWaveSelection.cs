/*
 * Collects analog channel selections for waveform readout. Each Add stores a channel name, time
 * step, gain and offset, and a subscribed channel built from address, port and channel number.
 * MesSyEventTracer.GetAnalogWaves later uses that channel to pull samples and scales each one as
 * raw times Gain plus Offset.
 */
using System.Collections.Generic;

using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    public class AnalogWaveSelection
    {

        #region Variables

        internal List<SelectionDetails> SelectionList { get; } = new List<SelectionDetails>();
        #endregion

        #region Input
        public void Add(double DeltaT, double Gain, double Offset, string ChannelName, string IpAddress, int Port, int ChannelNumber)
        {
            // The subscribed channel is built with null as its last argument.
            SelectionList.Add(new SelectionDetails(DeltaT, Gain, Offset, ChannelName, new SubscribedAnalogChannel(IpAddress, Port, ChannelNumber, null)));
        }


        #endregion

        #region Internal

        internal struct SelectionDetails
        {
            public double DeltaT { get; }
            public double Gain { get; }
            public double Offset { get; }
            public string ChannelName { get; }
            public SubscribedAnalogChannel subscribedChannel { get; }
            /// <summary>
            /// The Scaling argument is stored as Gain.
            /// </summary>
            public SelectionDetails(double DeltaT, double Scaling, double Offset, string ChannelName, SubscribedAnalogChannel subscribedChannel)
            {
                this.DeltaT = DeltaT;
                this.Gain = Scaling;
                this.Offset = Offset;
                this.ChannelName = ChannelName;
                this.subscribedChannel = subscribedChannel;
            }
        }
        #endregion

    }
}
