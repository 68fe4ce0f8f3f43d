// Stand-in for NI Measurement Studio (NationalInstruments namespace): the waveform, scaling, timing
// and timestamp types that the TDMS callers use.
using System;
using System.Collections.Generic;

namespace NationalInstruments
{
    /// <summary>
    /// Samples of one channel with their scale mode and timing.
    /// </summary>
    public class AnalogWaveform<T>
    {
        private readonly List<T> samples;

        public AnalogWaveform(int sampleCount)
        {
            samples = new List<T>(new T[sampleCount]);
        }

        public WaveformScaleMode ScaleMode { get; set; } = WaveformScaleMode.None;

        public WaveformTiming Timing { get; set; } = WaveformTiming.None;

        public string ChannelName { get; set; } = "";

        public int SampleCount => samples.Count;

        public void Append(T[] values)
        {
            samples.AddRange(values);
        }

        public T[] GetRawData()
        {
            return samples.ToArray();
        }

        /// <summary>
        /// One waveform per row of the array.
        /// </summary>
        public static AnalogWaveform<T>[] FromArray2D(T[,] data)
        {
            var waveforms = new AnalogWaveform<T>[data.GetLength(0)];
            for (int row = 0; row < waveforms.Length; row++)
            {
                var values = new T[data.GetLength(1)];
                for (int col = 0; col < values.Length; col++)
                {
                    values[col] = data[row, col];
                }
                waveforms[row] = new AnalogWaveform<T>(0);
                waveforms[row].Append(values);
            }
            return waveforms;
        }
    }

    /// <summary>
    /// How raw samples turn into scaled values: none, or linear (raw * Slope + Offset).
    /// </summary>
    public sealed class WaveformScaleMode
    {
        public static readonly WaveformScaleMode None = new WaveformScaleMode(1.0, 0.0);

        private WaveformScaleMode(double slope, double offset)
        {
            Slope = slope;
            Offset = offset;
        }

        public double Slope { get; }

        public double Offset { get; }

        public static WaveformScaleMode CreateLinearMode(double slope, double offset)
        {
            return new WaveformScaleMode(slope, offset);
        }

        public double Scale(double raw)
        {
            return raw * Slope + Offset;
        }
    }

    /// <summary>
    /// Sample times of a waveform: none, or one timestamp per sample (irregular interval).
    /// </summary>
    public sealed class WaveformTiming
    {
        public static readonly WaveformTiming None = new WaveformTiming(new DateTime[0]);

        private WaveformTiming(DateTime[] timestamps)
        {
            Timestamps = timestamps;
        }

        public DateTime[] Timestamps { get; }

        public static WaveformTiming CreateWithIrregularInterval(DateTime[] timestamps)
        {
            return new WaveformTiming((DateTime[])timestamps.Clone());
        }
    }

    /// <summary>
    /// A point in time as TDMS stores it (UTC).
    /// </summary>
    public struct PrecisionDateTime
    {
        public PrecisionDateTime(DateTime dateTime)
        {
            DateTime = dateTime.Kind == DateTimeKind.Utc ? dateTime : dateTime.ToUniversalTime();
        }

        public DateTime DateTime { get; }

        public override string ToString() => DateTime.ToString("o");
    }
}
