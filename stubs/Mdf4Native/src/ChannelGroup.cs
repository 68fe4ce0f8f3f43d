// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: a channel group (MDF 4 DG/CG
// blocks) with its channels and its records (DT data).
using System;
using System.Collections.Generic;
using System.Linq;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class ChannelGroup : Mdf4Object
    {
        internal readonly MdfFile File;
        internal readonly string Name;
        internal readonly List<Channel> Channels = new List<Channel>();
        internal readonly List<byte[]> Records = new List<byte[]>();
        internal uint DataBytes;
        internal uint InvalBytes;
        internal ulong RecordId;

        internal ChannelGroup(MdfFile file, string name)
        {
            File = file;
            Name = name;
        }

        public uint GetDataByteCount()
        {
            return DataBytes;
        }

        public string GetAcquisitionName()
        {
            return Name;
        }

        /// <summary>
        /// The time master: a float64 channel in seconds placed at the current end of the record.
        /// </summary>
        public IChannel CreateMasterChannel(string name)
        {
            return AddChannel(new Channel(this, name, Channel.MasterType, SyncType.eTimeSync, ChannelDataType.eReal_LE, DataBytes, 64));
        }

        public IChannel CreateDataChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType)
        {
            return AddChannel(new Channel(this, name, Channel.FixedLengthType, SyncType.eNoSync, dataType, byteOffset, bitCount));
        }

        public IChannel CreateVLSDChannel(string name, uint byteOffset, ChannelDataType channelDataType)
        {
            return AddChannel(new Channel(this, name, Channel.VlsdType, SyncType.eNoSync, channelDataType, byteOffset, 64));
        }

        internal Channel AddChannel(Channel channel)
        {
            if (File.IsReadOnly || Records.Count > 0)
            {
                return null;
            }
            Channels.Add(channel);
            DataBytes = Math.Max(DataBytes, channel.ByteOffset + (channel.BitOffset + channel.BitCount + 7) / 8);
            return channel;
        }

        public IChannel GetMasterChannel(SyncType masterSyncType, ref ErrorCode errorCode)
        {
            Channel master = Channels.FirstOrDefault(c => c.IsMaster && c.Sync == masterSyncType);
            errorCode = master == null ? ErrorCode.eNotFound : ErrorCode.eOK;
            return master;
        }

        /// <summary>
        /// Master channels only with eIncludeMasterChannels; this replacement writes no child channels.
        /// </summary>
        public IChannelSet GetChannelSet(ChannelFilterFlags filterFlags)
        {
            bool withMaster = (filterFlags & ChannelFilterFlags.eIncludeMasterChannels) != 0;
            return new ChannelSet(Channels.Where(c => withMaster || !c.IsMaster).ToList());
        }

        /// <summary>
        /// Records are written uncompressed whatever zipTypeAndLevel asks for.
        /// </summary>
        public IDataWriter CreateDataWriter(ref ErrorCode errorCode, uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel)
        {
            if (File.IsReadOnly)
            {
                errorCode = ErrorCode.eFileIsReadOnly;
                return null;
            }
            errorCode = ErrorCode.eOK;
            return new DataWriter(this);
        }

        public IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags, ref ErrorCode errorCode)
        {
            errorCode = ErrorCode.eOK;
            return new DataPointer(this);
        }
    }
}
