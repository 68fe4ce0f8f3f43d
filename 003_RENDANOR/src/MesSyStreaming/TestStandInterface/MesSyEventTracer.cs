/*
 * Wraps an EventTracer that records messages for one subscription over a tracing window, and turns
 * traced messages into waveforms. GetWavesFromMemory picks which recorded messages to use
 * according to the option. GetCanWaves keeps CAN/LIN bundle messages that match the subscription
 * and decodes signal values through the xnet file. GetAnalogWaves concatenates each selected
 * channel's samples and scales them. Subscribing, writing traces to file and starting or stopping
 * collection forward straight to the tracer.
 */
using System;


using System.Collections.Generic;
using System.Linq;

using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using MyReadabilityExtensions;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class MesSyEventTracer : IGenericSubscriber
    {

        public ISubscription Subscription { get; }

        readonly EventTracer tracer;
        readonly XnetFile xnetFile;

        #region Construction / Destruction
        /// <summary>
        /// When no xnet file wrapper is given, the stored file is null, and GetCanWaves then
        /// returns an empty array.
        /// </summary>
        public MesSyEventTracer(EventAggregator eventAggregator, ISubscription Subscription, int TracingTimeInSeconds, XnetFileWrapper xnetFile)
        {
            this.tracer = new EventTracer(eventAggregator, Subscription, TracingTimeInSeconds);
            this.Subscription = Subscription;
            if (xnetFile.IsNotNull()) {
                this.xnetFile = xnetFile.File;
            }else {
                this.xnetFile = null;
            }
             
        }
        #endregion

        #region Public Methods

        #region Subscribe and Unsubscribe


        public void Subscribe<T>(RENDANOR.EventMessaging.ISubscription SubscriptionDetails)
        {
            tracer.Subscribe<T>(SubscriptionDetails);
        }

        public void Unsubscribe<T>()
        {
            tracer.Unsubscribe<T>();
        }

        public void WriteTraceToFile<T>(IFileTypeStrategy fileStreamer)
        {
            tracer.WriteTraceToFile<T>(fileStreamer);
        }
        #endregion

        #region Get Wave data from memory


        /// <summary>
        /// Returns an empty array without an xnet file or when the subscription is not CAN/LIN
        /// details. Otherwise it produces one waveform per signal name of each selected frame, in
        /// selection order. For example, frame 16 with signals A and B gives two waveforms.
        /// </summary>
        public xyWaveform[] GetCanWaves(xyWaveformSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {
            List<xyWaveform> retData = new List<xyWaveform>();

            if (xnetFile.IsNotNull()) {

                if (Subscription is MesSyCanLinSubscriptionDetails castedSubscription) {

                    // Messages of other types in memory are dropped by OfType.
                    List<CanLinMessageBundle> possibleData = GetWavesFromMemory<EventAggregatorMessage>(options, TimespanInMilliseconds).OfType<CanLinMessageBundle>().ToList();

                    List<CanLinMessageBundle.SingleCanLinMessage> filterdData = new List<CanLinMessageBundle.SingleCanLinMessage>();

                    foreach (CanLinMessageBundle possibleMessage in possibleData) {
                        filterdData.AddRange(possibleMessage.GetMessagesWithSubscriptionMatch(castedSubscription));
                    }

                    

                    // A selected frame with no traced messages still yields waveforms, with empty
                    // Wave and TimeStamps arrays.
                    foreach (xyWaveformSelection.SelectionDetails selection in selections.SelectionList) {

                        // This query is lazy, so it is re-run for the timestamps and for each
                        // signal.
                        IEnumerable<CanLinMessageBundle.SingleCanLinMessage> messagesOfFrame = filterdData.Where(s => (s.InternalMessage.Id == selection.FrameID));

                        // Computed once per frame, and the same array object is shared by all of
                        // that frame's signal waveforms.
                        double[] timeStamps = messagesOfFrame.Select(s => MesSyCanLinMessageSupport.GetFractionalTimestamp(s.InternalMessage.TimeStamp)).ToArray();

                        foreach (string signalName in selection.SignalNames) {

                            xyWaveform data = new xyWaveform();

                            // Values line up one to one with the timestamps, because both come
                            // from the same filtered messages in the same order.
                            data.Wave = messagesOfFrame.Select(s => xnetFile.GetSignalValue(selection.FrameID,
                                                                                                   signalName,
                                                                                                   s.InternalMessage.Payload)).ToArray();

                            data.FrameID = selection.FrameID;
                            data.SignalName = signalName;
                            data.TimeStamps = timeStamps;

                            retData.Add(data);
                        }

                    }
                }

            }

            return retData.ToArray();
        }

        /// <summary>
        /// Produces waveforms only for an analog channel subscription and an empty array otherwise.
        /// Each selection yields one equally spaced waveform whose time step comes from the
        /// selection, not from the data.
        /// </summary>
        public equallySpacedWaveform[] GetAnalogWaves(AnalogWaveSelection selection, GetWaveformOptions options, int TimespanInMilliseconds)
        {

            List<equallySpacedWaveform> retData = new List<equallySpacedWaveform>();
            if (this.Subscription is AnalogChannelSubscription) {
                // Only analog messages with short samples are used.
                List<AnalogDeviceMessage<short>> messages = this.GetWavesFromMemory<EventAggregatorMessage>(options, TimespanInMilliseconds).OfType<AnalogDeviceMessage<short>>().ToList();

                foreach (AnalogWaveSelection.SelectionDetails selectionDetails in selection.SelectionList) {

                    equallySpacedWaveform currentWaveform = new equallySpacedWaveform();

                    currentWaveform.Wave = CastAndScaleWave(selectionDetails, GetWaveData(messages, selectionDetails));

                    currentWaveform.ChannelName = selectionDetails.ChannelName;
                    currentWaveform.deltaT = selectionDetails.DeltaT;
                    // The start time comes from the first traced message for every channel; with
                    // no traced messages it is left unset.
                    if (messages.Count > 0) {
                        currentWaveform.Timestamp = messages[0].Timestamps[0];
                    }

                    retData.Add(currentWaveform);
                }

            }

            return retData.ToArray();
        }

        /// <summary>
        /// Concatenates the channel's samples from every message in traced order.
        /// </summary>
        List<short> GetWaveData(List<AnalogDeviceMessage<short>> memMsgs, AnalogWaveSelection.SelectionDetails selectionDetails)
        {
            return memMsgs.SelectMany(x => x.GetChannelData(selectionDetails.subscribedChannel)).ToList();
        }


        double[] CastAndScaleWave(AnalogWaveSelection.SelectionDetails selectionDetails, List<short> waveData)
        {
            // Each sample becomes raw times Gain plus Offset. For example, 100 with Gain 0.5 and
            // Offset -2 gives 48.
            return waveData.ConvertAll(x => (double)x).Select(x => x * selectionDetails.Gain + selectionDetails.Offset).ToArray();
        }


        /// <summary>
        /// Throws for an option value outside the four handled cases.
        /// </summary>
        List<T> GetWavesFromMemory<T>(GetWaveformOptions options, int TimespanInMilliseconds)
        {
            switch (options) {

                case GetWaveformOptions.GetWavesSinceLastCall: {
                        return tracer.GetMessagesSinceLastCall<T>();
                    }
                case GetWaveformOptions.GetWavesAgain: {
                        return tracer.GetMessagesSinceLastCallAgain<T>();
                    }
                case GetWaveformOptions.GetAllWavesStillInMemory: {
                        return tracer.GetMessages<T>();
                    }
                // Only this option uses the timespan argument.
                case GetWaveformOptions.GetWavesByTimespan: {
                        return this.tracer.GetMessages<T>(TimespanInMilliseconds);
                    }
                default: {
                        throw new Exception("Unknown Option.");
                    }
            }
        }
        #endregion

        public void ClearCollectedData()
        {
            tracer.ClearCollectedData();
        }

        public void FinishDatacollection()
        {
            tracer.FinishDatacollection();
        }

        public void ResumeDatacollection()
        {
            tracer.ResumeDatacollection();
        }

        #endregion

    }
}
