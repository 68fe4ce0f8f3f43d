/*
 * Holds a stateful downsampler and the core of a CAN/LIN streaming API. The downsampler keeps
 * every Nth sample and carries its position per key across successive chunks. StartStreaming
 * chains a converter, an optional filter proxy, an ASCII writer, a FileStreamer and a
 * SubscriberComposite. It registers that chain with the singleton subscriber manager and adds one
 * publisher per subscribed device. GetSubscriptionDetails regroups flat parallel arrays into
 * devices by IP address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.EventMessaging;
using MyReadabilityExtensions;
using RENDANOR.EventMessaging.SubscriberManagement;
using RENDANOR.EventMessaging.GenericSubscriber;
using System.Threading;

namespace MesSyStreaming.TestStandInterface
{
    public class InterleavingDownsampler : IDownsampler
    {
        readonly int DownsamplingFactor;

        /// <summary>
        /// Per-key offset into the next chunk, which lets the stride continue seamlessly across
        /// calls.
        /// </summary>
        KeyValuePairMemory<int> memory = new KeyValuePairMemory<int>();

        public InterleavingDownsampler(int DownsamplingFactor)
        {
            this.DownsamplingFactor = DownsamplingFactor;
        }


        /// <summary>
        /// Keeps indices OffsetIn, OffsetIn+factor and so on, and reports where the next chunk must
        /// start. Example with factor 3, 8 samples and OffsetIn 0: indices 0, 3 and 6 are kept. The
        /// remainder is 8 % 3 = 2, so OffsetOut is 1, and global index 9 becomes position 1 of the
        /// next chunk.
        /// </summary>
        public void DownsampleList<T>(ref List<T> data, int OffsetIn, out int OffsetOut)
        {
            int NumberOfSamples = data.Count();

            // A chunk shorter than the pending offset is dropped entirely. For example, offset 5
            // with 3 samples gives an empty list and OffsetOut 2.
            if (OffsetIn >= NumberOfSamples)
            {
                OffsetOut = OffsetIn - NumberOfSamples;
                data = new List<T>();
                return;
            }

            data = DownsampleEnumerable(data, OffsetIn).ToList();
            int RemainingSamples = (NumberOfSamples - OffsetIn) % DownsamplingFactor;
            if (RemainingSamples != 0)
            {
                OffsetOut = DownsamplingFactor - RemainingSamples;
                return;
            }
            OffsetOut = 0;
        }
        private IEnumerable<T> DownsampleEnumerable<T>(List<T> Data, int offset)
        {
            // As an iterator, this throw only happens when ToList enumerates it, and the early
            // return above avoids enumeration entirely.
            if (DownsamplingFactor < 2)
            {
                throw new ArgumentOutOfRangeException();
            }
            for (int i = offset; i <= Data.Count() - 1; i = i + DownsamplingFactor)
            {
                yield return Data[i];
            }
        }
        public void Downsample<T>(string key, ref List<T> data)
        {
            int OffsetIn = memory.Get(key);
            int OffsetOut;
            DownsampleList(ref data, OffsetIn, out OffsetOut);
            memory.Set(key, OffsetOut);
        }
        public void Downsample<T>(string key, ref T[] data)
        {
            List<T> list = data.ToList();
            Downsample(key, ref list);
            data = list.ToArray();
        }
        /// <summary>
        /// The timing and data channels are downsampled independently, each under its own
        /// group+channel key. Each data channel must have the same count as the timing channel both
        /// before and after, otherwise ArgumentException is thrown.
        /// </summary>
        public void Downsample<T>(string Key, ref TdmsWaveformsContainer<T>.ChannelWrapper<DateTime> TimingChannel, ref List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> DataChannels)
        {
            CheckParameter<T>(TimingChannel, DataChannels);
            DownsampleTimingChannel(TimingChannel);
            DownsampleDataChannel<T>(DataChannels);
            CheckParameter<T>(TimingChannel, DataChannels);
        }
        void DownsampleDataChannel<T>(List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> DataChannels)
        {
            foreach (var channel in DataChannels)
            {
                List<T>  newData = channel.Data;
                // The key is group name concatenated with channel name, so every channel keeps its
                // own offset.
                Downsample(channel.ChannelGroupName + channel.ChannelName, ref newData);
                channel.Data = newData;
            }
        }
        void DownsampleTimingChannel<T>(TdmsWaveformsContainer<T>.ChannelWrapper<DateTime> TimingChannel)
        {
            List<DateTime> newTimingChannel = TimingChannel.Data;
            Downsample(TimingChannel.ChannelGroupName + TimingChannel.ChannelName, ref newTimingChannel);
            TimingChannel.Data = newTimingChannel;
        }
        void CheckParameter<T>(TdmsWaveformsContainer<T>.ChannelWrapper<DateTime> TimingChannel, List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> DataChannels)
        {
            int  expectedNumberOfSamples = TimingChannel.Data.Count;

            foreach (var channel in DataChannels)
            {
                if (channel.Data.Count != expectedNumberOfSamples)
                {
                    throw new ArgumentException();
                }
            }
        }
    }

    sealed class CanLinStreamApiCore
    {
        private readonly EventAggregator eventAggregator = EventAggregatorSingleton.Instance;
        private readonly PublisherSubscriberManager manager = PublisherSubscriberManagerSingleton.Instance;

        public CanLinStreamApiCore()
        {
            // Raises the thread pool minimum to 100 worker and 50 I/O completion threads.
            ThreadPool.SetMinThreads(100, 50);
        }

        public string DummyCommand()
        {
            return "CanLinStreamApi";
        }
        public void StartStreaming(string StreamIdentifier, MesSyCanLinSubscriptionDetails SubscriptionDetails, XnetFileWrapper xnetFile, AsciiFileProperties fileProperties, CanLinFilter filter)
        {
            IAsciiConverter converter = new AsciiConverter(fileProperties.FileFormat, xnetFile);
            IFileTypeStrategy asciiStream;

            // The filter proxy is inserted only when a filter exists and at least one of its lists
            // is active.
            if (filter.IsNotNull() && filter.Active())
            {
                asciiStream = new CanLinFilterProxy(new AsciiFileTypeStrategy(converter, SubscriptionDetails, fileProperties.FilePath, fileProperties.MaxFileSize), filter);
            }
            else
            {
                asciiStream = new AsciiFileTypeStrategy(converter, SubscriptionDetails, fileProperties.FilePath, fileProperties.MaxFileSize);
            }

            FileStreamer streamer = new FileStreamer(eventAggregator, asciiStream);
            SubscriberComposite composite = new SubscriberComposite(StreamIdentifier, streamer, SubscriptionDetails);
            manager.AddSubscriber(composite);
            // Publishers come from the subscription held by the composite rather than directly
            // from SubscriptionDetails.
            AddPublisher(composite.GetSubscription<MesSyCanLinSubscriptionDetails>());
        }

        public void AddPublisher(MesSyCanLinSubscriptionDetails subscriptionDetails)
        {
            foreach (var device in subscriptionDetails.SubscribedDevices)
            {
                // Publishers are registered under the device IP plus "_CanLin".
                manager.AddPublisher(device.IpAddress + "_CanLin", new CanLinPublisher(eventAggregator, device.IpAddress, device.Port));
            }
        }
        /// <summary>
        /// Collects source names from a direct CAN/LIN subscription, or from each CAN/LIN
        /// subscription inside an aggregate. Any other subscription type yields an empty array.
        /// </summary>
        public string[] GetCanLinStreamingSourceNames(string StreamIdentifier)
        {
            IGenericSubscriber subscriber;
            manager.GetSubscriber(StreamIdentifier, out subscriber);
            List<string> sourceNames = new List<string>();

            if (subscriber.Subscription is MesSyCanLinSubscriptionDetails)
            {
                foreach (var device in (subscriber.Subscription as MesSyCanLinSubscriptionDetails).SubscribedDevices)
                {
                    foreach (var source in device.SubscribedSources)
                    {
                        sourceNames.Add(source.NameOfStreamingSource);
                    }
                }
            }
            else if (subscriber.Subscription is SubscriptionAggregat)
            {
                foreach (var subscription in (subscriber.Subscription as SubscriptionAggregat).subscriptions)
                {
                    if (subscription is MesSyCanLinSubscriptionDetails)
                    {
                        foreach (var device in (subscription as MesSyCanLinSubscriptionDetails).SubscribedDevices)
                        {
                            foreach (var source in device.SubscribedSources)
                            {
                                sourceNames.Add(source.NameOfStreamingSource);
                            }
                        }
                    }
                }
            }
            return sourceNames.ToArray();
        }
        public void ConfigureTrace(string StreamIdentifier, MesSyCanLinSubscriptionDetails subscriptionDetails, int TracingTimeInSeconds, XnetFileWrapper xnetFile)
        {
            MesSyEventTracer tracer = new MesSyEventTracer(eventAggregator, subscriptionDetails, TracingTimeInSeconds, xnetFile);
            SubscriberComposite composite = new SubscriberComposite(StreamIdentifier, tracer, subscriptionDetails);
            manager.AddSubscriber(composite);
            AddPublisher(subscriptionDetails);
        }
        /// <summary>
        /// Event handler that registers the sending EventMemory as the "StationPanelStream"
        /// subscriber and adds publishers for its devices.
        /// </summary>
        private void StationPanelClientConnected(object a, EventArgs e)
        {
            string streamIdentifier = "StationPanelStream";
            var memory = a as EventMemory;
            var subDetails = memory.Subscription as MesSyCanLinSubscriptionDetails;
            SubscriberComposite composite = new SubscriberComposite(streamIdentifier, memory, subDetails);
            manager.AddSubscriber(composite);
            AddPublisher(memory.Subscription as MesSyCanLinSubscriptionDetails);
        }
        private void StationPanelClientDisconnected(object a, EventArgs e)
        {
            manager.RemovePublisherAndSubscriber("StationPanelStream");
        }
        /// <summary>
        /// Groups the parallel arrays by IP. For example, IPs [B, A, A] sort to [A, A, B], giving
        /// one device for A with two sources and one device for B.
        /// </summary>
        public MesSyCanLinSubscriptionDetails GetSubscriptionDetails(string[] IpAddresses, int[] Ports, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            // Sorts a copy of the IPs as keys so only Ports is reordered, which leaves IpAddresses
            // unsorted for the call that follows.
            Array.Sort(IpAddresses.ToArray(), Ports);
            SortArraysAccordingToIpAddresses(IpAddresses, MicrocontrollerIndexes, ControllerSourcesToStream, NameOfStreamingSource);
            List<MesSyCanLinSubscriptionDetails.SubscribedDevice> subscribedDevices = new List<MesSyCanLinSubscriptionDetails.SubscribedDevice>();
            List<MesSyCanLinSubscriptionDetails.SubscribedSource> subscribedSources;
            MesSyCanLinSubscriptionDetails.SubscribedSource subscribedSource;

            bool moveForward = true;
            int j = 0;
            string firstIpAddress = IpAddresses[j];
            while (moveForward)
            {
                subscribedSources = new List<MesSyCanLinSubscriptionDetails.SubscribedSource>();
                // Collects consecutive entries sharing one IP. The inner break stops j from
                // indexing past the end on the last group.
                while (IpAddresses[j] == firstIpAddress)
                {
                    subscribedSource = new MesSyCanLinSubscriptionDetails.SubscribedSource(MicrocontrollerIndexes[j], ControllerSourcesToStream[j], NameOfStreamingSource[j]);
                    subscribedSources.Add(subscribedSource);
                    ++j;
                    if (j >= IpAddresses.Count())
                    {
                        break;
                    }
                }
                // j-1 is the last entry of the group just read, so the device takes that entry's
                // port.
                subscribedDevices.Add(new MesSyCanLinSubscriptionDetails.SubscribedDevice(IpAddresses[j - 1], Ports[j - 1], subscribedSources));
                if (j >= IpAddresses.Count())
                {
                    break;
                }
                firstIpAddress = IpAddresses[j];
            }
            return new MesSyCanLinSubscriptionDetails(subscribedDevices);
        }
        /// <summary>
        /// The first two sorts key on copies so the IP array stays unsorted for the next sort. The
        /// last sort reorders IpAddresses itself, so it has to run last.
        /// </summary>
        public void SortArraysAccordingToIpAddresses(string[] IpAddresses, int[] MicrocontrollerIndexes, int[] ControllerSourcesToStream, string[] NameOfStreamingSource)
        {
            Array.Sort(IpAddresses.ToArray(), MicrocontrollerIndexes);
            Array.Sort(IpAddresses.ToArray(), ControllerSourcesToStream);
            Array.Sort(IpAddresses, NameOfStreamingSource);
        }
    }
}
