/*
 * Declares a channel group. It covers reading its file, sample count, record sizes, comments,
 * acquisition name and source; finding master channels and master channel groups; listing channels
 * and events; creating master, data, VLSD, MLSD and stream-sync channels; and creating data
 * pointers and data writers. Getters mostly pair a plain form with one taking ref ErrorCode, while
 * setters and ResetData return ErrorCode. Creator overloads grow by appending parameters, and
 * usually only the longest of each family reports an ErrorCode. Instances are IDisposable.
 */
using System;
using System.Runtime.InteropServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IChannelGroup : IDisposable, IBase
    {
        IFile GetFile();

        UInt64 GetSampleCount();
        
        /// <summary>
        /// GetDataByteCount and GetInvalByteCount return UInt32 sizes and, like GetSampleCount,
        /// have no ErrorCode form.
        /// </summary>
        UInt32 GetDataByteCount();

        UInt32 GetInvalByteCount();

        IComment GetComment();

        IComment GetComment(ref ErrorCode errorCode);

        /// <summary>
        /// The data group comment is read here and written through SetDataGroupComment, separately
        /// from GetComment and SetComment.
        /// </summary>
        IComment GetDataGroupComment();

        IComment GetDataGroupComment(ref ErrorCode errorCode);

        string GetAcquisitionName();

        string GetAcquisitionName(ref ErrorCode errorCode);

        ISourceInfo GetSourceInfo();

        ISourceInfo GetSourceInfo(ref ErrorCode errorCode);

        /// <summary>
        /// A master channel can be requested with no argument, with a SyncType, or with a SyncType
        /// plus ErrorCode. GetMasterChannelEx further down adds a considerMasterChannelGroup flag.
        /// </summary>
        IChannel GetMasterChannel();
        
        IChannel GetMasterChannel(SyncType masterSyncType);
        
        IChannel GetMasterChannel(SyncType masterSyncType, ref ErrorCode errorCode);

        IChannelSet GetChannelSet();

        IChannelSet GetChannelSet(ChannelFilterFlags filterFlags);

        IChannelSet GetChannelSet(UInt32 filterFlags, ref ErrorCode errorCode);

        IChannelSet GetChannelSet(ChannelFilterFlags filterFlags, ref ErrorCode errorCode);

        /// <summary>
        /// U1 marshals each bool result in this interface as a single byte across the interop
        /// boundary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSorted();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSorted(ref ErrorCode errorCode);

        IDataPointer CreateDataPointer();

        IDataPointer CreateDataPointer(ref ErrorCode errorCode);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsBusEvent();

        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsBusEvent(ref ErrorCode errorCode);

        BusEventType GetBusEventType();

        BusEventType GetBusEventType(ref ErrorCode errorCode);

        ErrorCode SetComment(IComment comment);

        ErrorCode SetDataGroupComment(IComment comment);

        ErrorCode SetSourceInfo(ISourceInfo sourceInfo);

        /// <summary>
        /// CreateMasterChannel has two families: byteOffset followed by bitCount and dataType, or
        /// byteOffset followed by a double conversionFactor and then bitCount. The one-argument
        /// form takes only the name.
        /// </summary>
        IChannel CreateMasterChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType);

        IChannel CreateMasterChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType, SyncType syncType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ref ErrorCode errorCode);

        IChannel CreateMasterChannel(string name);

        IChannel CreateMasterChannel(string name, UInt32 byteOffset, double conversionFactor, UInt32 bitCount, ChannelDataType dataType);

        IChannel CreateMasterChannel(string name, UInt32 byteOffset, double conversionFactor, UInt32 bitCount, ChannelDataType dataType, SyncType syncType, IComment comment, ref ErrorCode errorCode);

        /// <summary>
        /// CreateDataChannel overloads grow step by step up to flags, invalBitPos and bitOffset.
        /// Only the last reports an ErrorCode; the others return just the IChannel.
        /// </summary>
        IChannel CreateDataChannel(string name, UInt32 byteOffset);

        IChannel CreateDataChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType);

        IChannel CreateDataChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType, IComment comment);

        IChannel CreateDataChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion);

        IChannel CreateDataChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource);

        IChannel CreateDataChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos, byte bitOffset);

        IChannel CreateDataChannel(string name, UInt32 byteOffset, UInt32 bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos, byte bitOffset, ref ErrorCode errorCode);

        IChannel CreateVLSDChannel(string name, UInt32 byteOffset);

        IChannel CreateVLSDChannel(string name, UInt32 byteOffset, ChannelDataType channelDataType);

        IChannel CreateVLSDChannel(string name, UInt32 byteOffset, ChannelDataType channelDataType, IComment comment);

        IChannel CreateVLSDChannel(string name, UInt32 byteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos);

        IChannel CreateVLSDChannel(string name, UInt32 byteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos, ref ErrorCode errorCode);

        /// <summary>
        /// Every MLSD creator needs a sizeChannel and maxByteCount besides the byte offset.
        /// </summary>
        IChannel CreateMLSDChannel(string name, UInt32 byteOffset, IChannel sizeChannel, UInt32 maxByteCount);

        IChannel CreateMLSDChannel(string name, UInt32 byteOffset, IChannel sizeChannel, UInt32 maxByteCount, ChannelDataType dataType, IComment comment);

        IChannel CreateMLSDChannel(string name, UInt32 byteOffset, IChannel sizeChannel, UInt32 maxByteCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos);

        IChannel CreateMLSDChannel(string name, UInt32 byteOffset, IChannel sizeChannel, UInt32 maxByteCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos, ref ErrorCode errorCode);

        /// <summary>
        /// Stream-sync creators require an IAttachment in every form. SyncType, bitCount and
        /// dataType appear only in the longer forms.
        /// </summary>
        IChannel CreateStreamSyncChannel(string name, UInt32 byteOffset, IAttachment streamAttachment);

        IChannel CreateStreamSyncChannel(string name, UInt32 byteOffset, IAttachment streamAttachment, SyncType syncType, UInt32 bitCount, ChannelDataType dataType, IComment comment);

        IChannel CreateStreamSyncChannel(string name, UInt32 byteOffset, IAttachment streamAttachment, SyncType syncType, UInt32 bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos);

        IChannel CreateStreamSyncChannel(string name, UInt32 byteOffset, IAttachment streamAttachment, SyncType syncType, UInt32 bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, UInt32 invalBitPos, ref ErrorCode errorCode);

        /// <summary>
        /// CreateDataWriter has two parallel families, with and without DataWriterOptionFlags. In
        /// both, the ErrorCode form puts errorCode before recordCountForWriteBuffer and
        /// zipTypeAndLevel, rather than last as in most overloads here.
        /// </summary>
        IDataWriter CreateDataWriter();

        IDataWriter CreateDataWriter(ZipTypeAndLevel zipTypeAndLevel);

        IDataWriter CreateDataWriter(uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel);

        IDataWriter CreateDataWriter(ref ErrorCode errorCode, uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel);

        IDataWriter CreateDataWriter(DataWriterOptionFlags options);

        IDataWriter CreateDataWriter(DataWriterOptionFlags options, ZipTypeAndLevel zipTypeAndLevel);

        IDataWriter CreateDataWriter(DataWriterOptionFlags options, uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel);

        IDataWriter CreateDataWriter(DataWriterOptionFlags options, ref ErrorCode errorCode, uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel);

        /// <summary>
        /// The separator comes back as a ushort rather than a char, so callers cast with (char) to
        /// use it. SetPathSeparatorChar takes the same ushort.
        /// </summary>
        ushort GetPathSeparatorChar();

        ushort GetPathSeparatorChar(ref ErrorCode errorCode);

        ErrorCode SetPathSeparatorChar(ushort pathSeparatorChar);

        ErrorCode SetAcquisitionName(string acquisitionName);

        ErrorCode SetBusEventType(BusEventType busEventType);

        /// <summary>
        /// Unlike on IChannel, CreateDataPointerEx here also has a no-argument form. The UInt32
        /// flag variant exists only alongside ErrorCode.
        /// </summary>
        IDataPointer CreateDataPointerEx();

        IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags);

        IDataPointer CreateDataPointerEx(UInt32 flags, ref ErrorCode errorCode);

        IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags, ref ErrorCode errorCode);

        IEventSet GetEventSet();

        IEventSet GetEventSet(EventFilterFlags filterFlags);

        IEventSet GetEventSet(UInt32 filterFlags, ref ErrorCode errorCode);

        IEventSet GetEventSet(EventFilterFlags filterFlags, ref ErrorCode errorCode);

        /// <summary>
        /// Both start-address getters return signed long values with no ErrorCode form.
        /// </summary>
        long GetBlockStartAddress();

        long GetParentDataGroupStartAddress();

        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsEventSignal();

        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsEventSignal(ref ErrorCode errorCode);

        /// <summary>
        /// UsesMasterChannelGroup and GetMasterChannelGroup query the master channel group.
        /// GetMasterChannelEx adds a considerMasterChannelGroup flag over GetMasterChannel.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool UsesMasterChannelGroup();

        [return: MarshalAs(UnmanagedType.U1)]
        bool UsesMasterChannelGroup(ref ErrorCode errorCode);

        IChannelGroup GetMasterChannelGroup();

        IChannelGroup GetMasterChannelGroup(SyncType masterSyncType);

        IChannelGroup GetMasterChannelGroup(SyncType masterSyncType, ref ErrorCode errorCode);

        IChannel GetMasterChannelEx();

        IChannel GetMasterChannelEx(SyncType masterSyncType);

        IChannel GetMasterChannelEx(SyncType masterSyncType, [MarshalAs(UnmanagedType.U1)]bool considerMasterChannelGroup);

        IChannel GetMasterChannelEx(SyncType masterSyncType, [MarshalAs(UnmanagedType.U1)]bool considerMasterChannelGroup, ref ErrorCode errorCode);

        /// <summary>
        /// ResetData comes with and without ResetDataOptionFlags, and both forms return ErrorCode.
        /// </summary>
        ErrorCode ResetData();

        ErrorCode ResetData(ResetDataOptionFlags options);

        UInt64 GetRecordIdentifier();

        UInt64 GetRecordIdentifier(ref ErrorCode errorCode);

        /// <summary>
        /// The size is returned as a byte. The third overload also writes repeatedAtEndOfRecord
        /// through a ref bool, which the caller must assign first.
        /// </summary>
        byte GetSizeOfRecordIdentifier();

        byte GetSizeOfRecordIdentifier(ref ErrorCode errorCode);

        byte GetSizeOfRecordIdentifier(ref bool repeatedAtEndOfRecord, ref ErrorCode errorCode);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsVLSD();

        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsVLSD(ref ErrorCode errorCode);

        /// <summary>
        /// Every CreateGroupDataWriter form requires GroupDataWriterOptionFlags. Later overloads
        /// add ErrorCode, then recordCountForWriteBuffer, then zipTypeAndLevel.
        /// </summary>
        IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options);

        IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options, ref ErrorCode errorCode);

        IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options, ref ErrorCode errorCode, UInt32 recordCountForWriteBuffer);

        IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options, ref ErrorCode errorCode, UInt32 recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel);
    }
}
