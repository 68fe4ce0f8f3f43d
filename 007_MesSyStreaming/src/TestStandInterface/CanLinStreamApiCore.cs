/*
 * Sets up CAN/LIN streaming and tracing sessions by wiring converters, file strategies and
 * consumers into subscribers and publishers held in two process-wide singletons. Each session
 * entry point builds an ASCII converter and file strategy, wraps the consumer in a
 * SubscriberComposite under the caller's identifier, registers it with the manager, and then
 * registers one publisher per subscribed device, always in that order. GetSubscriptionDetails
 * turns the caller's parallel arrays into the subscription object these entry points take,
 * grouping rows by IP address. The station panel handlers add and remove a subscriber under one
 * fixed identifier.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.EventMessaging.SubscriberManagement;
using MyReadabilityExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace MesSyStreaming.TestStandInterface
{
    /// <summary>
    /// Description: Implements the used api.
    /// </summary>
    internal sealed class CanLinStreamApiCore
    {
        /// <summary>
        /// Process-wide instance passed to every streamer, tracer and publisher built here, so they
        /// all share one message hub.
        /// </summary>
        private readonly EventAggregator eventAggregator = EventAggregatorSingleton.Instance;
        private readonly PublisherSubscriberManager manager = PublisherSubscriberManagerSingleton.Instance;
        
        public CanLinStreamApiCore()
        {
            // Raises the pool's minimum to 100 worker and 50 I/O completion threads, so up to
            // those counts the pool creates threads on demand instead of throttling their
            // creation. The setting is process-wide and is applied again on each construction.
            ThreadPool.SetMinThreads(100, 50);
        }

        #region Client connection
        public string DummyCommand()
        {
            return "CanLinStreamApi";
        }
        #endregion


        #region Client streaming
        public void StartStreaming(string StreamIdentifier, MesSyCanLinSubscriptionDetails SubscriptionDetails, XnetFileWrapper xnetFile, AsciiFileProperties fileProperties, CanLinFilter filter)
        {
            IAsciiConverter converter = new AsciiConverter(fileProperties.FileFormat, xnetFile);
            IFileTypeStrategy strategy;
            // A null or inactive filter leaves the plain ASCII strategy. Otherwise the proxy wraps
            // the same strategy together with the filter.
            if (filter.IsNotNull()&&filter.Active())
            {
                strategy = new CanLinFilterProxy(new AsciiFileTypeStrategy(converter, SubscriptionDetails, fileProperties.FilePath, fileProperties.MaxFileSize),filter);
            }
            else
            {
                strategy = new AsciiFileTypeStrategy(converter, SubscriptionDetails, fileProperties.FilePath, fileProperties.MaxFileSize);
            }
            FileStreamer fileStreamer = new FileStreamer(eventAggregator, strategy);
            SubscriberComposite subscriberComposite = new SubscriberComposite(StreamIdentifier, fileStreamer, SubscriptionDetails);

            manager.AddSubscriber(subscriberComposite);
            // Publishers are taken from the subscription as stored in the composite, and only
            // after the subscriber has been registered.
            AddPublisher(subscriberComposite.GetSubscription<MesSyCanLinSubscriptionDetails>());
        }

        public void AddPublisher(MesSyCanLinSubscriptionDetails subscriptionDetails)
        {
            foreach (var s in subscriptionDetails.SubscribedDevices)
            {
                manager.AddPublisher($"{s.IpAddress}_{"CanLin"}", new MesSyCanLinPublisherAutom(eventAggregator, s.IpAddress, s.Port));
            }
        }

        public string[] GetCanLinStreamingSourceNames(string StreamIdentifier)
        {
            IGenericSubscriber subscriber;
            // The subscription found may be a single CAN/LIN subscription or an aggregate of
            // several.
            manager.GetSubscriber(StreamIdentifier, out subscriber);
            List<string> sourceNames = new List<string>();

            // Names come from every device of a direct subscription, or from each CAN/LIN member
            // of an aggregate. Any other subscription type gives an empty array.
            if (subscriber.Subscription is MesSyCanLinSubscriptionDetails)
            {
                foreach (var d in (subscriber.Subscription as MesSyCanLinSubscriptionDetails).SubscribedDevices)
                {
                    foreach (var s in d.SubscribedSources)
                    {
                        sourceNames.Add(s.NameOfStreamingSource);
                    }
                }
            }
            else if(subscriber.Subscription is SubscriptionAggregat)
            {
                foreach (var sub  in (subscriber.Subscription as SubscriptionAggregat).subscriptions)
                {
                    if (sub is MesSyCanLinSubscriptionDetails)
                    {
                        foreach (var d in (sub as MesSyCanLinSubscriptionDetails).SubscribedDevices)
                        {
                            foreach (var s in d.SubscribedSources)
                            {
                                sourceNames.Add(s.NameOfStreamingSource);
                            }
                        }
                    }
                }
            }
            return sourceNames.ToArray();
        }
        #endregion


        #region Client trace
        public void ConfigureTrace(string StreamIdentifier, XnetFileWrapper xnetFiles, MesSyCanLinSubscriptionDetails subscriptionDetails, int fileFormat, string filename, int maxFileSize, int TracingTimeInSeconds)
        {
            // Differs from the next overload only in taking format, path and size as separate
            // values; the int is cast to AsciiFileFormat.
            IAsciiConverter converter = new AsciiConverter((AsciiFileFormat)fileFormat, xnetFiles);
            // Unlike StartStreaming, tracing applies no filter, and the consumer is a tracer that
            // also receives TracingTimeInSeconds and the xnet file.
            MesSyEventTracer tracer = new MesSyEventTracer(eventAggregator, 
                                                           subscriptionDetails, 
                                                           TracingTimeInSeconds, 
                                                           new AsciiFileTypeStrategy(converter, subscriptionDetails, filename, maxFileSize),
                                                           xnetFiles);
            SubscriberComposite subscriberComposite = new SubscriberComposite(StreamIdentifier, tracer, subscriptionDetails);
            manager.AddSubscriber(subscriberComposite);
            AddPublisher(subscriptionDetails);
        }

        public void ConfigureTrace(string StreamIdentifier, XnetFileWrapper xnetFile, MesSyCanLinSubscriptionDetails subscriptionDetails, AsciiFileProperties fileProperties, int TracingTimeInSeconds)
        {
            IAsciiConverter converter = new AsciiConverter(fileProperties.FileFormat, xnetFile);
            MesSyEventTracer tracer = new MesSyEventTracer(eventAggregator, subscriptionDetails, TracingTimeInSeconds, new AsciiFileTypeStrategy(converter, subscriptionDetails, fileProperties.FilePath, fileProperties.MaxFileSize), xnetFile);
            SubscriberComposite subscriberComposite = new SubscriberComposite(StreamIdentifier, tracer, subscriptionDetails);
            manager.AddSubscriber(subscriberComposite);
            AddPublisher(subscriptionDetails);
        }
        #endregion

        #region station panel

        private void StationPanelClientConnected(object a, EventArgs e)
        {

            // Shared with StationPanelClientDisconnected, which removes the publisher and
            // subscriber by this same name.
            var Identifier = "StationPanelStream";
            // Get memory
            var eventMemory = a as EventMemory;
            // The sender must be an EventMemory whose subscription is a CAN/LIN subscription. The
            // memory itself becomes the consumer in the composite.
            var subscriptionInfo = eventMemory.Subscription as MesSyCanLinSubscriptionDetails;

            SubscriberComposite subscriberComposite = new SubscriberComposite(Identifier, eventMemory, subscriptionInfo);
            manager.AddSubscriber(subscriberComposite);
            AddPublisher((eventMemory.Subscription as MesSyCanLinSubscriptionDetails));
        }

        private void StationPanelClientDisconnected(object a, EventArgs e)
        {
            manager.RemovePublisherAndSubscriber("StationPanelStream");
        }
        #endregion




        #region Subscription Helpers
        public MesSyCanLinSubscriptionDetails GetSubscriptionDetails(string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            // Sorts a copy of IpAddresses as keys and reorders Ports in place to match. The
            // original stays unsorted so the following calls can use it as keys again.
            Array.Sort(IpAddresses.ToArray(), Ports);
            SortArraysAccordingToIpAddresses(IpAddresses, MicrocontrollerIndexes, ControllerSourcesToStream, NameOfStreamingSource);
            // Create the deivce.
            List<MesSyCanLinSubscriptionDetails.SubscribedDevice> devices = new List<MesSyCanLinSubscriptionDetails.SubscribedDevice>();


            List<MesSyCanLinSubscriptionDetails.SubscribedSource> toAdd;
            // upack it to the struct we need
            bool goOn = true;
            int i = 0;
            // An empty IpAddresses array throws here.
            string ipAdress = IpAddresses[i];
            while (goOn) // Wir gehen über die liste solange wir nicht ganz durch gegangen sind
            {
                // For each found ipAdress. create a new Subscription
                toAdd = new List<MesSyCanLinSubscriptionDetails.SubscribedSource>();
                
                while (IpAddresses[i] == ipAdress)
                { // fill this subscription
                    MesSyCanLinSubscriptionDetails.SubscribedSource toAppend = new MesSyCanLinSubscriptionDetails.SubscribedSource(MicrocontrollerIndexes[i], ControllerSourcesToStream[i], NameOfStreamingSource[i]);
                    toAdd.Add(toAppend);
                    i++;
                    // Stops at the end of the arrays before IpAddresses[i] would be read out of
                    // range.
                    if(i >= IpAddresses.Count())
                    {
                        break;
                    }
                }
                // Create the subscription which shoudld be most common
                devices.Add(new MesSyCanLinSubscriptionDetails.SubscribedDevice(IpAddresses[i-1],
                                                                                Ports[i-1],
                                                                                toAdd));

                // Each device takes its port from the last row of its group, Ports[i-1], so only
                // that row's port is kept. This break ends the walk after the last group.
                if (i>=IpAddresses.Count())
                {
                    break;
                }

                ipAdress = IpAddresses[i];
            }
            return new MesSyCanLinSubscriptionDetails(devices);
        }

        public void SortArraysAccordingToIpAddresses(string[] IpAddresses, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            Array.Sort(IpAddresses.ToArray(), MicrocontrollerIndexes);
            Array.Sort(IpAddresses.ToArray(), ControllerSourcesToStream);
            // IpAddresses is sorted in place only in this last call. Sorting it earlier would
            // leave the remaining arrays keyed by addresses that are already sorted, so they would
            // not be reordered.
            Array.Sort(IpAddresses, NameOfStreamingSource);
        }
        #endregion
    }
}
