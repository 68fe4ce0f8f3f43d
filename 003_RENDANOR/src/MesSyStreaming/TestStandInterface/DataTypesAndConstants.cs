/*
 * Two plain waveform shapes: one sampled at a fixed interval from a start time, and one with a
 * timestamp array alongside the values.
 */
using RENDANOR.EventMessaging.GenericSubscriber;
using System;

namespace MesSyStreaming.TestStandInterface
{
    public struct equallySpacedWaveform
    {
        public double[] Wave;
        public double deltaT;
        public DateTime Timestamp;
        public string ChannelName;
    }

    public struct xyWaveform
    {
        public double[] Wave;
        public double[] TimeStamps;
        public ulong FrameID;
        public string SignalName;
    }
}
