/*
 * Wraps another file-type strategy and converts messages on their way to it. WriteToFile runs each
 * message through Convert, which turns CAN/LIN bundles into TDMS waveform containers and returns
 * any other message unchanged, then hands the result to the wrapped strategy. NewFile and
 * CloseFile pass straight through. Conversion uses the TdmsMapping to pick frames and name TDMS
 * groups and channels, and the Xnet file to decode frame payloads into signal values.
 */
using System;
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Linq;
using MyReadabilityExtensions;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;


namespace MesSyStreaming.TestStandInterface
{
    internal sealed class CanTdmsConverterProxy : ITdmsConverter, IFileTypeStrategy
    {
        private readonly XnetFile xnetFile;
        private readonly TdmsMapping mapping;
        private readonly MesSyCanLinSubscriptionDetails subscriptionDetails;
        private readonly IFileTypeStrategy fileWritter;

        public CanTdmsConverterProxy(XnetFileWrapper xnetFile, TdmsMapping mapping, MesSyCanLinSubscriptionDetails subscriptionDetails, IFileTypeStrategy fileWritter)
        {
            mapping.NullCheck();
            xnetFile.NullCheck();
            subscriptionDetails.NullCheck();
            fileWritter.NullCheck();
            this.mapping = mapping;
            this.subscriptionDetails = subscriptionDetails;
            // Keeps the wrapper's current XnetFile. The wrapper creates that file on its first
            // AddFrame, so the field is null if no frame was added before construction.
            this.xnetFile = xnetFile.File;
            this.fileWritter = fileWritter;
        }

        public EventAggregatorMessage Convert(EventAggregatorMessage message)
        {
            var canLinMessages = message as CanLinMessageBundle;

            if (canLinMessages != null)
            {
                return ConvertToTdmsMessage(canLinMessages);
            }

            return message;
        }

        private const string TimingChannelName = "#TimingChannel#";

        /// <summary>
        /// Example: a bundle holds frames 0x100, 0x200 and 0x100, and only 0x100 is both mapped and
        /// known to the Xnet file. The result has one entry: each of its destinations gets a timing
        /// channel with two timestamps, plus one double waveform with two values for each mapped
        /// signal, in bundle order.
        /// </summary>
        private TdmsWaveformsContainer<double> ConvertToTdmsMessage(CanLinMessageBundle bundle)
        {
            var tdmsMessage = new TdmsWaveformsContainer<double>(bundle.publicationDetails);
            var selectedMessages = bundle.GetMessagesWithSubscriptionMatch(subscriptionDetails);

            //Distinct filtered MessageIDs
            var messageIds = selectedMessages.Where(x => IdMatches(x.InternalMessage.Id)).Select(x => x.InternalMessage.Id).Distinct().ToList();
            foreach (var ID in messageIds)
            {
                var destinations = mapping.GetMatchingFrameDestinations(ID);
                //Select all messages with the messageID, payloads and timestamps
                var messageSelection = selectedMessages.Where(x => x.InternalMessage.Id == ID).Select(x => x).ToList();
                var tdmsTimestamps = messageSelection.Select(x => MesSyCanLinMessageSupport.ConvertToLabviewTimestamp(x.InternalMessage.TimeStamp)).ToArray();
                var payloads = messageSelection.Select(x => x.InternalMessage.Payload.ToList()).ToList();
                foreach (var dest in destinations)
                {
                    // If several destinations share a group name, a timing channel with the same
                    // name is added once for each of those destinations.
                    tdmsMessage.AddTimingChannel(dest.ChannelGroupName, TimingChannelName, tdmsTimestamps);
                    var waveformData = xnetFile.GetSignalsAndValues(ID, dest.GetSAllSignalDestinationNames(), payloads);
                    foreach (var signalValues in waveformData)
                    {
                        tdmsMessage.AddWaveform(dest.ChannelGroupName, dest.GetSignalDestination(signalValues.Key), signalValues.Value.ToArray(), TdmsSupportedDataTypes.Double);
                    }
                }
            }

            return tdmsMessage;
        }

        private bool IdMatches(uint FrameId)
        {
            // The non-short-circuit & always evaluates both lookups; the result equals that of &&.
            return mapping.ContainsFrameID(FrameId) & xnetFile.ContainsFrame(FrameId);
        }

        public void NewFile()
        {
            fileWritter.NewFile();
        }

        public void CloseFile()
        {
            fileWritter.CloseFile();
        }

        public void WriteToFile(EventAggregatorMessage Message)
        {
            fileWritter.WriteToFile(Convert(Message));
        }
    }
}
