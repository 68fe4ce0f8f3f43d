/*
 * Declares one channel. It covers reading names, comment, source, data type, bit layout,
 * conversion, unit, ranges and flags; moving to its group, child channels, attachments and events;
 * creating data pointers and child channels; and changing its properties or layout. Getters
 * usually come as a plain form plus a form taking ref ErrorCode, which the implementation can
 * write a status into. Setters and layout operations return ErrorCode directly. Creator and
 * TransformChannel overloads take ever longer parameter lists, so a caller supplies a leading
 * subset. Instances are IDisposable.
 */
using System;
using System.Runtime.InteropServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IChannel : IDisposable, IBase
    {
        string GetName();

        string GetName(ref ErrorCode errorCode);

        string GetMessageName();

        /// <summary>
        /// Returns the message name and also writes msgID and msgDLC through ref. Because they are
        /// ref and not out, C# requires the caller to assign both Int64 variables before the call.
        /// </summary>
        string GetMessageName(ref ErrorCode errorCode, ref Int64 msgID, ref Int64 msgDLC);

        string GetExtendedNamePrefix();

        string GetExtendedNamePrefix(ref ErrorCode errorCode);

        string GetDisplayName();

        string GetDisplayName(ref ErrorCode errorCode);

        string GetDescription();

        string GetDescription(ref ErrorCode errorCode);

        IComment GetComment();

        IComment GetComment(ref ErrorCode errorCode);

        ISourceInfo GetSourceInfo();

        ISourceInfo GetSourceInfo(ref ErrorCode errorCode);

        /// <summary>
        /// Through an IChannel reference this returns ChannelType, not System.Type. An implementing
        /// class hides object.GetType with new or implements this explicitly, since C# cannot
        /// overload on return type alone. Like GetSyncType and GetDataType, it has no ErrorCode
        /// form.
        /// </summary>
        ChannelType GetType();

        SyncType GetSyncType();

        ChannelDataType GetDataType();

        CompositionType GetCompositionType();

        CompositionType GetCompositionType(ref ErrorCode errorCode);

        ComponentType GetComponentType();

        ComponentType GetComponentType(ref ErrorCode errorCode);

        /// <summary>
        /// U1 marshals the bool as one byte across the interop boundary instead of the default
        /// four-byte BOOL. The same attribute sits on every bool result and parameter in this
        /// interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool HasNumericDataType();

        [return: MarshalAs(UnmanagedType.U1)]
        bool HasIntegerDataType();

        UInt32 GetBitCount();

        UInt32 GetByteOffset();

        byte GetBitOffset();

        /// <summary>
        /// Only an ErrorCode form exists, so callers must supply an ErrorCode variable even if they
        /// ignore it.
        /// </summary>
        UInt32 GetInvalBitPos(ref ErrorCode errorCode);

        IConversion GetConversion();

        IConversion GetConversion(ref ErrorCode errorCode);

        IUnit GetUnit([MarshalAs(UnmanagedType.U1)]bool channelOnly);

        IUnit GetUnit([MarshalAs(UnmanagedType.U1)]bool channelOnly, ref ErrorCode errorCode);

        byte GetPrecision([MarshalAs(UnmanagedType.U1)]bool channelOnly);

        byte GetPrecision([MarshalAs(UnmanagedType.U1)]bool channelOnly, ref ErrorCode errorCode);

        /// <summary>
        /// There are three ways to read the value range. This one writes both bounds through ref
        /// and returns a status, while ReadValueRangeMin and ReadValueRangeMax each return one
        /// double with no status. The limit, extended-limit and physical ranges follow the same
        /// pattern.
        /// </summary>
        ErrorCode ReadValueRange(ref double minVal, ref double maxVal);

        double ReadValueRangeMin();

        double ReadValueRangeMax();

        ErrorCode ReadLimitRange(ref double minVal, ref double maxVal);

        double ReadLimitRangeMin();

        double ReadLimitRangeMax();

        ErrorCode ReadExtLimitRange(ref double minVal, ref double maxVal);

        double ReadExtLimitRangeMin();

        double ReadExtLimitRangeMax();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsDiscrete();

        /// <summary>
        /// The flags go in either as a raw UInt32 mask or as ChannelFlags. The UInt32 form lets a
        /// caller pass a mask without casting it to the enum, and SetFlagState mirrors this pair.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetFlagState(UInt32 flags);

        [return: MarshalAs(UnmanagedType.U1)]
        bool GetFlagState(ChannelFlags flags);

        ChannelFlags GetFlags();

        /// <summary>
        /// Only an ErrorCode form exists, and the channel group to test is passed in as a
        /// parameter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsEncodedInChannelGroup(IChannelGroup channelGroup, ref ErrorCode errorCode);

        IChannelGroup GetChannelGroup();

        IChannelGroup GetChannelGroup(ref ErrorCode errorCode);

        IChannelSet GetChildChannelSet();

        IChannelSet GetChildChannelSet(ChannelFilterFlags filterFlags);

        /// <summary>
        /// The filter is given as ChannelFilterFlags or as a raw UInt32. Only the ErrorCode forms
        /// accept the UInt32 variant.
        /// </summary>
        IChannelSet GetChildChannelSet(UInt32 filterFlags, ref ErrorCode errorCode);

        IChannelSet GetChildChannelSet(ChannelFilterFlags filterFlags, ref ErrorCode errorCode);

        UInt64 GetAttachmentCount();

        UInt64 GetAttachmentCount(ref ErrorCode errorCode);

        /// <summary>
        /// index is a UInt64, the same type GetAttachmentCount returns.
        /// </summary>
        IAttachment GetAttachment(UInt64 index);

        IAttachment GetAttachment(UInt64 index, ref ErrorCode errorCode);

        IAttachment GetSyncStreamAttachment();

        IAttachment GetSyncStreamAttachment(ref ErrorCode errorCode);

        IDataPointer CreateDataPointer();

        IDataPointer CreateDataPointer(ref ErrorCode errorCode);

        /// <summary>
        /// These overloads grow from name and relative byte offset up to bit count, data type,
        /// comment, unit, conversion, flags, invalBitPos and bitOffset. Only the longest reports an
        /// ErrorCode; the others return the IChannel alone.
        /// </summary>
        IChannel CreateChildDataChannel(string name, UInt32 relativeByteOffset);

        IChannel CreateChildDataChannel(string name, UInt32 relativeByteOffset, UInt32 bitCount, ChannelDataType channelDataType, IComment comment);

        IChannel CreateChildDataChannel(string name, UInt32 relativeByteOffset, UInt32 bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion);

        IChannel CreateChildDataChannel(string name, UInt32 relativeByteOffset, UInt32 bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, UInt32 invalBitPos, byte bitOffset);

        IChannel CreateChildDataChannel(string name, UInt32 relativeByteOffset, UInt32 bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, UInt32 invalBitPos, byte bitOffset, ref ErrorCode errorCode);

        /// <summary>
        /// Each child MLSD creator needs a sizeChannel and maxByteCount besides the offset. As with
        /// the data-channel creators, only the last overload has an ErrorCode.
        /// </summary>
        IChannel CreateChildMLSDChannel(string name, UInt32 relativeByteOffset, IChannel sizeChannel, UInt32 maxByteCount);

        IChannel CreateChildMLSDChannel(string name, UInt32 relativeByteOffset, IChannel sizeChannel, UInt32 maxByteCount, ChannelDataType channelDataType, IComment comment);

        IChannel CreateChildMLSDChannel(string name, UInt32 relativeByteOffset, IChannel sizeChannel, UInt32 maxByteCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, UInt32 invalBitPos);

        IChannel CreateChildMLSDChannel(string name, UInt32 relativeByteOffset, IChannel sizeChannel, UInt32 maxByteCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, UInt32 invalBitPos, ref ErrorCode errorCode);

        IChannel CreateChildVLSDChannel(string name, UInt32 relativeByteOffset);

        IChannel CreateChildVLSDChannel(string name, UInt32 relativeByteOffset, ChannelDataType channelDataType, IComment comment);

        IChannel CreateChildVLSDChannel(string name, UInt32 relativeByteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, UInt32 invalBitPos);

        IChannel CreateChildVLSDChannel(string name, UInt32 relativeByteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, UInt32 invalBitPos, ref ErrorCode errorCode);

        /// <summary>
        /// Each range setter takes an isValid flag alongside the bounds, so the bounds and their
        /// validity are written in one call.
        /// </summary>
        ErrorCode SetValueRange(double minV, double maxV, [MarshalAs(UnmanagedType.U1)]bool isValid);

        ErrorCode SetLimitRange(double minV, double maxV, [MarshalAs(UnmanagedType.U1)]bool isValid);

        ErrorCode SetExtLimitRange(double minV, double maxV, [MarshalAs(UnmanagedType.U1)]bool isValid);

        ErrorCode SetPrecision(byte precision, [MarshalAs(UnmanagedType.U1)]bool isValid);

        ErrorCode SetFlagState(UInt32 flag, [MarshalAs(UnmanagedType.U1)]bool state);

        ErrorCode SetFlagState(ChannelFlags flag, [MarshalAs(UnmanagedType.U1)]bool state);
        
        /// <summary>
        /// Returns a status and writes index through ref, so the caller must assign the UInt64
        /// before the call.
        /// </summary>
        ErrorCode AddAttachment(IAttachment attachment, ref UInt64 index);

        ErrorCode SetSyncStreamAttachment(IAttachment attachment);

        ErrorCode SetComment(IComment comment);

        ErrorCode SetSourceInfo(ISourceInfo sourceInfo);

        ErrorCode SetConversion(IConversion conversion);

        ErrorCode SetUnit(IUnit unit);

        IChannel GetDefaultXChannel();

        IChannel GetDefaultXChannel(ref ErrorCode errorCode);

        ErrorCode SetDefaultXChannel(IChannel channel);

        ErrorCode SetPhysRange(double minV, double maxV, [MarshalAs(UnmanagedType.U1)]bool isValid);
        
        ErrorCode ReadPhysRange(ref double minV, ref double maxV);
        
        double ReadPhysRangeMin();
        
        double ReadPhysRangeMax();

        ErrorCode SetDisplayName(string displayName);
        /// <summary>
        /// Options are given as DataPointerOptionsFlags or, in the ErrorCode form only, as a raw
        /// UInt32.
        /// </summary>
        IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags);
        IDataPointer CreateDataPointerEx(UInt32 flags, ref ErrorCode errorCode);
        IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags, ref ErrorCode errorCode);
        ErrorCode RemoveAttachmentRef(UInt64 index);
        ErrorCode RemoveAllAttachmentRefsTo(IAttachment attachment);
        /// <summary>
        /// dimCount is a UInt16 passed beside dimSizeArray, so the signature does not tie it to
        /// dimSizeArray.Length. The longer overload adds array type, property flags, byteOffsetBase
        /// and invalBitPosBase.
        /// </summary>
        ErrorCode ConvertToArray(UInt16 dimCount, UInt64[] dimSizeArray);
        ErrorCode ConvertToArray(UInt16 dimCount, UInt64[] dimSizeArray, ArrayType type, ArrayPropertyFlags flags, int byteOffsetBase, UInt32 invalBitPosBase);
        IArrayInfo GetArrayInfo();
        IArrayInfo GetArrayInfo(ref ErrorCode errorCode);
        IEventSet GetEventSet();
        IEventSet GetEventSet(EventFilterFlags filterFlags);
        IEventSet GetEventSet(UInt32 filterFlags, ref ErrorCode errorCode);
        IEventSet GetEventSet(EventFilterFlags filterFlags, ref ErrorCode errorCode);
        ErrorCode SetName(string name);
        long GetBlockStartAddress();
        ErrorCode SetDataTypeAndBitCount(ChannelDataType dataType, UInt32 bitCount);
        IEvent GetTemplateEvent();
        IEvent GetTemplateEvent(ref ErrorCode errorCode);
        UInt64 GetVLSDRecordIdentifier();
        UInt64 GetVLSDRecordIdentifier(ref ErrorCode errorCode);
        /// <summary>
        /// Each TransformChannel overload appends one parameter after bitCount: bitOffset, flags,
        /// invalBitPos, then syncType. The last three differ by taking streamAttachment,
        /// sizeChannel, or both.
        /// </summary>
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount);
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount, byte bitOffset);
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount, byte bitOffset, ChannelFlags flags);
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount, byte bitOffset, ChannelFlags flags, UInt32 invalBitPos);
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount, byte bitOffset, ChannelFlags flags, UInt32 invalBitPos, SyncType syncType);
        /// <summary>
        /// This overload and the next differ only in the last parameter type, IAttachment versus
        /// IChannel. A bare null there is therefore ambiguous and needs a cast such as
        /// (IAttachment)null.
        /// </summary>
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount, byte bitOffset, ChannelFlags flags, UInt32 invalBitPos, SyncType syncType, IAttachment streamAttachment);
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount, byte bitOffset, ChannelFlags flags, UInt32 invalBitPos, SyncType syncType, IChannel sizeChannel);
        ErrorCode TransformChannel(ChannelType type, UInt32 byteOffset, ChannelDataType dataType, UInt32 bitCount, byte bitOffset, ChannelFlags flags, UInt32 invalBitPos, SyncType syncType, IChannel sizeChannel, IAttachment streamAttachment);
    }
}
