/*
 * Keeps a sample only when at least one period has passed since the last kept sample. For each key
 * it remembers the earliest time of the next kept sample, so consecutive calls continue without a
 * restart. Both overloads first choose indices from the timestamps and then pick the same indices
 * from every data channel. Before and after, they check that each channel matches the timestamp
 * count and throw ArgumentException otherwise.
 */
using System;
using MyReadabilityExtensions;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.EventMessaging.GenericSubscriber;

namespace MesSyStreaming.TestStandInterface
{
    public class TimeBasedDownsampler : IDownsampler
    {
        readonly TimeSpan period;
        
        /// <summary>
        /// Stores time for data channel respective for given keys.
        /// Needed because the function doesn't know, if there have been
        /// earlier calls thus if there is already given a channel a key.
        /// </summary>
        KeyValuePairMemory<DateTime> NextMatchMemory;

        public TimeBasedDownsampler(int TimespanMilliseconds)
        {
            this.period = TimeSpan.FromMilliseconds(TimespanMilliseconds);
            // MinValue as the default means the first sample seen for a new key is always kept.
            NextMatchMemory = new KeyValuePairMemory<DateTime>(DateTime.MinValue);
        }

        public void Downsample<T>(string key, ref List<DateTime> times, ref List<T[]> data)
        {
            CheckParameter(times, data);
            this.DownsampleTimes(key, ref times, out var indices);
            this.DownsampleData(ref data, indices);
            CheckParameter(times, data);
        }

        void CheckParameter<T>(List<DateTime> times, List<T[]> data)
        {
            int length_times = times.Count;
            foreach (var channel in data)
            {
                if (channel.Length != length_times)
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Example with a 100 ms period and times 0, 40, 100, 150, 210 ms: 0 is kept (next 100), 40
        /// skipped, 100 kept (next 200), 150 skipped, 210 kept (next 310). Indices 0, 2 and 4 are
        /// returned and 310 ms is stored for the key. A zero period keeps every sample.
        /// </summary>
        public void DownsampleTimes(string key, ref List<DateTime> times, out List<int> matchingIndices)
        {
            matchingIndices = new List<int>();

            DateTime NextMatch = NextMatchMemory.Get(key); 

            List<DateTime> DownsampledTimes = new List<DateTime>();
            int index = 0;

            foreach (var time in times)
            {
                if (NextMatch <= time)
                {
                    DownsampledTimes.Add(time);
                    NextMatch = time + period;
                    matchingIndices.Add(index);
                }
                index += 1;
            }

            NextMatchMemory.Set(key, NextMatch);
            times = DownsampledTimes;
        }

        /// <summary>
        /// Replaces the Data of the passed wrapper itself, so the caller's timing channel object
        /// holds the reduced list.
        /// </summary>
        void DownsampleTimingChannel<T>(string Key, TdmsWaveformsContainer<T>.ChannelWrapper<DateTime> TimingChannel, out List<int> matchingIndices)
        {
            var time = TimingChannel.Data;
            DownsampleTimes(Key, ref time, out matchingIndices);
            TimingChannel.Data = time;
        }

        void DownsampleData<T>(ref List<T[]> data, List<int> matchingIndices)
        {
            List<T[]> result = new List<T[]>();
            foreach (var channel in data)
            {
                result.Add(DownsampleArray(channel, matchingIndices));
            }
            data = result;
        }

        T[] DownsampleArray<T>(T[] data, List<int> indices)
        {
            return  DownsampleList(data.ToList(), indices).ToArray();
        }

        /// <summary>
        /// Indices are taken in list order, so the output follows the order of the index list.
        /// </summary>
        List<T> DownsampleList<T>(List<T> data, List<int> indices)
        { //gefährlich: wenn indices nicht ordentlich ist geht das schief
            List<T> result = new List<T>();
            foreach (int index in indices)
            {
                result.Add(data[index]);
            }
            return result;
        }

        public void Downsample<T>(string Key, ref TdmsWaveformsContainer<T>.ChannelWrapper<DateTime> TimingChannel, ref List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> DataChannels)
        {
            CheckParameter(TimingChannel, DataChannels);
            this.DownsampleTimingChannel(Key, TimingChannel, out var indices);
            this.DownsampleDataChannel(ref DataChannels, indices);
            CheckParameter(TimingChannel, DataChannels);
        }

        /// <summary>
        /// Each wrapper's Data is swapped in place, and the list keeps the same wrapper objects.
        /// </summary>
        void DownsampleDataChannel<T>(ref List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> DataChannels, List<int> matchingIndices)
        {
            var tmpData = DataChannels;
            foreach (var channel in tmpData)
            {
                var data = channel.Data;
                channel.Data = DownsampleList(data, matchingIndices);
            }
            DataChannels = tmpData;
        }

        void CheckParameter<T>(TdmsWaveformsContainer<T>.ChannelWrapper<DateTime> TimingChannel, List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> DataChannels)
        {
            int length_TimingChannel = TimingChannel.Data.Count();
            foreach (var data in DataChannels)
            {
                if (data.Data.Count() != length_TimingChannel)
                    throw new ArgumentException();
            }
        }
        
    }
}
