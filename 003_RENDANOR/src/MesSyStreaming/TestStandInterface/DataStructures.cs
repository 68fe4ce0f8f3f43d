/*
 * Shared contracts for waveform handling: a pluggable downsampler over TDMS channel containers,
 * plus option enums for filtering, waveform retrieval and stream kind.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using RENDANOR.TDMS.ReadWrite;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace MesSyStreaming.TestStandInterface
{
    public interface IDownsampler
    {
        /// <summary>
        /// Both channel arguments are passed by ref, so an implementation may replace the timing
        /// channel or the whole data channel list, not only edit them.
        /// </summary>
        void Downsample<T>(string Key, ref TdmsWaveformsContainer<T>.ChannelWrapper<DateTime> TimingChannel, ref List<TdmsWaveformsContainer<T>.ChannelWrapper<T>> DataChannel);
    }

    public enum SmartFilterMode
    {
        Inactive,
        WhiteList,
        BlackList,
        InRange,
    }

    public enum GetWaveformOptions
    {
        GetWavesSinceLastCall,
        GetWavesAgain,
        GetAllWavesStillInMemory,
        GetWavesByTimespan,
    }

    public enum StreamType
    {
        CanLin,
        Analog,
        Mixed
    }
}
