/*
 * Sets up streaming and tracing sessions. Each Start method turns the caller's subscription lists
 * into subscription objects and builds a sink for them: a FileStreamer over a file-type strategy,
 * or a MesSyEventTracer. It wraps the sink and the subscription in a SubscriberComposite keyed by
 * the stream identifier, registers that with the manager, then registers a publisher for each
 * subscribed device. The aggregator and manager come from process-wide singletons, so every
 * session started here shares them with all other users of those instances.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging.SubscriberManagement;
using System.Threading;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class AnalogStreamApiCore
    {
        /// <summary>
        /// Every publisher and sink created in this class is given this same aggregator instance.
        /// </summary>
        private readonly EventAggregator eventAggregator = EventAggregatorSingleton.Instance;
        private readonly PublisherSubscriberManager manager = PublisherSubscriberManagerSingleton.Instance;

        public AnalogStreamApiCore()
        {            
            // Raises the thread pool minimum to 100 worker and 50 I/O completion threads, so below
            // these counts the pool creates threads on demand instead of throttling their
            // creation. The setting is process-wide and is applied again by each new instance.
            ThreadPool.SetMinThreads(100, 50);
        }

        public void StartFileStreaming(string StreamIdentifier, AnalogSubscriptionList subscription, TdmsFileDefinitionWrapper tdmsFileDescription)
        {
            var AnalogMessageSubscription = new AnalogChannelSubscription(subscription.subscribedSources);
            var tdmsFileWriter = new FileStreamer(eventAggregator, new TdmsFileTypeStrategy(AnalogMessageSubscription, tdmsFileDescription.fileDescription));
            var subscriptionComposite = new SubscriberComposite(StreamIdentifier, tdmsFileWriter, AnalogMessageSubscription);
            manager.AddSubscriber(subscriptionComposite);
            AddPublisher(AnalogMessageSubscription);
        }

        /// <summary>
        /// Messages pass through a chain before reaching the file. FileStreamer hands them to
        /// CanTdmsConverterProxy, which turns CAN/LIN bundles into TDMS waveforms and forwards
        /// everything to DownsamplerProxy, which wraps the plain analog TDMS strategy. The
        /// composite subscribes to the analog and CAN sources through one SubscriptionAggregat.
        /// </summary>
        public void StartMixedStream(string StreamIdentifier, TdmsFileDefinitionWrapper tdmsFile, TdmsMapping mapping, AnalogSubscriptionList analogSubscription, MesSyCanLinSubscriptionDetails canSubscription, XnetFileWrapper xnetFile, DownsamplerProxy.InitProperties Downsampling)
        {
            var AnalogMessageSubscription = new AnalogChannelSubscription(analogSubscription.subscribedSources);
            var mixedSubscription = new SubscriptionAggregat();
            mixedSubscription.Add(AnalogMessageSubscription);
            mixedSubscription.Add(canSubscription);
            var basicTdmsTypeStrategy = new TdmsFileTypeStrategy(AnalogMessageSubscription, tdmsFile.fileDescription);
            var downsampling = new DownsamplerProxy(Downsampling, basicTdmsTypeStrategy, AnalogMessageSubscription);
            var canConverter = new CanTdmsConverterProxy(xnetFile, mapping, canSubscription, downsampling);
            var tdmsFileWriter = new FileStreamer(eventAggregator, canConverter);
            var subscriptionComposite = new SubscriberComposite(StreamIdentifier, tdmsFileWriter, mixedSubscription);
            manager.AddSubscriber(subscriptionComposite);
            AddPublisher(canSubscription);
            AddPublisher(AnalogMessageSubscription);
        }

        public void StartMixedTrace(string StreamIdentifier, AnalogSubscriptionList analogSubscription, MesSyCanLinSubscriptionDetails canSubscription, XnetFileWrapper xnetFile, int TracingTimeInSeconds)
        {
            var AnalogMessageSubscription = new AnalogChannelSubscription(analogSubscription.subscribedSources);
            var mixedSubscription = new SubscriptionAggregat();
            mixedSubscription.Add(AnalogMessageSubscription);
            mixedSubscription.Add(canSubscription);
            // Unlike StartTrace, this passes the Xnet file description to the tracer along with
            // the time limit.
            var tdmsFileWriter = new MesSyEventTracer(eventAggregator, mixedSubscription, TracingTimeInSeconds, xnetFile);
            var subscriptionComposite = new SubscriberComposite(StreamIdentifier, tdmsFileWriter, mixedSubscription);
            manager.AddSubscriber(subscriptionComposite);
            AddPublisher(canSubscription);
            AddPublisher(AnalogMessageSubscription);
        }

        /// <summary>
        /// The publisher key is the device address plus a suffix, so the port is not part of it.
        /// Two devices at the same address but on different ports give the same key, and the
        /// manager decides how a repeated key is handled.
        /// </summary>
        private void AddPublisher(MesSyCanLinSubscriptionDetails subscriptionDetails)
        {
            foreach (var src in subscriptionDetails.SubscribedDevices)
            {
                manager.AddPublisher(src.IpAddress + "_CanLin", new CanLinPublisher(eventAggregator, src.IpAddress, src.Port));
            }
        }

        /// <summary>
        /// Runs once per subscribed channel, so several channels on one device produce the same key
        /// repeatedly. The _ANALOG suffix keeps this key distinct from a CAN/LIN publisher on the
        /// same address.
        /// </summary>
        private void AddPublisher(AnalogChannelSubscription AnalogMessageSubscription)
        {
            foreach (var src in AnalogMessageSubscription.subscribedChannel)
            {
                manager.AddPublisher(src.IpAddress + "_ANALOG", new AnalogPublisher(eventAggregator, src.IpAddress, src.Port));
            }
        }

        public void StartTrace(string StreamIdentifier, AnalogSubscriptionList subscription, int TracingTimeInSeconds)
        {
            var AnalogMessageSubscription = new AnalogChannelSubscription(subscription.subscribedSources);
            var tdmsFileWriter = new MesSyEventTracer(eventAggregator, AnalogMessageSubscription, TracingTimeInSeconds, null);
            var subscriptionComposite = new SubscriberComposite(StreamIdentifier, tdmsFileWriter, AnalogMessageSubscription);
            manager.AddSubscriber(subscriptionComposite);
            AddPublisher(AnalogMessageSubscription);
        }
    }
}
