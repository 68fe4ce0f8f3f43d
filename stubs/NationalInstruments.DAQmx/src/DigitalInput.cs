// Stand-in for NI DAQmx (NationalInstruments.DAQmx): a digital input task with one channel and its
// single-sample port reader. There is no DAQ hardware: DigitalLineStates holds the state of the
// simulated lines, and a channel on lines that were never set fails as an unknown device does.
using System;
using System.Collections.Generic;

namespace NationalInstruments.DAQmx
{
    /// <summary>
    /// The simulated hardware: the port value of each physical channel (e.g. "Dev1/port0/line0:7").
    /// </summary>
    public static class DigitalLineStates
    {
        private static readonly Dictionary<string, uint> states = new Dictionary<string, uint>();

        public static void Set(string lines, uint value)
        {
            lock (states)
                states[lines] = value;
        }

        internal static bool TryGet(string lines, out uint value)
        {
            lock (states)
                return states.TryGetValue(lines, out value);
        }
    }

    public enum ChannelLineGrouping
    {
        OneChannelForAllLines
    }

    public class DaqException : Exception
    {
        public DaqException(string message) : base(message)
        {
        }
    }

    public class Task : IDisposable
    {
        public Task()
        {
            DIChannels = new DIChannelCollection();
            Stream = new DaqStream(this);
        }

        public DIChannelCollection DIChannels { get; }
        public DaqStream Stream { get; }

        public void Dispose()
        {
        }
    }

    public class DIChannelCollection
    {
        internal readonly List<string> Lines = new List<string>();

        public void CreateChannel(string lines, string nameToAssignChannel, ChannelLineGrouping lineGrouping)
        {
            if (!DigitalLineStates.TryGet(lines, out _))
                throw new DaqException("Device identifier is invalid. Physical channel: " + lines);
            Lines.Add(lines);
        }
    }

    public class DaqStream
    {
        internal DaqStream(Task task)
        {
            Task = task;
        }

        internal Task Task { get; }
    }

    public class DigitalSingleChannelReader
    {
        private readonly DaqStream stream;

        public DigitalSingleChannelReader(DaqStream stream)
        {
            this.stream = stream;
        }

        public uint ReadSingleSamplePortUInt32()
        {
            var lines = stream.Task.DIChannels.Lines;
            if (lines.Count != 1)
                throw new DaqException("The task must contain exactly one digital input channel to read.");
            DigitalLineStates.TryGet(lines[0], out uint value);
            return value;
        }
    }
}
