using System;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using MyReadabilityExtensions;
using RENDANOR.TDMS.ReadWrite;

namespace MesSyStreaming.TestStandInterface
{
    #region InternalTypes
    /// <summary>
    /// Description: Converts data from standard can lin bundle to tdms waveforms container depending on mapping setting
    /// Created: 26.06.2017
    /// </summary>
    internal sealed class CanTdmsConverter : ITdmsConverter
    {
        /// <summary>
        /// The converter keeps only the decoded file behind the wrapper, so the wrapper itself is
        /// not held after construction.
        /// </summary>
        public CanTdmsConverter(XnetFileWrapper xnetFile, TdmsMapping mapping, MesSyCanLinSubscriptionDetails subscriptionDetails)
        {
            mapping.NullCheck();
            xnetFile.NullCheck();
            subscriptionDetails.NullCheck();

            this.mapping = mapping;
            this.subscriptionDetails = subscriptionDetails;
            this.xnetFile = xnetFile.File;
        }

        #region Fields

        private readonly XnetFile xnetFile; 
        private readonly TdmsMapping mapping;
        private readonly MesSyCanLinSubscriptionDetails subscriptionDetails;

        #endregion


        #region ITdmsConverter
        const string TimingChannelName = "#TimingChannel#";
        /// <summary>
        /// Any message that is not a CAN/LIN bundle passes through unchanged, so this converter can
        /// sit in a chain that also carries other message types.
        /// </summary>
        public EventAggregatorMessage Convert(EventAggregatorMessage message)
        {
            var bundle = message as CanLinMessageBundle;
            
            if (bundle!= null)
            {
                return ConvertToTdmsMessage(bundle);
            }
            else
            {
                return message;
            }
        }

        /// <summary>
        /// A frame ID present in the bundle is written only when both the mapping and the decoded
        /// file know it. Per ID, one timing channel and one waveform per mapped signal go into each
        /// destination group.
        /// </summary>
        private EventAggregatorMessage ConvertToTdmsMessage(CanLinMessageBundle bundle)
        {
            var container = new TdmsWaveformsContainer<double>(bundle.publicationDetails);
            // Get the messages of the bundle which match my subscription
            var messages = bundle.GetMessagesWithSubscriptionMatch(subscriptionDetails);

            // ITerate over all unique CAN Ids
            foreach (var ID in messages.Where(x => IdMatches(x.InternalMessage.Id)).Select(x => x.InternalMessage.Id).Distinct().ToList())
            {
                // Get the destinations from the mapping meant for this ID (there could be several per ID)
                var FrameDestinations = mapping.GetMatchingFrameDestinations(ID);
                // get all messages with this ID
                var messagesWithId = messages.Where(x => x.InternalMessage .Id == ID).Select(x => x).ToList();
                // Get the timing information from all the messages
                var timingInfo = messagesWithId.Select(x => MesSyCanLinMessageSupport.ConvertToLabviewTimestamp(x.InternalMessage.TimeStamp)).ToArray();
                // Get all the payloads with this id
                var payloads = messagesWithId.Select(x => x.InternalMessage.Payload.ToList()).ToList();

                // Iterate over the destinations and write the payloads to the respective tdms channels
                foreach (var frameDestination in FrameDestinations)
                {
                    // Add the timing information
                    container.AddTimingChannel(frameDestination.ChannelGroupName, TimingChannelName, timingInfo);

                    // Write signals to TDMS
                    var distinctSignals = xnetFile.GetSignalsAndValues(ID, frameDestination.GetSAllSignalDestinationNames(), payloads);
                    // Each signal key is looked up again in the mapping. First throws if a
                    // returned signal name has no destination in this frame destination.
                    foreach (var signal in distinctSignals)
                    {
                        container.AddWaveform(frameDestination.ChannelGroupName,
                                              frameDestination.GetSignalDestination(signal.Key),
                                              signal.Value.ToArray(),
                                              TdmsSupportedDataTypes.Double);
                    }
                }  
            }

            return container;
        }

        /// <summary>
        /// Non-short-circuit &amp;, so the file lookup runs even when the mapping has no such
        /// frame. The result is the same as with &amp;&amp;.
        /// </summary>
        private bool IdMatches(uint FrameId)
        {
            return mapping.ContainsFrameID(FrameId) & xnetFile.ContainsFrame(FrameId);
        }

        #endregion

    }

    #endregion


#if MESSY_STANDALONE // repeats 003's copy, which the build uses
    #region LabVIEW interface

    /// <summary>
    /// LabVIEW accessible class to define the subscribed analog channels and their tdms channel
    /// </summary>
    public class AnalogSubscriptionList
    {
        /// <summary>
        /// Filled only through AddSubscription. Duplicate entries are kept as given.
        /// </summary>
        internal List<SubscribedAnalogChannel> subscribedSources { get; } = new List<SubscribedAnalogChannel>();

        public void AddSubscription(string IpAddress, int Port, int  AnalogChannel, string GroupName, string ChannelName)
        {
            subscribedSources.Add(new SubscribedAnalogChannel(IpAddress, Port, AnalogChannel, new TdmsFileDestination(GroupName, ChannelName)));
        }
    }
    /// <summary>
    /// LabVIEW accessible base class to define the mapping can lin subscription data to tdms channel
    /// </summary>
    public sealed class TdmsMapping
    {
        /// <summary>
        /// Several entries may share one frame ID. Conversion writes to all of them, but signal
        /// destinations are added only to the first.
        /// </summary>
        private readonly List<FrameDestination> frameDestinations = new List<FrameDestination>();
        
        public void AddFrameDestination(string ChannelGroupName, uint FrameID)
        {
            frameDestinations.Add(new FrameDestination(ChannelGroupName, FrameID));
        }

        /// <summary>
        /// Throws when the frame ID was not added before with AddFrameDestination, so frames must
        /// be registered before their signals.
        /// </summary>
        public void AddSignalDestination(uint FrameID, string SignalName, string TdmsChannel)
        {
            GetFrameDestination(FrameID).AddSignalDestination(SignalName, TdmsChannel);
        }

        internal bool ContainsFrameID(uint FrameID)
        {
            foreach (var fd in frameDestinations)
            {
                if (fd.FrameID == FrameID) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Returns the first match in insertion order, otherwise throws. Later entries with the
        /// same ID are never reached here.
        /// </summary>
        internal FrameDestination GetFrameDestination(uint FrameID)
        {
            // Gibt das erstmatchende sonst exception.
            foreach (var fd in frameDestinations)
            {
                if (fd.FrameID == FrameID) { return fd; }
            }
            throw new Exception("FrameID not found: " + FrameID);
        }

        internal List<FrameDestination> GetMatchingFrameDestinations(uint FrameID)
        {
            // Unlike GetFrameDestination, this returns every entry with the ID and an empty list
            // when none match.
            return frameDestinations.Where(x => x.FrameID == FrameID).Select(x => x).ToList();
        }

        internal sealed class FrameDestination
        {
            private List<SignalDestination> signalDestinations = new List<SignalDestination>();

            public string ChannelGroupName { get; }
            public uint FrameID { get; }

            public FrameDestination(string ChannelGroupName, uint FrameID)
            {
                this.ChannelGroupName = ChannelGroupName;
                this.FrameID = FrameID;
            }

            public void AddSignalDestination(string SignalName, string TdmsChannel)
            {
                signalDestinations.Add(new SignalDestination(SignalName, TdmsChannel));
            }

            /// <summary>
            /// Throws InvalidOperationException when the name is unknown. With duplicate signal
            /// names, the channel of the first one wins.
            /// </summary>
            public string GetSignalDestination(string SignalName)
            {
                return signalDestinations.Where(x => x.SignalName == SignalName).First().TdmsChannel;
            }

            public List<string> GetSAllSignalDestinationNames()
            {
                return signalDestinations.Select(x => x.SignalName).ToList();
            }
        }

        internal sealed class SignalDestination
        {
            public string SignalName { get; }
            public string TdmsChannel { get; }

            public SignalDestination(string SignalName, string TdmsChannel)
            {
                this.SignalName = SignalName;
                this.TdmsChannel = TdmsChannel;
            }
        }
    }
    #endregion
#endif
}
