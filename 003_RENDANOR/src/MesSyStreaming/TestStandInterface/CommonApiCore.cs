/*
 * Provides the stream-level operations behind the public API: stopping a stream, reporting its
 * type, running trace actions, fetching waveforms, writing trace files, and reading publisher
 * ticks and version text. Each method finds the stream by its identifier in the shared
 * PublisherSubscriberManager singleton, so stream state lives there and not in this class. Trace
 * calls go through GetSubscriberWithError, so they only work on streams whose subscriber is a
 * MesSyEventTracer. Reading publisher ticks needs a second lookup, which builds a publisher key
 * from the subscription's first device address.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging.SubscriberManagement;
using RENDANOR.TDMS;
using System;
using System.Threading;

namespace MesSyStreaming.TestStandInterface
{
    /// <summary>
    /// This Api is used by all parties, such that the TestStand, Leanpresso.
    /// </summary>
    internal sealed class CommonApiCore
    {
        /// <summary>
        /// The manager is shared with every other user of the singleton, so streams registered
        /// elsewhere can be found here by identifier.
        /// </summary>
        private readonly PublisherSubscriberManager manager = PublisherSubscriberManagerSingleton.Instance;

        /// <summary>
        /// SetMinThreads changes the process-wide thread pool minimum to 100 worker threads and 50
        /// I/O completion threads, so creating an instance affects every pool user in the process.
        /// </summary>
        public CommonApiCore()
        {
            // This API is used by multiple clients (Test stand, leanpresso, etc).
            //
            // The received TCP / UDP data streams are passed to a callback function (OnData).
            // If OnData takes too long, resulting in too much api function calls, too many threads can be opened, eventually resulting in a system crash.
            //
            // To make the application more stable, thread re - use is strongly advised. Typ of default thread pool is 8*CpuCount, which is relatively low for this use case.
            // To resolve the above issue, we want to use a higher thread limit.
            ThreadPool.SetMinThreads(100, 50);

        }


        public bool StopStreaming(string StreamIdentifier)
        {
            return this.manager.RemovePublisherAndSubscriber(StreamIdentifier);

        }


        public StreamType GetStreamType(string StreamIdentifier)
        {

            manager.GetSubscriber(StreamIdentifier, out IGenericSubscriber sub);
            // Maps the subscription's runtime type to a StreamType: analog, CAN/LIN, or an
            // aggregate reported as Mixed. Any other type reaches the throw below.
            if (sub.Subscription is AnalogChannelSubscription) return StreamType.Analog;
            else if (sub.Subscription is MesSyCanLinSubscriptionDetails) return StreamType.CanLin;
            else if (sub.Subscription is SubscriptionAggregat) return StreamType.Mixed;
            throw new InvalidCastException("Subscription");



        }

        /// <summary>
        /// The file format strategy is passed straight to the tracer, which writes its collected
        /// EventAggregatorMessage data. A stream that is not a tracer fails in
        /// GetSubscriberWithError before any file work starts.
        /// </summary>
        public void WriteTraceToFile(string StreamIdentifier, IFileTypeStrategy fileWritter)
        {
            MesSyEventTracer eventTracer = GetSubscriberWithError(StreamIdentifier);
            eventTracer.WriteTraceToFile<EventAggregatorMessage>(fileWritter);

        }

        public void TraceAction(string StreamIdentifier, TraceActions Action)
        {
            MesSyEventTracer eventTracer = GetSubscriberWithError(StreamIdentifier);
            // Each listed TraceActions value maps to one tracer call. Any other value throws
            // InvalidCastException instead of being ignored.
            switch (Action)
            {
                case TraceActions.FinishDataCollection: eventTracer.FinishDatacollection(); break;
                case TraceActions.ResumeDatacollection: eventTracer.ResumeDatacollection(); break;
                case TraceActions.ClearCollectedData: eventTracer.ClearCollectedData(); break;
                default: throw new InvalidCastException();
            }
        }

        /// <summary>
        /// The selection, options and timespan go unchanged to the tracer, here and in the analog
        /// variant below; this layer only resolves the stream.
        /// </summary>
        public xyWaveform[] GetCanWaveforms(string StreamIdentifier, xyWaveformSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {
            MesSyEventTracer eventTracer = GetSubscriberWithError(StreamIdentifier);
            return eventTracer.GetCanWaves(selections, options, TimespanInMilliseconds);
        }

        public equallySpacedWaveform[] GetAnalogWaveforms(string StreamIdentifier, AnalogWaveSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {

            MesSyEventTracer eventTracer = GetSubscriberWithError(StreamIdentifier);
            return eventTracer.GetAnalogWaves(selections, options, TimespanInMilliseconds);
        }



        #region Auxiliary







        /// <summary>
        /// There are two distinct failures: an unknown identifier throws a plain Exception, and a
        /// known stream whose subscriber is not a MesSyEventTracer throws InvalidCastException.
        /// </summary>
        private MesSyEventTracer GetSubscriberWithError(string StreamIdentifier)
        {

            if (!manager.GetSubscriber(StreamIdentifier, out IGenericSubscriber iSubscriber))
            {
                throw new Exception("Subscriber not found.");
            }

            if (!(iSubscriber is MesSyEventTracer))
            {
                throw new InvalidCastException("");
            }


            return iSubscriber as MesSyEventTracer;

        }



        #endregion

        #region Versions

        /// <summary>
        /// Builds the key as the IP address of the first subscribed device or channel plus a
        /// suffix. For example, a CAN/LIN stream whose first device has address A gives the key A +
        /// "_CanLin", and an analog stream gives A + "_ANALOG".
        /// </summary>
        private string GetPublisherKey(string StreamIdentifier)
        {
            manager.GetSubscriber(StreamIdentifier, out var subscriber);
            if (subscriber.Subscription is MesSyCanLinSubscriptionDetails canSub)
            {
                var ip = canSub.SubscribedDevices[0].IpAddress;
                return ip + "_CanLin";
            }

            if (subscriber.Subscription is AnalogChannelSubscription)
            {
                AnalogChannelSubscription analogSub = (subscriber.Subscription as AnalogChannelSubscription);
                var ip = analogSub.subscribedChannel[0].IpAddress;
                return ip + "_ANALOG";
            }

            // An aggregate is keyed by its first inner subscription alone, so later entries in it
            // do not affect the key.
            if (subscriber.Subscription is SubscriptionAggregat)
            {
                SubscriptionAggregat aggregatSub = (subscriber.Subscription as SubscriptionAggregat);
                if (aggregatSub.subscriptions[0] is MesSyCanLinSubscriptionDetails)
                {

                    MesSyCanLinSubscriptionDetails canLinSub = (aggregatSub.subscriptions[0] as MesSyCanLinSubscriptionDetails);
                    var ip = canLinSub.SubscribedDevices[0].IpAddress;
                    return ip + "_CanLin";
                }

                if (aggregatSub.subscriptions[0] is AnalogChannelSubscription)
                {


                    AnalogChannelSubscription analogSub = (aggregatSub.subscriptions[0] as AnalogChannelSubscription);
                    var ip = analogSub.subscribedChannel[0].IpAddress;
                    return ip + "_ANALOG";
                }

                throw new Exception("Unknown subscription.");
            }

            throw new Exception("Unknown subscription.");

        }

        public long GetPublisherTicks(string StreamIdentifier)
        {
            string Key = GetPublisherKey(StreamIdentifier);
            manager.GetPublisher(Key, out var publisher);
            return publisher.GetPublisherTicks();
        }


        /// <summary>
        /// Returns all versions of all loaded assemblies.
        /// </summary>
        public string GetVersionInfo()
        {
            // Concatenates name, version and date for three assemblies (this one, EventMessaging
            // and TDMS), each on its own line ending in a newline.
            string StreamingInterface = DllVersion.GetNameVersionAndDate() + Environment.NewLine;
            string Streaming = RENDANOR.EventMessaging.DllVersion.GetNameVersionAndDate() + Environment.NewLine;
            string TDMs = RENDANOR.TDMS.DllVersion.GetNameVersionAndDate() + Environment.NewLine;

            return StreamingInterface + Streaming + TDMs;
        }

        #endregion



    }
}
