namespace MesSyStreaming.TestStandInterface
{
    using System.Collections.Generic;
    using System.Linq;
    using RENDANOR.EventMessaging.GenericSubscriber; //To bring in SubscribedAnalogChannel

    /// <summary>
    /// Container class used to select the analog channels of interest.
    /// </summary>
    public class AnalogWaveSelection
    {
        /// <summary>
        /// list of analog channel selections
        /// </summary>
        internal List<SelectionDetails> SelectionList { get; } = new List<SelectionDetails>();

        /// <summary>
        /// Add a monitoring request for analog data from the channel <paramref name="ChannelNumber"/> at <paramref name="IpAddress"/>:<paramref name="Port"/>.
        /// </summary>
        /// <param name="DeltaT">Time between samples</param>
        /// <param name="Gain">Scaling factor</param>
        /// <param name="Offset">Offset</param>
        /// <param name="ChannelName">Name of the channel</param>
        /// <param name="IpAddress">Address of the data source</param>
        /// <param name="Port">Port of the data source</param>
        /// <param name="ChannelNumber">Number of the channel at the data source</param>
        public void Add(double DeltaT, double Gain, double Offset, string ChannelName, string IpAddress, int Port, int ChannelNumber)
        {
            // The SubscribedAnalogChannel is created here with null as its last argument. DeltaT,
            // Gain and Offset stay beside it in SelectionDetails rather than inside the channel.
            // Repeated calls for the same address, port and channel add separate entries.
            SelectionList.Add(new SelectionDetails(DeltaT, Gain, Offset, ChannelName, new SubscribedAnalogChannel(IpAddress, Port, ChannelNumber, null)));
        }

        /// <summary>
        /// One analog request: its timing and scaling, plus the channel subscription that
        /// identifies the source.
        /// </summary>
        internal class SelectionDetails
        {
            public double DeltaT { get; }
            public double Gain { get; }
            public double Offset { get; }
            public string ChannelName { get; }
            public SubscribedAnalogChannel subscribedChannel { get; }
            /// <summary>
            /// The constructor parameter is named Scaling but is stored in Gain. Callers pass the
            /// value given to Add as Gain.
            /// </summary>
            public SelectionDetails(double DeltaT, double Scaling, double Offset, string ChannelName, SubscribedAnalogChannel subscribedChannel)
            {
                this.DeltaT = DeltaT;
                // The value is taken as given, so zero or negative gain is not rejected here. The
                // same holds for DeltaT and Offset.
                Gain = Scaling;
                this.Offset = Offset;
                this.ChannelName = ChannelName;
                this.subscribedChannel = subscribedChannel;
            }
        }
    }
}
