/*
 * Accumulates sample data per channel group and channel pair as a message that can be written to
 * TDMS. Waveforms of type T go in one list and DateTime timing channels in another. Adding data
 * for a pair that already exists appends to that pair's data instead of creating a second entry,
 * through the extension methods at the end. AppendToTdms writes all waveforms in one
 * AppendWaveforms call and then each timing channel separately. Most members take the container
 * lock, and each ChannelWrapper guards its data with its own lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyReadabilityExtensions;
using TdmsSupportedDataTypes = RENDANOR.TDMS.ReadWrite.TdmsSupportedDataTypes;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// A proxy channel for holding a bunch of waveforms with the same channel data type.
    /// </summary>
    /// <typeparam name="T">Datatype for both, tdms- and waveform-datatype</typeparam>
    public class TdmsWaveformsContainer<T> : EventAggregatorMessage, ISupportTdms
    {
        /// <summary>
        /// Each group and channel pair should appear here at most once, because GetWaveform uses
        /// Single and throws when a pair matches twice.
        /// </summary>
        private readonly List<ChannelWrapper<T>> Waveforms = new List<ChannelWrapper<T>>();
        private readonly List<ChannelWrapper<DateTime>> TimingChannel = new List<ChannelWrapper<DateTime>>();
        private readonly object syncLock = new object();

        public TdmsWaveformsContainer(IPublicationDetails publication)
        {
            publicationDetails = publication;
        }

        public void AddWaveform(string ChannelGroupName, string ChannelName, T[] Data, TdmsSupportedDataTypes DataType)
        {
            lock (syncLock)
            {
                Data.EmptyCheck();
                // Example: adding ("G", "A", [1, 2]) and then ("G", "A", [3]) leaves one wrapper
                // for G/A that holds [1, 2, 3].
                Waveforms.Append(ChannelGroupName, ChannelName, Data, DataType);
            }
        }

        public void AddWaveforms(List<ChannelWrapper<T>> waveforms)
        {
            lock (syncLock)
            {
                // Adds new wrappers directly and merges data into an existing wrapper
                // with the same group/channel pair.
                foreach (var waveform in waveforms)
                {
                    if (Waveforms.Contains<T, T>(waveform.ChannelGroupName, waveform.ChannelName))
                    {
                        Waveforms.GetWaveform<T, T>(waveform.ChannelGroupName, waveform.ChannelName).Append(waveform.GetData());
                    }
                    else
                    {
                        // Stores the caller's wrapper object itself, so later changes made through
                        // other references to it show up here.
                        Waveforms.Add(waveform);
                    }
                }
            }
        }


        public void AddTimingChannel(string ChannelGroupName, string ChannelName, DateTime[] Data)
        {
            lock (syncLock)
            {
                Data.EmptyCheck();
                // Timing channels are always stored with the DateTime data type.
                TimingChannel.Append(ChannelGroupName, ChannelName, Data, TdmsSupportedDataTypes.DateTime);
            }
        }

        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            lock (syncLock)
            {
                if (Waveforms.Count > 0)
                {
                    var waves = GetWaves();
                    // Each wave carries a copy of its wrapper's data, taken under that wrapper's
                    // lock.
                    tdmsWriter.AppendWaveforms<T>(waves);
                }

                if (TimingChannel.Count > 0)
                {
                    foreach (var timer in TimingChannel)
                    {
                        tdmsWriter.AppendDataToChannel(timer.ChannelGroupName, timer.ChannelName, timer.GetData(), TdmsSupportedDataTypes.DateTime);
                    }
                }
            }
        }

        public bool IsNotEmpty()
        {
            lock (syncLock)
            {
                // True only when both lists have at least one entry, so a container that holds
                // only waveforms reports false.
                return Waveforms.Count > 0 && TimingChannel.Count > 0;
            }
        }

        public bool Contains(string ChannelGroupName, string ChannelName)
        {
            lock (syncLock)
            {
                // Finds the first matching wrapper and then checks whether the list holds it; with
                // no match, the lookup yields null.
                return Waveforms.Contains(Waveforms.Where(x => x.ChannelGroupName == ChannelGroupName && x.ChannelName == ChannelName).FirstOrDefault());
            }
        }

        public List<Tuple<string, string>> GetGroupAndChannelNames()
        {
            lock (syncLock)
            {
                var result = new List<Tuple<string, string>>();
                foreach (var waveform in Waveforms)
                {
                    result.Add(new Tuple<string, string>(waveform.ChannelGroupName, waveform.ChannelName));
                }
                return result;
            }
        }

        public ChannelWrapper<T> GetChannel(string ChannelGroupName, string ChannelName)
        {
            lock (syncLock)
            {
                // Returns null when no wrapper matches.
                return Waveforms.Where(x => x.ChannelGroupName == ChannelGroupName && x.ChannelName == ChannelName).FirstOrDefault();
            }
        }

        public List<ChannelWrapper<T>> GetAllChannel(string ChannelGroupName)
        {
            lock (syncLock)
            {
                return Waveforms.Where(x => x.ChannelGroupName == ChannelGroupName).ToList();
            }
        }

        public List<T> GetChannelValues(string ChannelGroupName, string ChannelName)
        {
            lock (syncLock)
            {
                // The same thread re-enters the lock on this object, so the nested call does not
                // block.
                var chnl = GetChannel(ChannelGroupName, ChannelName);
                if (chnl.IsNotNull())
                {
                    // Returns a new list built from a copy of the data, so the caller can change
                    // it without affecting the wrapper; null means there is no such channel.
                    return chnl.GetData().ToList();
                }
                return null;
            }
        }

        public DateTime[] GetTimingChannelValues(string ChannelGroupName)
        {
            lock (syncLock)
            {
                // First throws InvalidOperationException when the group has no timing channel,
                // whereas GetTimingChannel returns null instead.
                return TimingChannel.Where(x => x.ChannelGroupName == ChannelGroupName).First().GetData();
            }
        }

        /// <summary>
        /// Reads the group names under the lock.
        /// </summary>
        public List<string> GetGroupNames()
        {
            lock (syncLock)
            {
                return this.Waveforms.Select(x => x.ChannelGroupName).Distinct().ToList();
            }
        }

        private List<Waveform> GetWaves()
        {
            lock (syncLock)
            {
                var waveformList = new List<Waveform>();
                foreach (var waveform in Waveforms)
                {
                    waveformList.Add(waveform.GetWave());
                }
                return waveformList;
            }
        }

        /// <summary>
        /// Writes nothing, so the adapter's first-message step adds no properties for this message
        /// type.
        /// </summary>
        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
        }

        public List<ChannelWrapper<T>> GetAllWaveforms()
        {
            // Returns the internal list itself without taking the lock, so changes made to it
            // alter what AppendToTdms writes.
            return Waveforms;
        }

        public List<ChannelWrapper<DateTime>> GetAllTimingChannel()
        {
            return TimingChannel;
        }

        public ChannelWrapper<DateTime> GetTimingChannel(string ChannelGroupName)
        {
            return TimingChannel.Where(x => x.ChannelGroupName == ChannelGroupName).FirstOrDefault();
        }

        public class ChannelWrapper<T1>
        {
            /// <summary>
            /// The constructor and Append fill this list, while GetWave and GetData hand out copies
            /// of it.
            /// </summary>
            public List<T1> Data { get; set; } = new List<T1>();
            public string ChannelGroupName { get; }
            public string ChannelName { get; }
            public TdmsSupportedDataTypes DataType { get; }
            private readonly object syncLock = new object();

            public ChannelWrapper(string ChannelGroupName, string ChannelName, T1[] Data, TdmsSupportedDataTypes DataType)
            {
                this.ChannelGroupName = ChannelGroupName;
                this.ChannelName = ChannelName;
                // AddRange copies the array elements into the list, so later changes to the
                // caller's array do not reach the wrapper.
                this.Data.AddRange(Data);
                this.DataType = DataType;
            }

            public void Append(T1[] Data)
            {
                lock (syncLock)
                {
                    this.Data.AddRange(Data);
                }
            }

            public Waveform GetWave()
            {
                lock (syncLock)
                {
                    return new Waveform(ChannelGroupName, ChannelName, Data.ToArray(), DataType);
                }
            }

            public T1[] GetData()
            {
                lock (syncLock)
                {
                    return Data.ToArray();
                }
            }

            public bool IsNotEmpty()
            {
                lock (syncLock)
                {
                    return Data.IsNotEmpty();
                }
            }
        }
    }

    static class WaveformWrapperExtensions
    {
        public static TdmsWaveformsContainer<T>.ChannelWrapper<L> GetWaveform<T, L>(this List<TdmsWaveformsContainer<T>.ChannelWrapper<L>> list, string GroupName, string ChannelName)
        {
            // Single throws when no wrapper matches or when more than one does, which is why
            // callers check Contains first.
            return list.Where(x => x.ChannelGroupName == GroupName && x.ChannelName == ChannelName).Single();
        }

        public static bool Contains<T, L>(this List<TdmsWaveformsContainer<T>.ChannelWrapper<L>> list, string GroupName, string ChannelName)
        {
            return list.Where(x => x.ChannelGroupName == GroupName && x.ChannelName == ChannelName).Any();
        }

        /// <summary>
        /// The shared merge step for both the waveform and the timing lists: it appends to the
        /// wrapper found for the pair, or creates one with the given DataType. A later merge never
        /// changes that DataType.
        /// </summary>
        public static void Append<T, L>(this List<TdmsWaveformsContainer<T>.ChannelWrapper<L>> list, string GroupName, string ChannelName, L[] Data, TdmsSupportedDataTypes DataType)
        {
            if (list.Contains<T, L>(GroupName, ChannelName))
            {
                list.GetWaveform<T, L>(GroupName, ChannelName).Append(Data);
            }
            else
            {
                list.Add(new TdmsWaveformsContainer<T>.ChannelWrapper<L>(GroupName, ChannelName, Data, DataType));
            }
        }
    }
}
