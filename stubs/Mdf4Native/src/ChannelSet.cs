// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: the channels of a group that pass
// a channel filter.
using System.Collections.Generic;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class ChannelSet : Mdf4Object
    {
        private readonly List<Channel> m_Channels;

        internal ChannelSet(List<Channel> channels)
        {
            m_Channels = channels;
        }

        public ulong GetCount()
        {
            return (ulong)m_Channels.Count;
        }

        public IChannel GetChannelByIndex(ulong index)
        {
            return index < (ulong)m_Channels.Count ? m_Channels[(int)index] : null;
        }
    }
}
