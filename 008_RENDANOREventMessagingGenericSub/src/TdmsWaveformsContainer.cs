/*
 * Collects sample arrays for named TDMS channels in a message and writes them into a TDMS file.
 * Data for a group and channel pair that is already present is appended to the existing
 * ChannelWrapper, so one channel can build up from several calls. Value channels of type T and
 * DateTime timing channels are kept in separate lists. AppendToTdms writes all value channels as
 * waveforms in one call and then each timing channel on its own. The container and each wrapper
 * have their own lock, and every member takes one.
 */
using System;
using System.Collections.Generic;
using RENDANOR.TDMS.ReadWrite;
using System.Linq;
using MyReadabilityExtensions;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    public class TdmsWaveformsContainer<T> : EventAggregatorMessage, ISupportTdms
    {
        /// <summary>
        /// Holds at most one wrapper per group and channel pair, because the Append extension
        /// merges repeated pairs.
        /// </summary>
        readonly List<ChannelWrapper<T>> Waveforms = new List<ChannelWrapper<T>>();
        readonly List<ChannelWrapper<DateTime>> TimedChannels = new List<ChannelWrapper<DateTime>>();

        readonly object syncLock = new object();

        public TdmsWaveformsContainer(IPublicationDetails publication)
        {
            // publicationDetails is inherited from EventAggregatorMessage.
            publicationDetails = publication;

        }

        public void AddWaveform(string ChannelGroupName, string ChannelName, T[] Data, TdmsSupportedDataTypes DataType)
        {
            lock (syncLock)
            {
                Data.EmptyCheck();
                // For example, adding 3 samples and then 2 samples to group "G", channel "C"
                // leaves one wrapper with 5 samples. The DataType from the first call is kept.
                Waveforms.Append(ChannelGroupName, ChannelName, Data, DataType);
            }  
        }

        public void AddTimingChannel(string ChannelGroupName, string ChannelName, DateTime[] Data)
        {
            lock (syncLock)
            {
                Data.EmptyCheck();
                // Timing channels are always given the TimeStamp data type.
                TimedChannels.Append(ChannelGroupName, ChannelName, Data, TdmsSupportedDataTypes.TimeStamp);
            }
        }

        public void AppendToTdms(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
            lock (syncLock)
            {
                // Each channel's data is copied into a Waveform, so data appended to the container
                // later does not change what is written here.
                if(Waveforms.Count > 0)
                {
                    List<Waveform> waves = GetWaves();
                    tdmsWriter.AppendWaveforms<T>(waves);
                }

                if (TimedChannels.Count > 0)
                {
                    foreach (ChannelWrapper<DateTime> tc in TimedChannels)
                    {
                        tdmsWriter.AppendDataToChannel(tc.ChannelGroupName, tc.ChannelName, tc.GetData(), TdmsSupportedDataTypes.TimeStamp);
                    }
                }
            }  
        }

        public bool IsNotEmpty()
        {
            lock (syncLock)
            {
                // True only when both lists have entries. A container with waveforms but no timing
                // channel reports false.
                return Waveforms.Count > 0 && TimedChannels.Count > 0;
            }
        }

        public bool Contains(string ChannelGroupName, string ChannelName)
        {
            lock (syncLock)
            {
                // FirstOrDefault gives null when nothing matches. The list never holds null
                // entries, so the result is true only when a matching value channel exists. Timing
                // channels are not searched.
                return Waveforms.Contains(Waveforms.Where(x => x.ChannelGroupName == ChannelGroupName && x.ChannelName == ChannelName).FirstOrDefault());
            }
        }

        public List<Tuple<string,string>> GetGroupAndChannelNames()
        {
            lock (syncLock)
            {
                List<Tuple<string, string>> groupAndChannelNames = new List<Tuple<string, string>>();
                foreach (ChannelWrapper<T> wave in Waveforms)
                {
                    groupAndChannelNames.Add(new Tuple<string, string>(wave.ChannelGroupName, wave.ChannelName));
                }
                return groupAndChannelNames;
            }
        }

        public ChannelWrapper<T> GetChannel(string ChannelGroupName, string ChannelName)
        {
            lock (syncLock)
            {
                // Returns null when no value channel matches.
                return Waveforms.Where(x => x.ChannelGroupName == ChannelGroupName && x.ChannelName == ChannelName).FirstOrDefault();
            }
        }
        public List<T> GetChannelValues(string ChannelGroupName, string ChannelName)
        {
            lock (syncLock)
            {
                // Calls GetChannel under the same lock; the re-entrant lock lets this thread take
                // it again.
                ChannelWrapper<T> wave = GetChannel(ChannelGroupName, ChannelName);
                if (wave.IsNotNull())
                {
                    // Returns a new list copied from the channel's data, or null when the channel
                    // is missing.
                    return wave.GetData().ToList();
                }
                return null;
            }
        }

        public DateTime[] GetTimingChannelValues(string ChannelGroupName)
        {
            lock (syncLock)
            {
                // Returns the first timing channel in the group, whatever its channel name. First
                // throws InvalidOperationException when the group has no timing channel.
                return TimedChannels.Where(x => x.ChannelGroupName == ChannelGroupName).First().GetData();
            }
        }

        private List<Waveform> GetWaves()
        {
            lock (syncLock)
            {
                List<Waveform> waves = new List<Waveform>();
                foreach (ChannelWrapper<T> chw in Waveforms)
                {
                    waves.Add(chw.GetWave());
                }
                return waves;
            }
        }

        /// <summary>
        /// This message adds no file properties when it is the first one written to a file.
        /// </summary>
        public void CreateProperties(TdmsReaderWriter tdmsWriter, ISubscription subscription)
        {
        }

        /// <summary>
        /// Uses its own type parameter T1 so that the same wrapper can hold T samples and DateTime
        /// timing data.
        /// </summary>
        public class ChannelWrapper<T1>
        {
            public string ChannelGroupName { get; }
            public string ChannelName { get; }
            public TdmsSupportedDataTypes DataType { get; }

            readonly List<T1> Data = new List<T1>();

            readonly object syncLock = new object();

            public ChannelWrapper(string ChannelGroupName, string ChannelName, T1[] Data, TdmsSupportedDataTypes DataType)
            {
                this.ChannelGroupName = ChannelGroupName;
                this.ChannelName = ChannelName;
                // The constructor copies the array without locking, because the wrapper is not
                // shared with other threads until it has been added to a list.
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
                    // ToArray copies the samples, so appends made later do not change the Waveform
                    // that is returned.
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
        /// <summary>
        /// Single throws when no wrapper matches, or when more than one does.
        /// </summary>
        public static TdmsWaveformsContainer<T>.ChannelWrapper<L> GetWaveform<T, L>(
            this List<TdmsWaveformsContainer<T>.ChannelWrapper<L>> list, 
            string GroupName, 
            string ChannelName)
        {
            return list.Single(x => x.ChannelGroupName == GroupName && x.ChannelName == ChannelName);
        }

        public static bool Contains<T, L>(
            this List<TdmsWaveformsContainer<T>.ChannelWrapper<L>> list, 
            string GroupName, 
            string ChannelName)
        {
            return list.Where(x => x.ChannelGroupName == GroupName &&
                    x.ChannelName == ChannelName).Any();
        }

        public static void Append<T, L>(this List<TdmsWaveformsContainer<T>.ChannelWrapper<L>> list, 
            string GroupName, 
            string ChannelName, 
            L[] Data, 
            TdmsSupportedDataTypes DataType)
        {
            // When the pair already exists, the data is appended and the DataType argument is
            // ignored.
            if (list.Contains(GroupName, ChannelName))
            {
                GetWaveform(list, GroupName, ChannelName).Append(Data);
            }
            else
            {
                list.Add(new TdmsWaveformsContainer<T>.ChannelWrapper<L>(GroupName, ChannelName, Data, DataType));
            }
        }
    }
}
