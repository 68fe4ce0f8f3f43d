using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDANOR.EventMessaging.GenericSubscriber
{
    /// <summary>
    /// The frames and signals of a bus database (as filled through XnetFileWrapper). Decodes
    /// signal values from frame payloads: a signal's StartBit is the position of its least
    /// significant bit (bit n is bit n % 8 of byte n / 8); ByteOrder 0 is little endian (Intel),
    /// 1 big endian (Motorola); DataType 0 is signed, 1 unsigned, 2 IEEE float (32 or 64 bits);
    /// the value is raw * ScalingFactor + ScalingOffset.
    /// </summary>
    public class XnetFile
    {
        private readonly List<XnetFrame> frames = new List<XnetFrame>();

        public void AddFrame(XnetFrame frame)
        {
            frames.Add(frame);
        }

        /// <summary>
        /// Throws InvalidOperationException when no frame has that ID.
        /// </summary>
        public void AddSignal(ulong FrameID, XnetSignal signal)
        {
            GetFrame(FrameID).AddSignal(signal);
        }

        public List<XnetFrame> GetFrameList()
        {
            return frames;
        }

        public bool ContainsFrame(ulong FrameID)
        {
            return frames.Any(f => f.ID == FrameID);
        }

        public string GetFrameName(ulong FrameID)
        {
            return GetFrame(FrameID).NameShort;
        }

        public double GetSignalValue(ulong FrameID, string SignalName, byte[] payload)
        {
            return DecodeSignal(GetFrame(FrameID).GetSignalByName(SignalName), payload);
        }

        /// <summary>
        /// All signals of the frame with their values, in the frame's order; null for an unknown
        /// frame.
        /// </summary>
        public Dictionary<string, double> GetSignalsAndValues(ulong FrameID, byte[] payload)
        {
            if (!ContainsFrame(FrameID))
            {
                return null;
            }
            var result = new Dictionary<string, double>();
            foreach (var signal in GetFrame(FrameID).Signals)
            {
                result[signal.NameShort] = DecodeSignal(signal, payload);
            }
            return result;
        }

        /// <summary>
        /// The values of the named signals of the frame, one per payload; names the frame does
        /// not hold are left out.
        /// </summary>
        public Dictionary<string, List<double>> GetSignalsAndValues(ulong FrameID, List<string> SignalNames, List<List<byte>> payloads)
        {
            var result = new Dictionary<string, List<double>>();
            foreach (var signal in GetFrame(FrameID).Signals.Where(s => SignalNames.Contains(s.NameShort)))
            {
                result[signal.NameShort] = payloads.Select(p => DecodeSignal(signal, p.ToArray())).ToList();
            }
            return result;
        }

        private XnetFrame GetFrame(ulong FrameID)
        {
            return frames.First(f => f.ID == FrameID);
        }

        private static double DecodeSignal(XnetSignal signal, byte[] payload)
        {
            ulong raw = 0;
            int position = (int)signal.StartBit;
            for (int i = 0; i < signal.NumberOfBits; i++)
            {
                if ((payload[position / 8] >> (position % 8) & 1) == 1)
                {
                    raw |= 1UL << i;
                }
                // Big endian: above bit 7 of a byte the next more significant bit is bit 0 of the
                // byte before.
                position = (signal.ByteOrder == 1 && position % 8 == 7) ? position - 15 : position + 1;
            }

            double value;
            if (signal.DataType == 2)
            {
                value = signal.NumberOfBits == 32 ? BitConverter.ToSingle(BitConverter.GetBytes((uint)raw), 0) : BitConverter.Int64BitsToDouble((long)raw);
            }
            else if (signal.DataType == 0 && signal.NumberOfBits < 64 && (raw >> ((int)signal.NumberOfBits - 1) & 1) == 1)
            {
                value = (long)(raw | (ulong.MaxValue << (int)signal.NumberOfBits));
            }
            else if (signal.DataType == 0)
            {
                value = (long)raw;
            }
            else
            {
                value = raw;
            }
            return value * signal.ScalingFactor + signal.ScalingOffset;
        }
    }
}
