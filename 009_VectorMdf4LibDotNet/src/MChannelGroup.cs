/*
 * Wraps a native MDF4Lib channel group pointer behind the managed IChannelGroup interface, and
 * most of the code here is convenience overloads. Each overload without an error code parameter
 * creates a local ErrorCode set to eOK and passes it by reference to the overload that takes one.
 * It returns only that call's result, so any error reported through the code is dropped and
 * callers see failure only through the return value. Other overloads fill in defaults, such as
 * eTimeSync, zero filter flags, 64-bit little-endian reals or no compression, before forwarding.
 * The native pointer is exposed through GetPtr and released through Dispose, which routes to the
 * base class cleanup.
 */
using MDF4Lib;
using System;
using System.Runtime.InteropServices;


namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MChannelGroup : MBase, Vector.Mdf4LibDotNet.IChannelGroup
	{
		/// <summary>
		/// Native interface pointer for this channel group. GetPtr hands it out as an IntPtr, so a
		/// null pointer surfaces as IntPtr.Zero.
		/// </summary>
		unsafe private MDF4Lib.IChannelGroup *m_pChannelGroup;






















		/// <summary>
		/// This is the single cleanup path: Dispose calls it, and it hands off to the base class's
		/// ReleaseResources rather than touching m_pChannelGroup itself.
		/// </summary>
		private void  Release()
		{
			//If the class property is set then call the native destructor to release the property
			ReleaseResources();
		}
		/// <summary>
		/// Returns the address held in m_pChannelGroup wrapped as an IntPtr; a null field yields
		/// IntPtr.Zero.
		/// </summary>
		public sealed override unsafe System.IntPtr GetPtr()
		{
			
			return ( new System.IntPtr(m_pChannelGroup) ) ;
		}
		public IComment GetComment()
		{
			// The local code starts at eOK and is thrown away after the call. The same pattern
			// repeats in the overloads below, so their errors never reach the caller.
			ErrorCode em = ErrorCode.eOK;
			return GetComment(ref em);
		}
		public IComment GetDataGroupComment()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetDataGroupComment(ref em);
		}
		public String GetAcquisitionName()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetAcquisitionName(ref em);
		}
		public ISourceInfo GetSourceInfo()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetSourceInfo(ref em);
		}
		public IChannel GetMasterChannel()
		{
			ErrorCode em = ErrorCode.eOK;
			// With no sync type given, the time-synchronised master channel is requested; use the
			// overload with masterSyncType for other kinds.
			return GetMasterChannel(Vector.Mdf4LibDotNet.SyncType.eTimeSync, ref em);
		}
		public IChannel GetMasterChannel(Vector.Mdf4LibDotNet.SyncType masterSyncType)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetMasterChannel(masterSyncType, ref em);
		}
		public Vector.Mdf4LibDotNet.IChannelSet GetChannelSet()
		{
			ErrorCode em = ErrorCode.eOK;
			// Filter flags of 0u mean no ChannelFilterFlags bits are set in the request.
			return GetChannelSet(0u, ref em);
		}
		public Vector.Mdf4LibDotNet.IChannelSet GetChannelSet(Vector.Mdf4LibDotNet.ChannelFilterFlags filterFlags)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelSet(filterFlags, ref em);
		}
		public bool IsSorted()
		{
			ErrorCode em = ErrorCode.eOK;
			return IsSorted(ref em);
		}
		public IDataPointer CreateDataPointer()
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataPointer(ref em);
		}
		public bool ContainsBusEvent()
		{
			ErrorCode em = ErrorCode.eOK;
			return ContainsBusEvent(ref em);
		}
		public Vector.Mdf4LibDotNet.BusEventType GetBusEventType()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetBusEventType(ref em);
		}
		public IChannel CreateMasterChannel(String name, uint byteOffset, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType)
		{
			ErrorCode em = ErrorCode.eOK;
			// Leaves the sync type at eTimeSync and passes null for the four optional arguments
			// that follow it in the full overload.
			return CreateMasterChannel(name, byteOffset, bitCount, dataType, Vector.Mdf4LibDotNet.SyncType.eTimeSync, null, null, null, null, ref em);
		}
		public IChannel CreateMasterChannel(String name, uint byteOffset, double conversionFactor, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType)
		{
			ErrorCode em = ErrorCode.eOK;
			// This variant forwards to a different full overload that also takes a conversion
			// factor, with one null optional argument after the sync type.
			return CreateMasterChannel(name, byteOffset, conversionFactor, bitCount, dataType, Vector.Mdf4LibDotNet.SyncType.eTimeSync, null, ref em);
		}
		public IChannel CreateMasterChannel(String name)
		{
			ErrorCode em = ErrorCode.eOK;
			// The defaults give a time master at byte offset 0 with factor 1.0, stored as a 64-bit
			// little-endian real, which is an 8-byte double in each record.
			return CreateMasterChannel(name, 0, 1.0, 64, Vector.Mdf4LibDotNet.ChannelDataType.eReal_LE, Vector.Mdf4LibDotNet.SyncType.eTimeSync, null, ref em);
		}
		public IChannel CreateDataChannel(String name, uint byteOffset, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, Vector.Mdf4LibDotNet.ChannelFlags flags, uint invalBitPos, byte bitOffset)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataChannel(name, byteOffset, bitCount, dataType, comment, unit, conversion, channelSource, flags, invalBitPos, bitOffset, ref em);
		}
		public IChannel CreateDataChannel(String name, uint byteOffset, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource)
		{
			ErrorCode em = ErrorCode.eOK;
			// The shorter CreateDataChannel overloads all forward to the full one. Each omitted
			// object becomes null, the flags become eFlagUnspecified, and both invalBitPos and
			// bitOffset become 0.
			return CreateDataChannel(name, byteOffset, bitCount, dataType, comment, unit, conversion, channelSource, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, 0, ref em);
		}
		public IChannel CreateDataChannel(String name, uint byteOffset, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataChannel(name, byteOffset, bitCount, dataType, comment, unit, conversion, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, 0, ref em);
		}
		public IChannel CreateDataChannel(String name, uint byteOffset, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataChannel(name, byteOffset, bitCount, dataType, comment, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, 0, ref em);
		}
		public IChannel CreateDataChannel(String name, uint byteOffset, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataChannel(name, byteOffset, bitCount, dataType, null, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, 0, ref em);
		}
		public IChannel CreateDataChannel(String name, uint byteOffset)
		{
			ErrorCode em = ErrorCode.eOK;
			// With only a name and offset, the channel is typed as a 64-bit little-endian real.
			// For example, byteOffset 8 covers 8 bytes, from record byte 8 to byte 15.
			return CreateDataChannel(name, byteOffset, 64, Vector.Mdf4LibDotNet.ChannelDataType.eReal_LE, null, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, 0, ref em);
		}
		public IChannel CreateVLSDChannel(String name, uint byteOffset, Vector.Mdf4LibDotNet.ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, Vector.Mdf4LibDotNet.ChannelFlags flags, uint invalBitPos)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateVLSDChannel(name, byteOffset, channelDataType, comment, unit, conversion, channelSource, flags, invalBitPos, ref em);
		}
		public IChannel CreateVLSDChannel(String name, uint byteOffset, Vector.Mdf4LibDotNet.ChannelDataType channelDataType, IComment comment)
		{
			ErrorCode em = ErrorCode.eOK;
			// VLSD overloads take no bit count. Omitted arguments become null, eFlagUnspecified
			// and an invalBitPos of 0.
			return CreateVLSDChannel(name, byteOffset, channelDataType, comment, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, ref em);
		}
		public IChannel CreateVLSDChannel(String name, uint byteOffset, Vector.Mdf4LibDotNet.ChannelDataType channelDataType)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateVLSDChannel(name, byteOffset, channelDataType, null, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, ref em);
		}
		public IChannel CreateVLSDChannel(String name, uint byteOffset)
		{
			ErrorCode em = ErrorCode.eOK;
			// The default data type for a VLSD channel is eByteArray.
			return CreateVLSDChannel(name, byteOffset, Vector.Mdf4LibDotNet.ChannelDataType.eByteArray, null, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, ref em);
		}
		public IChannel CreateMLSDChannel(String name, uint byteOffset, IChannel sizeChannel, uint maxByteCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, Vector.Mdf4LibDotNet.ChannelFlags flags, uint invalBitPos)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateMLSDChannel(name, byteOffset, sizeChannel, maxByteCount, dataType, comment, unit, conversion, channelSource, flags, invalBitPos, ref em);
		}
		public IChannel CreateMLSDChannel(String name, uint byteOffset, IChannel sizeChannel, uint maxByteCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateMLSDChannel(name, byteOffset, sizeChannel, maxByteCount, dataType, comment, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, ref em);
		}
		public IChannel CreateMLSDChannel(String name, uint byteOffset, IChannel sizeChannel, uint maxByteCount)
		{
			ErrorCode em = ErrorCode.eOK;
			// Besides the usual null and zero defaults, the shortest MLSD form stores the data as
			// eByteArray. sizeChannel and maxByteCount are passed through unchanged in every MLSD
			// overload.
			return CreateMLSDChannel(name, byteOffset, sizeChannel, maxByteCount
				                  , Vector.Mdf4LibDotNet.ChannelDataType.eByteArray, null, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, ref em);
		}
		public IChannel CreateStreamSyncChannel(String name, uint byteOffset
		                                               , IAttachment streamAttachment, Vector.Mdf4LibDotNet.SyncType syncType, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, Vector.Mdf4LibDotNet.ChannelFlags flags, uint invalBitPos)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateStreamSyncChannel(name, byteOffset, streamAttachment, syncType, bitCount, dataType, comment, unit, conversion, channelSource, flags, invalBitPos, ref em);
		}
		public IChannel CreateStreamSyncChannel(String name, uint byteOffset
		                                               , IAttachment streamAttachment, Vector.Mdf4LibDotNet.SyncType syncType, uint bitCount, Vector.Mdf4LibDotNet.ChannelDataType dataType, IComment comment)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateStreamSyncChannel(name, byteOffset, streamAttachment, syncType, bitCount, dataType, comment, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, ref em);
		}
		public IChannel CreateStreamSyncChannel(String name, uint byteOffset, IAttachment streamAttachment)
		{
			ErrorCode em = ErrorCode.eOK;
			// The short stream-sync form uses eIndexSync with a 32-bit unsigned little-endian
			// integer, unlike the master-channel defaults, which use eTimeSync.
			return CreateStreamSyncChannel(name, byteOffset, streamAttachment, Vector.Mdf4LibDotNet.SyncType.eIndexSync, 32, Vector.Mdf4LibDotNet.ChannelDataType.eInteger_Unsigned_LE, null, null, null, null, Vector.Mdf4LibDotNet.ChannelFlags.eFlagUnspecified, 0, ref em);
		}
		public IDataWriter CreateDataWriter(Vector.Mdf4LibDotNet.DataWriterOptionFlags options, uint recordCountForWriteBuffer, Vector.Mdf4LibDotNet.ZipTypeAndLevel zipTypeAndLevel)
		{
			ErrorCode em = ErrorCode.eOK;
			// Record count and compression come from the caller here; the shorter overloads fill
			// in 0 records and eNoCompression.
			return CreateDataWriter(options, ref em, recordCountForWriteBuffer, zipTypeAndLevel);
		}
		public IDataWriter CreateDataWriter(Vector.Mdf4LibDotNet.DataWriterOptionFlags options, Vector.Mdf4LibDotNet.ZipTypeAndLevel zipTypeAndLevel)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataWriter(options, ref em, 0, zipTypeAndLevel);
		}
		public IDataWriter CreateDataWriter(Vector.Mdf4LibDotNet.DataWriterOptionFlags options)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataWriter(options, ref em, 0, Vector.Mdf4LibDotNet.ZipTypeAndLevel.eNoCompression);
		}
		public IDataWriter CreateDataWriter(Vector.Mdf4LibDotNet.ZipTypeAndLevel zipTypeAndLevel)
		{
			ErrorCode em = ErrorCode.eOK;
			// Overloads without an options argument forward to a different full CreateDataWriter
			// that takes no options, rather than passing a zero flag value.
			return CreateDataWriter(ref em, 0, zipTypeAndLevel);
		}
		public IDataWriter CreateDataWriter(uint recordCountForWriteBuffer, Vector.Mdf4LibDotNet.ZipTypeAndLevel zipTypeAndLevel)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataWriter(ref em, recordCountForWriteBuffer, zipTypeAndLevel);
		}
		public IDataWriter CreateDataWriter()
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataWriter(ref em, 0, Vector.Mdf4LibDotNet.ZipTypeAndLevel.eNoCompression);
		}
		public ushort GetPathSeparatorChar()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetPathSeparatorChar(ref em);
		}
		public IDataPointer CreateDataPointerEx()
		{
			ErrorCode em = ErrorCode.eOK;
			// Uses eUseReadBuffer as the pointer option when none is given.
			return CreateDataPointerEx(Vector.Mdf4LibDotNet.DataPointerOptionsFlags.eUseReadBuffer, ref em);
		}
		public IDataPointer CreateDataPointerEx(Vector.Mdf4LibDotNet.DataPointerOptionsFlags flags, ref Vector.Mdf4LibDotNet.ErrorCode errorCode)
		{
			// The enum is cast to uint because the forwarded overload takes raw flag bits;
			// combined flags pass through unchanged.
			return CreateDataPointerEx((uint)flags, ref errorCode);
		}

		public IDataPointer CreateDataPointerEx(Vector.Mdf4LibDotNet.DataPointerOptionsFlags flags)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateDataPointerEx((uint)flags, ref em);
		}
		
		
		public Vector.Mdf4LibDotNet.IEventSet GetEventSet()
		{
			ErrorCode em = ErrorCode.eOK;
			// As with GetChannelSet, 0u requests the set with no filter bits.
			return GetEventSet(0u, ref em);
		}
		public Vector.Mdf4LibDotNet.IEventSet GetEventSet(Vector.Mdf4LibDotNet.EventFilterFlags filterFlags)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetEventSet(filterFlags, ref em);
		}
		public bool ContainsEventSignal()
		{
			ErrorCode em = ErrorCode.eOK;
			return ContainsEventSignal(ref em);
		}
		public bool UsesMasterChannelGroup()
		{
			ErrorCode em = ErrorCode.eOK;
			return UsesMasterChannelGroup(ref em);
		}

		public IChannelGroup GetMasterChannelGroup()
		{
			// This overload has no error code of its own; the masterSyncType overload it calls
			// creates and discards one.
			return GetMasterChannelGroup(Vector.Mdf4LibDotNet.SyncType.eTimeSync);
		}
		public IChannelGroup GetMasterChannelGroup(Vector.Mdf4LibDotNet.SyncType masterSyncType)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetMasterChannelGroup(masterSyncType, ref em);
		}
		public IChannel GetMasterChannelEx()
		{
			return GetMasterChannelEx(Vector.Mdf4LibDotNet.SyncType.eTimeSync);
		}
		public IChannel GetMasterChannelEx(Vector.Mdf4LibDotNet.SyncType masterSyncType)
		{
			// The chain fills in eTimeSync and then considerMasterChannelGroup true before the
			// final overload creates the discarded error code.
			return GetMasterChannelEx(masterSyncType, true);
		}

		public IChannel GetMasterChannelEx(Vector.Mdf4LibDotNet.SyncType masterSyncType, bool considerMasterChannelGroup)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetMasterChannelEx(masterSyncType, considerMasterChannelGroup, ref em);
		}
		public Vector.Mdf4LibDotNet.ErrorCode ResetData()
		{
			// Unlike the getters, ResetData returns the error code itself, so this default-options
			// form still reports failure to the caller.
			return ResetData(Vector.Mdf4LibDotNet.ResetDataOptionFlags.eResetDataOptionUnspecified);
		}
		public ulong GetRecordIdentifier()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetRecordIdentifier(ref em);
		}
		public Byte GetSizeOfRecordIdentifier()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetSizeOfRecordIdentifier(ref em);
		}
		public Byte GetSizeOfRecordIdentifier(ref ErrorCode errorCode)
		{
			Boolean isVlsd = false;
			// Any value written to isVlsd is dropped here; call the overload with two references
			// to see it.
			return GetSizeOfRecordIdentifier(ref isVlsd, ref errorCode);
		}
		public Boolean ContainsVLSD()
		{
			ErrorCode em = ErrorCode.eOK;
			return ContainsVLSD(ref em);
		}
		public Vector.Mdf4LibDotNet.IGroupDataWriter CreateGroupDataWriter(Vector.Mdf4LibDotNet.GroupDataWriterOptionFlags options)
		{
			ErrorCode em = ErrorCode.eOK;
			return CreateGroupDataWriter(options, ref em);
		}
		public Vector.Mdf4LibDotNet.IGroupDataWriter CreateGroupDataWriter(Vector.Mdf4LibDotNet.GroupDataWriterOptionFlags options, ref Vector.Mdf4LibDotNet.ErrorCode errorCode)
		{
			// These two overloads chain, so the full CreateGroupDataWriter receives a record count
			// of 0 and then eNoCompression when they are not given. The caller's errorCode
			// reference is passed straight through.
			return CreateGroupDataWriter(options, ref errorCode, 0);
		}
		public Vector.Mdf4LibDotNet.IGroupDataWriter CreateGroupDataWriter(Vector.Mdf4LibDotNet.GroupDataWriterOptionFlags options, ref Vector.Mdf4LibDotNet.ErrorCode errorCode, uint recordCountForWriteBuffer)
		{
			return CreateGroupDataWriter(options, ref errorCode, recordCountForWriteBuffer, Vector.Mdf4LibDotNet.ZipTypeAndLevel.eNoCompression);
		}
		protected sealed override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			// The same Release runs whatever the value of disposing.
			Release();
		}
	}
}
