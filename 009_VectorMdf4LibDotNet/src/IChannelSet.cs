/*
 * Declares a set of channels with a UInt64 count, lookup by index or by name, and narrowing to a
 * subset by channel name, extended name prefix and subset filter flags.
 */
using System;

namespace Vector.Mdf4LibDotNet
{
    public interface IChannelSet : IDisposable, IBase
    {
        UInt64 GetCount();

        IChannel GetChannelByIndex(UInt64 index);

        IChannel GetChannelByIndex(UInt64 index, ref ErrorCode errorCode);

        IChannel GetChannelByName(string channelName);

        IChannel GetChannelByName(string channelName, ref ErrorCode errorCode);

        /// <summary>
        /// Each subset is itself an IChannelSet and IDisposable, so it needs its own Dispose.
        /// </summary>
        IChannelSet GetChannelSubSet(string channelName);

        IChannelSet GetChannelSubSet(string channelName, string extendedNamePrefix);

        IChannelSet GetChannelSubSet(string channelName, string extendedNamePrefix, ChannelSubSetFilterFlags subSetFilterFlags);

        IChannelSet GetChannelSubSet(string channelName, string extendedNamePrefix, ChannelSubSetFilterFlags subSetFilterFlags, ref ErrorCode errorCode);
    }
}
