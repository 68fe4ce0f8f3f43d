/*
 * Implements the calls that do not depend on stream type, on top of the process-wide
 * PublisherSubscriberManager singleton. A stream identifier names a subscriber. The runtime type
 * of its subscription gives the stream type, and the first subscribed device or channel gives the
 * key of the publisher that feeds it. Tracing and waveform calls require the subscriber to be a
 * MesSyEventTracer and throw otherwise.
 */
using RENDANOR.EventMessaging;
using RENDANOR.EventMessaging.SubscriberManagement;
using RENDANOR.TDMS;
using System;
using System.Threading;
using MyReadabilityExtensions;
using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    internal sealed class CommonApiCore
    {
        private readonly PublisherSubscriberManager manager = PublisherSubscriberManagerSingleton.Instance;

        public CommonApiCore()
        {
            // Raising the minimums to 100 worker threads and 50 I/O threads lets the .NET thread
            // pool create threads on demand up to those counts instead of adding them gradually.
            ThreadPool.SetMinThreads(workerThreads: 100, completionPortThreads: 50);
        }

        public bool StopStreaming(String StreamIdentifier)
        {
            return manager.RemovePublisherAndSubscriber(StreamIdentifier);
        }

        public StreamType GetStreamType(String StreamIdentifier)
        {
            // The type is read from the subscription's runtime type in the order analog, CAN/LIN,
            // aggregate; any other type throws InvalidCastException.
            manager.GetSubscriber(StreamIdentifier, out IGenericSubscriber subscriber);
            if (subscriber.Subscription is AnalogChannelSubscription)
            {
                return StreamType.Analog;
            }
            else if (subscriber.Subscription is MesSyCanLinSubscriptionDetails)
            {
                return StreamType.CanLin;
            }
            else if (subscriber.Subscription is SubscriptionAggregat)
            {
                return StreamType.Mixed;
            }
            throw new InvalidCastException("Subscription");
        }

        public void WriteTraceToFile(String StreamIdentifier)
        {
            GetSubscriberWithError(StreamIdentifier).WriteTraceToFile<EventAggregatorMessage>();
        }

        public xyWaveform[] GetCanWaveforms(String StreamIdentifier, xyWaveformSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {
            return GetSubscriberWithError(StreamIdentifier).GetCanWaves(selections, options, TimespanInMilliseconds);
        }

        public equallySpacedWaveform[] GetAnalogWaveforms(String StreamIdentifier, AnalogWaveSelection selections, GetWaveformOptions options, int TimespanInMilliseconds)
        {
            return GetSubscriberWithError(StreamIdentifier).GetAnalogWaves(selections, options, TimespanInMilliseconds);
        }

        /// <summary>
        /// There are two distinct failures: an unknown identifier throws a plain Exception, and a
        /// subscriber that is not a MesSyEventTracer throws InvalidCastException.
        /// </summary>
        private MesSyEventTracer GetSubscriberWithError(String StreamIdentifier)
        {
            if (!manager.GetSubscriber(StreamIdentifier, out IGenericSubscriber subscriber))
            {
                throw new Exception("Subscriber not found.");
            }
            if (!(subscriber is MesSyEventTracer))
            {
                throw new InvalidCastException("");
            }
            return subscriber as MesSyEventTracer;
        }

        /// <summary>
        /// Builds the publisher key from the IP address of the first device or channel plus a bus
        /// suffix; for example, a CAN/LIN subscription whose first device has IP "&lt;ip&gt;" gives
        /// "&lt;ip&gt;_CanLin". An aggregate is keyed by its first inner subscription only.
        /// </summary>
        private string GetPublisherKey(string StreamIdentifier)
        {
            manager.GetSubscriber(StreamIdentifier, out IGenericSubscriber subscriber);
            if (subscriber.Subscription is MesSyCanLinSubscriptionDetails)
            {
                return (subscriber.Subscription as MesSyCanLinSubscriptionDetails).SubscribedDevices[0].IpAddress + "_CanLin";
            }
            else if (subscriber.Subscription is AnalogChannelSubscription)
            {
                return (subscriber.Subscription as AnalogChannelSubscription).subscribedChannel[0].IpAddress + "_ANALOG";
            }
            else if (subscriber.Subscription is SubscriptionAggregat)
            {
                SubscriptionAggregat subscriptionAgg = subscriber.Subscription as SubscriptionAggregat;
                if (subscriptionAgg.subscriptions[0] is MesSyCanLinSubscriptionDetails)
                {
                    return (subscriptionAgg.subscriptions[0] as MesSyCanLinSubscriptionDetails).SubscribedDevices[0].IpAddress + "_CanLin";
                }
                else if (subscriptionAgg.subscriptions[0] is AnalogChannelSubscription)
                {
                    return (subscriptionAgg.subscriptions[0] as AnalogChannelSubscription).subscribedChannel[0].IpAddress + "_ANALOG";
                }
                else
                {
                    throw new Exception("Unknown subscription.");
                }                
            }
            else
            {
                throw new Exception("Unknown subscription.");
            }
        }

        /// <summary>
        /// Asks the publisher registered under the derived key for its tick count.
        /// </summary>
        public long GetPublisherTicks(string StreamIdentifier)
        {
            string publisherKey = GetPublisherKey(StreamIdentifier);
            manager.GetPublisher(publisherKey, out IAutomatedPublisher publisher);
            return publisher.GetPublisherTicks();
        }

        public string GetVersionInfo()
        {
            // The result has three lines, each ending in a newline: first this assembly's
            // unqualified DllVersion, then the event-messaging library's, then the TDMS library's.
            var result = DllVersion.GetNameVersionAndDate() + Environment.NewLine;
            result += RENDANOR.EventMessaging.DllVersion.GetNameVersionAndDate() + Environment.NewLine;
            result += RENDANOR.TDMS.DllVersion.GetNameVersionAndDate() + Environment.NewLine;
            return result;
        }
    }
}
