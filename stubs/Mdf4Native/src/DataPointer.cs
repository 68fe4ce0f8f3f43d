// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: reads a channel group's records
// from the current position; multi-reads leave the position where it is.
using System;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class DataPointer : Mdf4Object
    {
        private readonly ChannelGroup m_Group;
        private int m_Pos;

        internal DataPointer(ChannelGroup group)
        {
            m_Group = group;
        }

        public ErrorCode SeekFirst()
        {
            m_Pos = 0;
            return ErrorCode.eOK;
        }

        public ulong GetRecordCount()
        {
            return (ulong)m_Group.Records.Count;
        }

        public double[] MultiReadRawValueDouble(IChannel channel, uint arrayElements)
        {
            return MultiRead(channel, arrayElements, (c, record) => c.ReadDouble(record));
        }

        public string[] MultiReadRawValueString(IChannel channel, uint arrayElements)
        {
            return MultiRead(channel, arrayElements, (c, record) => c.ReadString(record));
        }

        private T[] MultiRead<T>(IChannel channel, uint arrayElements, Func<Channel, byte[], T> read)
        {
            Channel own = channel as Channel;
            if (own == null || own.Group != m_Group)
            {
                throw new ArgumentException("channel is not from this data pointer's channel group");
            }
            var values = new T[Math.Min(arrayElements, (uint)(m_Group.Records.Count - m_Pos))];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = read(own, m_Group.Records[m_Pos + i]);
            }
            return values;
        }
    }
}
