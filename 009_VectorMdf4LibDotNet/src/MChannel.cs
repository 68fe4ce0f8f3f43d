/*
 * Wraps a native channel interface pointer and exposes the managed IChannel members as convenience
 * overloads. Each getter and create overload declares a local ErrorCode that starts at eOK, fills
 * in default arguments, and forwards to a fuller overload in another part of this partial class
 * that takes the ErrorCode by reference. The code reported there is then dropped, so these callers
 * see only the returned value. The TransformChannel and ConvertToArray overloads instead hand the
 * ErrorCode back to the caller. Disposal runs the channel's release step and suppresses
 * finalization, and GetPtr exposes the stored pointer to other wrappers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MDF4Lib;


#pragma warning disable 1591 // Ignore "Missing XML Comment" warning

namespace Vector.Mdf4LibDotNet
{
    #region INTERNAL

    internal sealed partial class MChannel : MBase, IChannel
    {
        #region SOURCE

        /// <summary>
        /// Native interface this wrapper speaks for; it starts null, and GetPtr hands it out as an
        /// IntPtr.
        /// </summary>
        private unsafe MDF4Lib.IChannel* m_pChannel = null;

        /// <summary>
        /// Single place where the release step runs on teardown; both Dispose overloads reach it
        /// through Dispose(bool).
        /// </summary>
        private void specialFunctionCallbackOnRelease()
        {
            releaseChannelDelegateObject();
        }

        public override unsafe IntPtr GetPtr()
        {
            // A null m_pChannel yields IntPtr.Zero, so callers can compare the result against
            // IntPtr.Zero.
            var result = new IntPtr((void*)m_pChannel);
            return result;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is not read here, so the release step runs the same way whatever
            // value is passed.
            specialFunctionCallbackOnRelease();
        }

        public new void Dispose()
        {
            // Runs the release step first, then tells the GC that a finalizer need not run for
            // this instance.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        public string GetName()
        {
            // The error code is local and discarded, so a caller who needs to know why no name
            // came back must call the GetName(ref ErrorCode) overload instead.
            ErrorCode error = ErrorCode.eOK;
            return GetName(ref error);
        }

        public string GetMessageName()
        {
            ErrorCode error = ErrorCode.eOK;
            // messageId and messageIndex are extra outputs of the full overload; this wrapper
            // throws them away along with the error code and keeps only the returned name.
            Int64 messageId = 0; Int64 messageIndex = 0;
            return GetMessageName(ref error, ref messageId, ref messageIndex);
        }

        public string GetExtendedNamePrefix()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetExtendedNamePrefix(ref error);
        }

        public string GetDisplayName()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetDisplayName(ref error);
        }

        public string GetDescription()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetDescription(ref error);
        }

        public IComment GetComment()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetComment(ref error);
        }

        public ISourceInfo GetSourceInfo()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetSourceInfo(ref error);
        }

        public CompositionType GetCompositionType()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetCompositionType(ref error);
        }

        public ComponentType GetComponentType()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetComponentType(ref error);
        }

        public IConversion GetConversion()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetConversion(ref error);
        }

        public IUnit GetUnit([MarshalAs(UnmanagedType.U1)] bool channelOnly)
        {
            ErrorCode error = ErrorCode.eOK;
            // channelOnly passes straight through, and only the error code is dropped; the same
            // holds for GetPrecision below.
            return GetUnit(channelOnly, ref error);
        }

        public byte GetPrecision([MarshalAs(UnmanagedType.U1)] bool channelOnly)
        {
            ErrorCode error = ErrorCode.eOK;
            return GetPrecision(channelOnly, ref error);
        }

        public IChannelGroup GetChannelGroup()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetChannelGroup(ref error);
        }

        public IChannelSet GetChildChannelSet()
        {
            ErrorCode error = ErrorCode.eOK;
            // Passes zero as the filter value, so the call runs with no filter flag bits set.
            return GetChildChannelSet((uint)0, ref error);
        }

        public IChannelSet GetChildChannelSet(ChannelFilterFlags filterFlags)
        {
            ErrorCode error = ErrorCode.eOK;
            return GetChildChannelSet(filterFlags, ref error);
        }

        public ulong GetAttachmentCount()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetAttachmentCount(ref error);
        }

        public IAttachment GetAttachment(ulong index)
        {
            ErrorCode error = ErrorCode.eOK;
            return GetAttachment(index, ref error);
        }

        public IAttachment GetSyncStreamAttachment()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetSyncStreamAttachment(ref error);
        }

        public IDataPointer CreateDataPointer()
        {
            ErrorCode error = ErrorCode.eOK;
            return CreateDataPointer(ref error);
        }

        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset)
        {
            ErrorCode error = ErrorCode.eOK;
            // Defaults are 64 bits of eReal_LE data, no comment, unit or conversion,
            // eFlagUnspecified, invalidation bit position 0 and bit offset 0. For example,
            // CreateChildDataChannel("speed", 8) asks for a 64-bit eReal_LE child at relative byte
            // offset 8.
            return CreateChildDataChannel(name, relativeByteOffset, (uint)64, ChannelDataType.eReal_LE, (IComment)null, (IUnit)null, (IConversion)null, ChannelFlags.eFlagUnspecified, (uint)0, (byte)0, ref error);
        }

        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset, uint bitCount, ChannelDataType channelDataType, IComment comment)
        {
            ErrorCode error = ErrorCode.eOK;
            // Same defaults as the two-argument form, except that the caller chooses the bit
            // count, data type and comment.
            return CreateChildDataChannel(name, relativeByteOffset, bitCount, channelDataType, comment, (IUnit)null, (IConversion)null, ChannelFlags.eFlagUnspecified, (uint)0, (byte)0, ref error);
        }

        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset, uint bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion)
        {
            ErrorCode error = ErrorCode.eOK;
            // Only flags, invalidation bit position and bit offset keep their defaults in this
            // form.
            return CreateChildDataChannel(name, relativeByteOffset, bitCount, channelDataType, comment, unit, conversion, ChannelFlags.eFlagUnspecified, (uint)0, (byte)0, ref error);
        }

        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset, uint bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos, byte bitOffset)
        {
            ErrorCode error = ErrorCode.eOK;
            return CreateChildDataChannel(name, relativeByteOffset, bitCount, channelDataType, comment, unit, conversion, flags, invalBitPos, bitOffset, ref error);
        }

        public IChannel CreateChildMLSDChannel(string name, uint relativeByteOffset, IChannel sizeChannel, uint maxByteCount)
        {
            ErrorCode error = ErrorCode.eOK;
            // MLSD children default to eByteArray data with no comment, unit or conversion; the
            // size channel and maxByteCount always come from the caller.
            return CreateChildMLSDChannel(name, relativeByteOffset, sizeChannel, maxByteCount, ChannelDataType.eByteArray, (IComment)null, (IUnit)null, (IConversion)null, ChannelFlags.eFlagUnspecified, (uint)0, ref error);
        }

        public IChannel CreateChildMLSDChannel(string name, uint relativeByteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType channelDataType, IComment comment)
        {
            ErrorCode error = ErrorCode.eOK;
            return CreateChildMLSDChannel(name, relativeByteOffset, sizeChannel, maxByteCount, channelDataType, comment, (IUnit)null, (IConversion)null, ChannelFlags.eFlagUnspecified, (uint)0, ref error);
        }

        public IChannel CreateChildMLSDChannel(string name, uint relativeByteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos)
        {
            ErrorCode error = ErrorCode.eOK;
            return CreateChildMLSDChannel(name, relativeByteOffset, sizeChannel, maxByteCount, channelDataType, comment, unit, conversion, flags, invalBitPos, ref error);
        }

        public IChannel CreateChildVLSDChannel(string name, uint relativeByteOffset)
        {
            ErrorCode error = ErrorCode.eOK;
            // VLSD children take only a name and an offset here. The data type defaults to
            // eByteArray, the flags to eFlagUnspecified and the invalidation bit position to 0.
            // Unlike the data and MLSD forms, there is no bit count or size channel to pass.
            return CreateChildVLSDChannel(name, relativeByteOffset, ChannelDataType.eByteArray, (IComment)null, (IUnit)null, (IConversion)null, ChannelFlags.eFlagUnspecified, (uint)0, ref error);
        }

        public IChannel CreateChildVLSDChannel(string name, uint relativeByteOffset, ChannelDataType channelDataType, IComment comment)
        {
            ErrorCode error = ErrorCode.eOK;
            return CreateChildVLSDChannel(name, relativeByteOffset, channelDataType, comment, (IUnit)null, (IConversion)null, ChannelFlags.eFlagUnspecified, (uint)0, ref error);
        }

        public IChannel CreateChildVLSDChannel(string name, uint relativeByteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos)
        {
            ErrorCode error = ErrorCode.eOK;
            return CreateChildVLSDChannel(name, relativeByteOffset, channelDataType, comment, unit, conversion, flags, invalBitPos, ref error);
        }

        public IChannel GetDefaultXChannel()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetDefaultXChannel(ref error);
        }

        public IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags)
        {
            ErrorCode error = ErrorCode.eOK;
            return CreateDataPointerEx(flags, ref error);
        }


        public ErrorCode ConvertToArray(UInt16 dimCount, UInt64[] dimSizeArray)
        {
            // Unlike the getters, this returns the result code to the caller. The array defaults
            // to eIsValueArray with eArrayPropertyUnspecified, and the last two arguments are
            // zero.
            return ConvertToArray(dimCount, dimSizeArray, ArrayType.eIsValueArray, ArrayPropertyFlags.eArrayPropertyUnspecified, 0, 0);
        }

        public IArrayInfo GetArrayInfo()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetArrayInfo(ref error);
        }

        public IEventSet GetEventSet()
        {
            ErrorCode error = ErrorCode.eOK;
            // The literal 0 converts implicitly to EventFilterFlags, so this asks for the event
            // set with no filter flag bits set.
            return GetEventSet(0, ref error);
        }

        public IEventSet GetEventSet(EventFilterFlags filterFlags)
        {
            ErrorCode error = ErrorCode.eOK;
            return GetEventSet(filterFlags, ref error);
        }

        public IEvent GetTemplateEvent()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetTemplateEvent(ref error);
        }

        public UInt64 GetVLSDRecordIdentifier()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetVLSDRecordIdentifier(ref error);
        }

        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount)
        {
            // Every TransformChannel overload funnels into the ten-argument form. The missing tail
            // is filled with bitOffset 0, eFlagUnspecified, invalBitPos 0, SyncType.eNoSync, no
            // size channel and no stream attachment, and the form's ErrorCode is returned
            // unchanged.
            return TransformChannel(type, byteOffset, dataType, bitCount, (byte)0, ChannelFlags.eFlagUnspecified, (uint)0, SyncType.eNoSync, (IChannel)null, (IAttachment)null);
        }

        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset)
        {
            return TransformChannel(type, byteOffset, dataType, bitCount, bitOffset, ChannelFlags.eFlagUnspecified, (uint)0, SyncType.eNoSync, (IChannel)null, (IAttachment)null);
        }

        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags)
        {
            return TransformChannel(type, byteOffset, dataType, bitCount, bitOffset, flags, (uint)0, SyncType.eNoSync, (IChannel)null, (IAttachment)null);
        }

        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos)
        {
            return TransformChannel(type, byteOffset, dataType, bitCount, bitOffset, flags, invalBitPos, SyncType.eNoSync, (IChannel)null, (IAttachment)null);
        }

        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos, SyncType syncType, IAttachment streamAttachment)
        {
            // This overload supplies a stream attachment but still passes a null size channel,
            // because the attachment is the last parameter of the full form.
            return TransformChannel(type, byteOffset, dataType, bitCount, bitOffset, flags, invalBitPos, syncType, (IChannel)null, streamAttachment);
        }

        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos, SyncType syncType)
        {
            return TransformChannel(type, byteOffset, dataType, bitCount, bitOffset, flags, invalBitPos, syncType, (IChannel)null, (IAttachment)null);
        }

        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos, SyncType syncType, IChannel sizeChannel)
        {
            // The size channel is passed and the stream attachment is left null; a caller who
            // needs both must use the full overload.
            return TransformChannel(type, byteOffset, dataType, bitCount, bitOffset, flags, invalBitPos, syncType, sizeChannel, (IAttachment)null);
        }
        #endregion
    }

    #endregion // INTERNAL
}
