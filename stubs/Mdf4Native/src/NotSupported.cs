// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: the members of 009's interfaces
// that RENDANOR.Vector.MDF does not call. They are not part of the replacement and throw NotSupportedException.
using System;
using System.Numerics;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class FileManager : IFileManager
    {
        public ErrorCode ConvertToMdf(string source, ConvertSrcType sourceType, string destination, ConvertDstType destinationType) { throw new NotSupportedException(); }
        public ErrorCode ConvertToMdf(string source, ConvertSrcType sourceType, string destination, ConvertDstType destinationType, ConvertToMdfType type, ConvertToMdfOptionsFlags options, ushort mdfVersion, string settings, ConvertSettingsType settingsType, IConvertCallback convertCallback, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public IFile CreateFile(string filePath, ushort mdfVersion) { throw new NotSupportedException(); }
        public IFile CreateFile(string filePath, ushort mdfVersion, CreateFileOptionFlags flags) { throw new NotSupportedException(); }
        public IFile CreateFile(string filePath, ushort mdfVersion, CreateFileOptionFlags flags, bool allowMultiThreading) { throw new NotSupportedException(); }
        public IFile CreateFile(string filePath, ushort mdfVersion, CreateFileOptionFlags flags, bool allowMultiThreading, string progId) { throw new NotSupportedException(); }
        public IFile CreateFile(string filePath, ushort mdfVersion, ref ErrorCode errorCode, CreateFileOptionFlags flags, bool allowMultiThreading, string progId) { throw new NotSupportedException(); }
        public IFile CreateFile(string filePath, ushort mdfVersion, ref ErrorCode errorCode, uint flags, bool allowMultiThreading) { throw new NotSupportedException(); }
        public IFile CreateFile(string filePath, ushort mdfVersion, ref ErrorCode errorCode, uint flags, bool allowMultiThreading, string progId) { throw new NotSupportedException(); }
        public ErrorCode FinalizeFile(string srcFilePath, string dstFilePath, FinalizeFileOptionFlags flags) { throw new NotSupportedException(); }
        public ErrorCode FinalizeFile(string srcFilePath, string dstFilePath, FinalizeFileOptionFlags flags, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public ErrorCode FinalizeFile(string srcFilePath, string dstFilePath, uint flags, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public string GetCustomerName() { throw new NotSupportedException(); }
        public ErrorCode GetExpirationDate(ref int year, ref int month, ref int day) { throw new NotSupportedException(); }
        public string GetInterfaceVersion(ref byte majorVersion, ref byte minorVersion, ref byte revision) { throw new NotSupportedException(); }
        public string GetLibraryVersion(ref byte majorVersion, ref byte minorVersion, ref byte revision) { throw new NotSupportedException(); }
        public ushort GetMaxSupportedMdfVersion(byte majorVersion) { throw new NotSupportedException(); }
        public string GetSerialNumber() { throw new NotSupportedException(); }
        public IFile OpenFile(string filePath) { throw new NotSupportedException(); }
        public IFile OpenFile(string filePath, OpenFileMode mode) { throw new NotSupportedException(); }
        public IFile OpenFile(string filePath, OpenFileMode mode, bool allowMultiThreading) { throw new NotSupportedException(); }
        public ErrorCode RewriteFile(string srcFilePath, string dstFilePath, RewriteFileOptionFlags flags) { throw new NotSupportedException(); }
        public ErrorCode RewriteFile(string srcFilePath, string dstFilePath, RewriteFileOptionFlags flags, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public ErrorCode RewriteFile(string srcFilePath, string dstFilePath, uint flags, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName) { throw new NotSupportedException(); }
        public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName, string userName) { throw new NotSupportedException(); }
        public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName, string userName, string comment) { throw new NotSupportedException(); }
        public ErrorCode SortFile(string srcFilePath, string dstFilePath, SortFileOptionFlags flags) { throw new NotSupportedException(); }
        public ErrorCode SortFile(string srcFilePath, string dstFilePath, SortFileOptionFlags flags, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public ErrorCode SortFile(string srcFilePath, string dstFilePath, uint flags, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public ErrorCode UnregisterLogSink(ILogSink logSink) { throw new NotSupportedException(); }
        public ErrorCode ValidateFile(string filePath, ValidateFileOptionFlags flags, IValidateFileCallback validateFileCallback) { throw new NotSupportedException(); }
        public ErrorCode ValidateFile(string filePath, ValidateFileOptionFlags flags, IValidateFileCallback validateFileCallback, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public ErrorCode ValidateFile(string filePath, uint flags, IValidateFileCallback validateFileCallback, IProgressCallback progressCallback) { throw new NotSupportedException(); }
    }

    public sealed partial class MdfFile : IFile
    {
        public ErrorCode Close() { throw new NotSupportedException(); }
        public bool ContainsBusEvent() { throw new NotSupportedException(); }
        public bool ContainsBusEvent(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IAttachment CreateAttachment(string filePath, string mimeType, IComment comment, bool embedded, int compressionLevel, bool calculateMD5) { throw new NotSupportedException(); }
        public IAttachment CreateAttachment(string filePath, string mimeType, IComment comment, bool embedded, int compressionLevel, bool calculateMD5, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public IAttachment CreateAttachment(string filePath, string mimeType, IComment comment, bool embedded, int compressionLevel, bool calculateMD5, IProgressCallback progressCallback, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroup(string acquisitionName, ISourceInfo acquisitionSource, IComment comment) { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroupEx() { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroupEx(string acquisitionName) { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource) { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment) { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup) { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup, CreateChannelGroupOptionsFlags options) { throw new NotSupportedException(); }
        public IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup, CreateChannelGroupOptionsFlags options, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel) { throw new NotSupportedException(); }
        public IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel, bool calculateMD5) { throw new NotSupportedException(); }
        public IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel, bool calculateMD5, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel, bool calculateMD5, IProgressCallback progressCallback, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEvent CreateEvent(EventType type, EventCause cause, string name, double timeInSeconds, IComment comment) { throw new NotSupportedException(); }
        public IEvent CreateEvent(EventType type, EventCause cause, string name, double timeInSeconds, IComment comment, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEvent CreateEvent(EventType type, EventCause cause, string name, long syncBase, double syncFactor, SyncType syncType, IComment comment) { throw new NotSupportedException(); }
        public IEvent CreateEvent(EventType type, EventCause cause, string name, long syncBase, double syncFactor, SyncType syncType, IComment comment, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEvent CreateEventEx2(EventType type, EventCause cause, string name, string groupName, EventFlags flags, long syncBase, double syncFactor, SyncType syncType, IComment comment, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IAttachment CreateExternalAttachment(string filePath, CreateAttachmentFlags options, string mimeType, ulong fileSize, byte[] checksum) { throw new NotSupportedException(); }
        public IAttachment CreateExternalAttachment(string filePath, CreateAttachmentFlags options, string mimeType, ulong fileSize, byte[] checksum, IComment comment, IProgressCallback progressCallback) { throw new NotSupportedException(); }
        public IAttachment CreateExternalAttachment(string filePath, CreateAttachmentFlags options, string mimeType, ulong fileSize, byte[] checksum, IComment comment, IProgressCallback progressCallback, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IGroupDataPointer CreateGroupDataPointer() { throw new NotSupportedException(); }
        public IGroupDataPointer CreateGroupDataPointer(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IGroupDataPointer CreateGroupDataPointerEx(DataPointerOptionsFlags flags) { throw new NotSupportedException(); }
        public IGroupDataPointer CreateGroupDataPointerEx(DataPointerOptionsFlags flags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IGroupDataPointer CreateGroupDataPointerEx(uint flags) { throw new NotSupportedException(); }
        public IGroupDataPointer CreateGroupDataPointerEx(uint flags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode DeleteAttachment(ulong index, DeleteAttachmentFlags flags) { throw new NotSupportedException(); }
        public ErrorCode DeleteAttachment(ulong index, uint flags) { throw new NotSupportedException(); }
        public ErrorCode DeleteEvent(IEvent @event) { throw new NotSupportedException(); }
        public ErrorCode DeleteEvent(IEvent @event, DeleteEventFlags options) { throw new NotSupportedException(); }
        public ErrorCode DeleteEvent(IEvent @event, uint options) { throw new NotSupportedException(); }
        public ulong GetAdditionalCommentFieldCount() { throw new NotSupportedException(); }
        public ulong GetAdditionalCommentFieldCount(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetAdditionalCommentFieldName(ulong index) { throw new NotSupportedException(); }
        public string GetAdditionalCommentFieldName(ulong index, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public FieldProperties GetAdditionalCommentFieldProperties(ulong index) { throw new NotSupportedException(); }
        public FieldProperties GetAdditionalCommentFieldProperties(ulong index, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetAdditionalCommentFieldValue(ulong index) { throw new NotSupportedException(); }
        public string GetAdditionalCommentFieldValue(ulong index, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IAttachment GetAttachment(ulong index) { throw new NotSupportedException(); }
        public IAttachment GetAttachment(ulong index, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ulong GetAttachmentCount() { throw new NotSupportedException(); }
        public ulong GetAttachmentCount(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetAuthor(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public BusEventType GetBusEventType() { throw new NotSupportedException(); }
        public BusEventType GetBusEventType(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelGroup GetChannelGroup(ulong index) { throw new NotSupportedException(); }
        public ulong GetChannelGroupCount(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSet() { throw new NotSupportedException(); }
        public IChannelSet GetChannelSet(ChannelFilterFlags filterFlags) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSet(ChannelFilterFlags filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSet(uint filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IComment GetComment() { throw new NotSupportedException(); }
        public IComment GetComment(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ICreatorInfo GetCreatorInfo() { throw new NotSupportedException(); }
        public ICreatorInfo GetCreatorInfo(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetDepartment(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEventSet GetEventSet() { throw new NotSupportedException(); }
        public IEventSet GetEventSet(EventFilterFlags filterFlags) { throw new NotSupportedException(); }
        public IEventSet GetEventSet(EventFilterFlags filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEventSet GetEventSet(uint filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IFactory GetFactory() { throw new NotSupportedException(); }
        public IFactory GetFactory(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ICreatorInfo GetFileHistoryLog(ulong index) { throw new NotSupportedException(); }
        public ICreatorInfo GetFileHistoryLog(ulong index, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ulong GetFileHistoryLogCount() { throw new NotSupportedException(); }
        public ulong GetFileHistoryLogCount(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IFileSizeObserver GetFileSizeObserver() { throw new NotSupportedException(); }
        public IFileSizeObserver GetFileSizeObserver(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode GetFirstAndLastTimeStampNs(ref long firstNs, ref long lastNs) { throw new NotSupportedException(); }
        public ErrorCode GetFirstAndLastTimeStampNs(ref long firstNs, ref long lastNs, ref ulong cgIndexFirst, ref ulong cgIndexLast) { throw new NotSupportedException(); }
        public ErrorCode GetFirstAndLastTimeStampNs(ref long firstNs, ref long lastNs, ref ulong cgIndexFirst, ref ulong cgIndexLast, IChannelGroup[] excludeList) { throw new NotSupportedException(); }
        public ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs) { throw new NotSupportedException(); }
        public ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs, uint flags) { throw new NotSupportedException(); }
        public ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs, uint flags, ref ulong cgIndexFirst, ref ulong cgIndexLast) { throw new NotSupportedException(); }
        public ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs, uint flags, ref ulong cgIndexFirst, ref ulong cgIndexLast, IChannelGroup[] excludeList) { throw new NotSupportedException(); }
        public IFormatInfo GetFormatInfo() { throw new NotSupportedException(); }
        public IFormatInfo GetFormatInfo(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetPlainCommentText(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetProject(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public FieldProperties GetStandardCommentFieldProperties(StandardFieldType type) { throw new NotSupportedException(); }
        public FieldProperties GetStandardCommentFieldProperties(StandardFieldType type, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public double GetStartAngle() { throw new NotSupportedException(); }
        public double GetStartAngle(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public double GetStartDistance() { throw new NotSupportedException(); }
        public double GetStartDistance(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetSubject(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public TimeSrcClass GetTimeSourceClass() { throw new NotSupportedException(); }
        public TimeSrcClass GetTimeSourceClass(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetTimeSourceName() { throw new NotSupportedException(); }
        public string GetTimeSourceName(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool HasWriteAccess() { throw new NotSupportedException(); }
        public bool HasWriteAccess(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool IsSorted() { throw new NotSupportedException(); }
        public bool IsSorted(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode LogMessage(LogSinkLevel logLevel, string message) { throw new NotSupportedException(); }
        public ErrorCode SetComment(IComment comment) { throw new NotSupportedException(); }
        public ErrorCode SetCommentTextAndFields(string comment, string author, string department, string project, string subject, FieldProperties[] additionalCommentFields, CommentMergeFlags options) { throw new NotSupportedException(); }
        public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName) { throw new NotSupportedException(); }
        public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName, string userName) { throw new NotSupportedException(); }
        public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName, string userName, string comment) { throw new NotSupportedException(); }
        public ErrorCode SetLimit(LimitType type, int limitSize) { throw new NotSupportedException(); }
        public ErrorCode SetStartAngle(double startAngle, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode SetStartDistance(double startDistance, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode SetStartTime(ITimeStamp startTime, long offsetNs) { throw new NotSupportedException(); }
        public ErrorCode SetStartTime(ulong timeStampNs, TimeStampType timeStampType, int timeZoneOffsetMin, int daylightSavingTimeOffsetMin) { throw new NotSupportedException(); }
        public ErrorCode SetTimeSourceClassAndName(TimeSrcClass timeSourceClass, string timeSourceName) { throw new NotSupportedException(); }
        public ErrorCode UnregisterLogSink(ILogSink logSink) { throw new NotSupportedException(); }
    }

    public sealed partial class ChannelGroup : IChannelGroup
    {
        public bool ContainsBusEvent() { throw new NotSupportedException(); }
        public bool ContainsBusEvent(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool ContainsEventSignal() { throw new NotSupportedException(); }
        public bool ContainsEventSignal(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool ContainsVLSD() { throw new NotSupportedException(); }
        public bool ContainsVLSD(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel CreateDataChannel(string name, uint byteOffset) { throw new NotSupportedException(); }
        public IChannel CreateDataChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType, IComment comment) { throw new NotSupportedException(); }
        public IChannel CreateDataChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion) { throw new NotSupportedException(); }
        public IChannel CreateDataChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource) { throw new NotSupportedException(); }
        public IChannel CreateDataChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos, byte bitOffset) { throw new NotSupportedException(); }
        public IChannel CreateDataChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos, byte bitOffset, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointer() { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointer(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointerEx() { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags) { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointerEx(uint flags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IDataWriter CreateDataWriter() { throw new NotSupportedException(); }
        public IDataWriter CreateDataWriter(DataWriterOptionFlags options) { throw new NotSupportedException(); }
        public IDataWriter CreateDataWriter(DataWriterOptionFlags options, ZipTypeAndLevel zipTypeAndLevel) { throw new NotSupportedException(); }
        public IDataWriter CreateDataWriter(DataWriterOptionFlags options, ref ErrorCode errorCode, uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel) { throw new NotSupportedException(); }
        public IDataWriter CreateDataWriter(DataWriterOptionFlags options, uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel) { throw new NotSupportedException(); }
        public IDataWriter CreateDataWriter(ZipTypeAndLevel zipTypeAndLevel) { throw new NotSupportedException(); }
        public IDataWriter CreateDataWriter(uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel) { throw new NotSupportedException(); }
        public IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options) { throw new NotSupportedException(); }
        public IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options, ref ErrorCode errorCode, uint recordCountForWriteBuffer) { throw new NotSupportedException(); }
        public IGroupDataWriter CreateGroupDataWriter(GroupDataWriterOptionFlags options, ref ErrorCode errorCode, uint recordCountForWriteBuffer, ZipTypeAndLevel zipTypeAndLevel) { throw new NotSupportedException(); }
        public IChannel CreateMLSDChannel(string name, uint byteOffset, IChannel sizeChannel, uint maxByteCount) { throw new NotSupportedException(); }
        public IChannel CreateMLSDChannel(string name, uint byteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType dataType, IComment comment) { throw new NotSupportedException(); }
        public IChannel CreateMLSDChannel(string name, uint byteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos) { throw new NotSupportedException(); }
        public IChannel CreateMLSDChannel(string name, uint byteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel CreateMasterChannel(string name, uint byteOffset, double conversionFactor, uint bitCount, ChannelDataType dataType) { throw new NotSupportedException(); }
        public IChannel CreateMasterChannel(string name, uint byteOffset, double conversionFactor, uint bitCount, ChannelDataType dataType, SyncType syncType, IComment comment, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel CreateMasterChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType) { throw new NotSupportedException(); }
        public IChannel CreateMasterChannel(string name, uint byteOffset, uint bitCount, ChannelDataType dataType, SyncType syncType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel CreateStreamSyncChannel(string name, uint byteOffset, IAttachment streamAttachment) { throw new NotSupportedException(); }
        public IChannel CreateStreamSyncChannel(string name, uint byteOffset, IAttachment streamAttachment, SyncType syncType, uint bitCount, ChannelDataType dataType, IComment comment) { throw new NotSupportedException(); }
        public IChannel CreateStreamSyncChannel(string name, uint byteOffset, IAttachment streamAttachment, SyncType syncType, uint bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos) { throw new NotSupportedException(); }
        public IChannel CreateStreamSyncChannel(string name, uint byteOffset, IAttachment streamAttachment, SyncType syncType, uint bitCount, ChannelDataType dataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel CreateVLSDChannel(string name, uint byteOffset) { throw new NotSupportedException(); }
        public IChannel CreateVLSDChannel(string name, uint byteOffset, ChannelDataType channelDataType, IComment comment) { throw new NotSupportedException(); }
        public IChannel CreateVLSDChannel(string name, uint byteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos) { throw new NotSupportedException(); }
        public IChannel CreateVLSDChannel(string name, uint byteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ISourceInfo channelSource, ChannelFlags flags, uint invalBitPos, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetAcquisitionName(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public long GetBlockStartAddress() { throw new NotSupportedException(); }
        public BusEventType GetBusEventType() { throw new NotSupportedException(); }
        public BusEventType GetBusEventType(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSet() { throw new NotSupportedException(); }
        public IChannelSet GetChannelSet(ChannelFilterFlags filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSet(uint filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IComment GetComment() { throw new NotSupportedException(); }
        public IComment GetComment(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IComment GetDataGroupComment() { throw new NotSupportedException(); }
        public IComment GetDataGroupComment(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEventSet GetEventSet() { throw new NotSupportedException(); }
        public IEventSet GetEventSet(EventFilterFlags filterFlags) { throw new NotSupportedException(); }
        public IEventSet GetEventSet(EventFilterFlags filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEventSet GetEventSet(uint filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IFile GetFile() { throw new NotSupportedException(); }
        public uint GetInvalByteCount() { throw new NotSupportedException(); }
        public IChannel GetMasterChannel() { throw new NotSupportedException(); }
        public IChannel GetMasterChannel(SyncType masterSyncType) { throw new NotSupportedException(); }
        public IChannel GetMasterChannelEx() { throw new NotSupportedException(); }
        public IChannel GetMasterChannelEx(SyncType masterSyncType) { throw new NotSupportedException(); }
        public IChannel GetMasterChannelEx(SyncType masterSyncType, bool considerMasterChannelGroup) { throw new NotSupportedException(); }
        public IChannel GetMasterChannelEx(SyncType masterSyncType, bool considerMasterChannelGroup, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelGroup GetMasterChannelGroup() { throw new NotSupportedException(); }
        public IChannelGroup GetMasterChannelGroup(SyncType masterSyncType) { throw new NotSupportedException(); }
        public IChannelGroup GetMasterChannelGroup(SyncType masterSyncType, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public long GetParentDataGroupStartAddress() { throw new NotSupportedException(); }
        public ushort GetPathSeparatorChar() { throw new NotSupportedException(); }
        public ushort GetPathSeparatorChar(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ulong GetRecordIdentifier() { throw new NotSupportedException(); }
        public ulong GetRecordIdentifier(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ulong GetSampleCount() { throw new NotSupportedException(); }
        public byte GetSizeOfRecordIdentifier() { throw new NotSupportedException(); }
        public byte GetSizeOfRecordIdentifier(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public byte GetSizeOfRecordIdentifier(ref bool repeatedAtEndOfRecord, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ISourceInfo GetSourceInfo() { throw new NotSupportedException(); }
        public ISourceInfo GetSourceInfo(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool IsSorted() { throw new NotSupportedException(); }
        public bool IsSorted(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode ResetData() { throw new NotSupportedException(); }
        public ErrorCode ResetData(ResetDataOptionFlags options) { throw new NotSupportedException(); }
        public ErrorCode SetAcquisitionName(string acquisitionName) { throw new NotSupportedException(); }
        public ErrorCode SetBusEventType(BusEventType busEventType) { throw new NotSupportedException(); }
        public ErrorCode SetComment(IComment comment) { throw new NotSupportedException(); }
        public ErrorCode SetDataGroupComment(IComment comment) { throw new NotSupportedException(); }
        public ErrorCode SetPathSeparatorChar(ushort pathSeparatorChar) { throw new NotSupportedException(); }
        public ErrorCode SetSourceInfo(ISourceInfo sourceInfo) { throw new NotSupportedException(); }
        public bool UsesMasterChannelGroup() { throw new NotSupportedException(); }
        public bool UsesMasterChannelGroup(ref ErrorCode errorCode) { throw new NotSupportedException(); }
    }

    public sealed partial class Channel : IChannel
    {
        public ErrorCode AddAttachment(IAttachment attachment, ref ulong index) { throw new NotSupportedException(); }
        public ErrorCode ConvertToArray(ushort dimCount, ulong[] dimSizeArray) { throw new NotSupportedException(); }
        public ErrorCode ConvertToArray(ushort dimCount, ulong[] dimSizeArray, ArrayType type, ArrayPropertyFlags flags, int byteOffsetBase, uint invalBitPosBase) { throw new NotSupportedException(); }
        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset) { throw new NotSupportedException(); }
        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset, uint bitCount, ChannelDataType channelDataType, IComment comment) { throw new NotSupportedException(); }
        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset, uint bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion) { throw new NotSupportedException(); }
        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset, uint bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos, byte bitOffset) { throw new NotSupportedException(); }
        public IChannel CreateChildDataChannel(string name, uint relativeByteOffset, uint bitCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos, byte bitOffset, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel CreateChildMLSDChannel(string name, uint relativeByteOffset, IChannel sizeChannel, uint maxByteCount) { throw new NotSupportedException(); }
        public IChannel CreateChildMLSDChannel(string name, uint relativeByteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType channelDataType, IComment comment) { throw new NotSupportedException(); }
        public IChannel CreateChildMLSDChannel(string name, uint relativeByteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos) { throw new NotSupportedException(); }
        public IChannel CreateChildMLSDChannel(string name, uint relativeByteOffset, IChannel sizeChannel, uint maxByteCount, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel CreateChildVLSDChannel(string name, uint relativeByteOffset) { throw new NotSupportedException(); }
        public IChannel CreateChildVLSDChannel(string name, uint relativeByteOffset, ChannelDataType channelDataType, IComment comment) { throw new NotSupportedException(); }
        public IChannel CreateChildVLSDChannel(string name, uint relativeByteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos) { throw new NotSupportedException(); }
        public IChannel CreateChildVLSDChannel(string name, uint relativeByteOffset, ChannelDataType channelDataType, IComment comment, IUnit unit, IConversion conversion, ChannelFlags flags, uint invalBitPos, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointer() { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointer(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags) { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointerEx(DataPointerOptionsFlags flags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IDataPointer CreateDataPointerEx(uint flags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IArrayInfo GetArrayInfo() { throw new NotSupportedException(); }
        public IArrayInfo GetArrayInfo(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IAttachment GetAttachment(ulong index) { throw new NotSupportedException(); }
        public IAttachment GetAttachment(ulong index, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ulong GetAttachmentCount() { throw new NotSupportedException(); }
        public ulong GetAttachmentCount(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public uint GetBitCount() { throw new NotSupportedException(); }
        public byte GetBitOffset() { throw new NotSupportedException(); }
        public long GetBlockStartAddress() { throw new NotSupportedException(); }
        public uint GetByteOffset() { throw new NotSupportedException(); }
        public IChannelGroup GetChannelGroup() { throw new NotSupportedException(); }
        public IChannelGroup GetChannelGroup(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelSet GetChildChannelSet() { throw new NotSupportedException(); }
        public IChannelSet GetChildChannelSet(ChannelFilterFlags filterFlags) { throw new NotSupportedException(); }
        public IChannelSet GetChildChannelSet(ChannelFilterFlags filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelSet GetChildChannelSet(uint filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IComment GetComment() { throw new NotSupportedException(); }
        public IComment GetComment(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ComponentType GetComponentType() { throw new NotSupportedException(); }
        public ComponentType GetComponentType(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public CompositionType GetCompositionType() { throw new NotSupportedException(); }
        public CompositionType GetCompositionType(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IConversion GetConversion() { throw new NotSupportedException(); }
        public IConversion GetConversion(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel GetDefaultXChannel() { throw new NotSupportedException(); }
        public IChannel GetDefaultXChannel(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetDescription() { throw new NotSupportedException(); }
        public string GetDescription(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetDisplayName() { throw new NotSupportedException(); }
        public string GetDisplayName(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEventSet GetEventSet() { throw new NotSupportedException(); }
        public IEventSet GetEventSet(EventFilterFlags filterFlags) { throw new NotSupportedException(); }
        public IEventSet GetEventSet(EventFilterFlags filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IEventSet GetEventSet(uint filterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetExtendedNamePrefix() { throw new NotSupportedException(); }
        public string GetExtendedNamePrefix(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool GetFlagState(ChannelFlags flags) { throw new NotSupportedException(); }
        public bool GetFlagState(uint flags) { throw new NotSupportedException(); }
        public ChannelFlags GetFlags() { throw new NotSupportedException(); }
        public uint GetInvalBitPos(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetMessageName() { throw new NotSupportedException(); }
        public string GetMessageName(ref ErrorCode errorCode, ref long msgID, ref long msgDLC) { throw new NotSupportedException(); }
        public string GetName(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public byte GetPrecision(bool channelOnly) { throw new NotSupportedException(); }
        public byte GetPrecision(bool channelOnly, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ISourceInfo GetSourceInfo() { throw new NotSupportedException(); }
        public ISourceInfo GetSourceInfo(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IAttachment GetSyncStreamAttachment() { throw new NotSupportedException(); }
        public IAttachment GetSyncStreamAttachment(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public SyncType GetSyncType() { throw new NotSupportedException(); }
        public IEvent GetTemplateEvent() { throw new NotSupportedException(); }
        public IEvent GetTemplateEvent(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IUnit GetUnit(bool channelOnly) { throw new NotSupportedException(); }
        public IUnit GetUnit(bool channelOnly, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ulong GetVLSDRecordIdentifier() { throw new NotSupportedException(); }
        public ulong GetVLSDRecordIdentifier(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool HasIntegerDataType() { throw new NotSupportedException(); }
        public bool HasNumericDataType() { throw new NotSupportedException(); }
        public bool IsDiscrete() { throw new NotSupportedException(); }
        public bool IsEncodedInChannelGroup(IChannelGroup channelGroup, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode ReadExtLimitRange(ref double minVal, ref double maxVal) { throw new NotSupportedException(); }
        public double ReadExtLimitRangeMax() { throw new NotSupportedException(); }
        public double ReadExtLimitRangeMin() { throw new NotSupportedException(); }
        public ErrorCode ReadLimitRange(ref double minVal, ref double maxVal) { throw new NotSupportedException(); }
        public double ReadLimitRangeMax() { throw new NotSupportedException(); }
        public double ReadLimitRangeMin() { throw new NotSupportedException(); }
        public ErrorCode ReadPhysRange(ref double minV, ref double maxV) { throw new NotSupportedException(); }
        public double ReadPhysRangeMax() { throw new NotSupportedException(); }
        public double ReadPhysRangeMin() { throw new NotSupportedException(); }
        public ErrorCode ReadValueRange(ref double minVal, ref double maxVal) { throw new NotSupportedException(); }
        public double ReadValueRangeMax() { throw new NotSupportedException(); }
        public double ReadValueRangeMin() { throw new NotSupportedException(); }
        public ErrorCode RemoveAllAttachmentRefsTo(IAttachment attachment) { throw new NotSupportedException(); }
        public ErrorCode RemoveAttachmentRef(ulong index) { throw new NotSupportedException(); }
        public ErrorCode SetComment(IComment comment) { throw new NotSupportedException(); }
        public ErrorCode SetConversion(IConversion conversion) { throw new NotSupportedException(); }
        public ErrorCode SetDataTypeAndBitCount(ChannelDataType dataType, uint bitCount) { throw new NotSupportedException(); }
        public ErrorCode SetDefaultXChannel(IChannel channel) { throw new NotSupportedException(); }
        public ErrorCode SetDisplayName(string displayName) { throw new NotSupportedException(); }
        public ErrorCode SetExtLimitRange(double minV, double maxV, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode SetFlagState(ChannelFlags flag, bool state) { throw new NotSupportedException(); }
        public ErrorCode SetFlagState(uint flag, bool state) { throw new NotSupportedException(); }
        public ErrorCode SetLimitRange(double minV, double maxV, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode SetName(string name) { throw new NotSupportedException(); }
        public ErrorCode SetPhysRange(double minV, double maxV, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode SetPrecision(byte precision, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode SetSourceInfo(ISourceInfo sourceInfo) { throw new NotSupportedException(); }
        public ErrorCode SetSyncStreamAttachment(IAttachment attachment) { throw new NotSupportedException(); }
        public ErrorCode SetUnit(IUnit unit) { throw new NotSupportedException(); }
        public ErrorCode SetValueRange(double minV, double maxV, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos, SyncType syncType) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos, SyncType syncType, IAttachment streamAttachment) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos, SyncType syncType, IChannel sizeChannel) { throw new NotSupportedException(); }
        public ErrorCode TransformChannel(ChannelType type, uint byteOffset, ChannelDataType dataType, uint bitCount, byte bitOffset, ChannelFlags flags, uint invalBitPos, SyncType syncType, IChannel sizeChannel, IAttachment streamAttachment) { throw new NotSupportedException(); }
        public new ChannelType GetType() { throw new NotSupportedException(); }
    }

    public sealed partial class ChannelSet : IChannelSet
    {
        public IChannel GetChannelByIndex(ulong index, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannel GetChannelByName(string channelName) { throw new NotSupportedException(); }
        public IChannel GetChannelByName(string channelName, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSubSet(string channelName) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSubSet(string channelName, string extendedNamePrefix) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSubSet(string channelName, string extendedNamePrefix, ChannelSubSetFilterFlags subSetFilterFlags) { throw new NotSupportedException(); }
        public IChannelSet GetChannelSubSet(string channelName, string extendedNamePrefix, ChannelSubSetFilterFlags subSetFilterFlags, ref ErrorCode errorCode) { throw new NotSupportedException(); }
    }

    public sealed partial class DataWriter : IDataWriter
    {
        public ErrorCode AttachToCurrentThread() { throw new NotSupportedException(); }
        public FlushCheckMode GetFlushCheckMode() { throw new NotSupportedException(); }
        public ulong GetRecordCount() { throw new NotSupportedException(); }
        public ulong GetRecordCount(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public TimeCheckMode GetTimeCheckMode() { throw new NotSupportedException(); }
        public DataWriteMode GetWriteMode() { throw new NotSupportedException(); }
        public ErrorCode SetFlushCheckMode(FlushCheckMode mode) { throw new NotSupportedException(); }
        public ErrorCode SetTimeCheckMode(TimeCheckMode mode) { throw new NotSupportedException(); }
        public ErrorCode SetTimeNs(long timeStampNs) { throw new NotSupportedException(); }
        public ErrorCode SetWriteMode(DataWriteMode mode) { throw new NotSupportedException(); }
        public ErrorCode WriteComplexValueDouble(IChannel channel, Complex value, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode WriteComplexValueDouble(IChannel channel, double re, double im, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode WritePartsOfRecord(uint offsetDataBytes, byte[] dataBytes) { throw new NotSupportedException(); }
        public ErrorCode WritePartsOfRecord(uint offsetDataBytes, byte[] dataBytes, byte[] maskDataBytes) { throw new NotSupportedException(); }
        public ErrorCode WritePartsOfRecord(uint offsetDataBytes, byte[] dataBytes, byte[] maskDataBytes, uint offsetInvalBytes, byte[] invalBytes, byte[] maskInvalBytes) { throw new NotSupportedException(); }
        public ErrorCode WritePartsOfRecord(uint offsetDataBytes, byte[] dataBytes, uint offsetInvalBytes, byte[] invalBytes) { throw new NotSupportedException(); }
        public ErrorCode WritePhysValue(IChannel channel, double value, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode WritePhysValue(IChannel channel, string value, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode WriteRawValue(IChannel channel, byte[] byteArray, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode WriteRawValue(IChannel channel, long value, bool isValid) { throw new NotSupportedException(); }
        public ErrorCode WriteRecord(byte[] dataBytes, byte[] invalBytes) { throw new NotSupportedException(); }
    }

    public sealed partial class DataPointer : IDataPointer
    {
        public ErrorCode AttachToCurrentThread() { throw new NotSupportedException(); }
        public ErrorCode CanReadChannelValueAsPhysDouble(IChannel channel, CanReadChannelValueFlags options) { throw new NotSupportedException(); }
        public ErrorCode CanReadChannelValueAsPhysDouble(IChannel channel, uint options) { throw new NotSupportedException(); }
        public bool GetInvalBitState(IChannel channel) { throw new NotSupportedException(); }
        public bool GetInvalBitState(IChannel channel, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public long GetPos() { throw new NotSupportedException(); }
        public long GetPos(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public DataReadMode GetReadMode() { throw new NotSupportedException(); }
        public ulong GetRecordCount(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public long GetTimeNs() { throw new NotSupportedException(); }
        public long GetTimeNs(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public double GetTimeSec() { throw new NotSupportedException(); }
        public double GetTimeSec(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ZipType GetZipType() { throw new NotSupportedException(); }
        public ZipType GetZipType(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode Inc(ulong steps) { throw new NotSupportedException(); }
        public bool IsDataSorted() { throw new NotSupportedException(); }
        public ErrorCode MultiReadDataBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadDataBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead, ref uint elementsRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadDataBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead, ref uint elementsRead, uint offset) { throw new NotSupportedException(); }
        public byte[] MultiReadDataBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead) { throw new NotSupportedException(); }
        public byte[] MultiReadDataBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode MultiReadInvalBitState(IChannel channel, ref bool[] stateArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadInvalBitState(IChannel channel, ref bool[] stateArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public bool[] MultiReadInvalBitState(IChannel channel, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead, ref uint elementsRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead, ref uint elementsRead, uint offset) { throw new NotSupportedException(); }
        public byte[] MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead) { throw new NotSupportedException(); }
        public byte[] MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode MultiReadPhysValueDouble(IChannel channel, ref double[] valueArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadPhysValueDouble(IChannel channel, ref double[] valueArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public double[] MultiReadPhysValueDouble(IChannel channel, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadPhysValueDoubleOfMultipleChannels(IChannel[] channels, ref long[] timeStampArrayNs, ref double[][] valueArrays, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadPhysValueDoubleOfMultipleChannels(IChannel[] channels, ref long[] timeStampArrayNs, ref double[][] valueArrays, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public double[][] MultiReadPhysValueDoubleOfMultipleChannels(IChannel[] channels, uint maxElementsToRead) { throw new NotSupportedException(); }
        public double[][] MultiReadPhysValueDoubleOfMultipleChannels(IChannel[] channels, uint maxElementsToRead, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode MultiReadPhysValueString(IChannel channel, ref string[] stringArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadPhysValueString(IChannel channel, ref string[] stringArray, uint arrayElements, uint stringSize, ref uint[] dataSizeArray, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public string[] MultiReadPhysValueString(IChannel channel, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueByteArray(IChannel channel, ref byte[][] bufferArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueByteArray(IChannel channel, ref byte[][] bufferArray, uint arrayElements, uint elementBufferSize, ref uint[] dataSizeArray, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public byte[][] MultiReadRawValueByteArray(IChannel channel, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueByteArrayIntoStream(IChannel channel, ref byte[] byteStream, uint streamLength, uint maxElementsToRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueByteArrayIntoStream(IChannel channel, ref byte[] byteStream, uint streamLength, uint maxElementsToRead, ref uint[] dataSizeArray, ref uint elementsRead, uint offset) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(IChannel[] channels, ref byte[][] bufferArrays, uint[] streamLengths, uint maxElementsToRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(IChannel[] channels, ref long[] timeStampArrayNs, ref byte[][] bufferArrays, uint[] streamLengths, uint maxElementsToRead, ref uint elementsRead, ref uint[][] dataSizeArrays) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(IChannel[] channels, ref long[] timeStampArrayNs, ref byte[][] bufferArrays, uint[] streamLengths, uint maxElementsToRead, ref uint elementsRead, ref uint[][] dataSizeArrays, uint[] restrictBytesPerValue, uint[] offsetPerValue) { throw new NotSupportedException(); }
        public byte[][] MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(IChannel[] channels, uint[] streamLengths, uint maxElementsToRead, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueDouble(IChannel channel, ref double[] valueArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueDouble(IChannel channel, ref double[] valueArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueDoubleOfMultipleChannels(IChannel[] channels, ref long[] timeStampArrayNs, ref double[][] valueArrays, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueDoubleOfMultipleChannels(IChannel[] channels, ref long[] timeStampArrayNs, ref double[][] valueArrays, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public double[][] MultiReadRawValueDoubleOfMultipleChannels(IChannel[] channels, uint maxElementsToRead) { throw new NotSupportedException(); }
        public double[][] MultiReadRawValueDoubleOfMultipleChannels(IChannel[] channels, uint maxElementsToRead, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueInt64(IChannel channel, ref long[] valueArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueInt64(IChannel channel, ref long[] valueArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public long[] MultiReadRawValueInt64(IChannel channel, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueString(IChannel channel, ref string[] stringArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadRawValueString(IChannel channel, ref string[] stringArray, uint arrayElements, uint stringSize, ref uint[] dataSizeArray, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref Complex[] valueArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref Complex[] valueArray, uint arrayElements, ref uint elementsRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref Complex[] valueArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref double[] valueArrayRe, ref double[] valueArrayIm, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref double[] valueArrayRe, ref double[] valueArrayIm, uint arrayElements, ref uint elementsRead) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref double[] valueArrayRe, ref double[] valueArrayIm, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndPhysValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref double[] valueArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndPhysValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref double[] valueArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndPhysValueString(IChannel channel, ref long[] timeStampArrayNs, ref string[] stringArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndPhysValueString(IChannel channel, ref long[] timeStampArrayNs, ref string[] stringArray, uint arrayElements, uint stringSize, ref uint[] dataSizeArray, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueByteArray(IChannel channel, ref long[] timeStampArrayNs, ref byte[][] bufferArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueByteArray(IChannel channel, ref long[] timeStampArrayNs, ref byte[][] bufferArray, uint arrayElements, uint elementBufferSize, ref uint[] dataSizeArray, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref double[] valueArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueDouble(IChannel channel, ref long[] timeStampArrayNs, ref double[] valueArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueInt64(IChannel channel, ref long[] timeStampArrayNs, ref long[] valueArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueInt64(IChannel channel, ref long[] timeStampArrayNs, ref long[] valueArray, uint arrayElements, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueString(IChannel channel, ref long[] timeStampArrayNs, ref string[] stringArray, uint arrayElements) { throw new NotSupportedException(); }
        public ErrorCode MultiReadTimeNsAndRawValueString(IChannel channel, ref long[] timeStampArrayNs, ref string[] stringArray, uint arrayElements, uint stringSize, ref uint[] dataSizeArray, ref uint elementsRead, uint interval) { throw new NotSupportedException(); }
        public Complex ReadComplexValueDouble(IChannel channel) { throw new NotSupportedException(); }
        public Complex ReadComplexValueDouble(IChannel channel, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode ReadComplexValueDouble(IChannel channel, ref double valueRe, ref double valueIm) { throw new NotSupportedException(); }
        public ErrorCode ReadComplexValueDouble(IChannel channel, ref double valueRe, ref double valueIm, ref bool isValid) { throw new NotSupportedException(); }
        public byte[] ReadDataBytesOfRecord(uint offset, uint count, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode ReadDataBytesOfRecord(uint offset, uint count, ref byte[] byteArray) { throw new NotSupportedException(); }
        public IEvent ReadEvent(IChannel channel) { throw new NotSupportedException(); }
        public IEvent ReadEvent(IChannel channel, ref bool isValid) { throw new NotSupportedException(); }
        public IEvent ReadEvent(IChannel channel, ref bool isValid, ReadEventOptionsFlags options) { throw new NotSupportedException(); }
        public IEvent ReadEvent(IChannel channel, ref bool isValid, ReadEventOptionsFlags options, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public byte[] ReadInvalBytesOfRecord(uint offset, uint count) { throw new NotSupportedException(); }
        public byte[] ReadInvalBytesOfRecord(uint offset, uint count, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public ErrorCode ReadInvalBytesOfRecord(uint offset, uint count, ref byte[] byteArray) { throw new NotSupportedException(); }
        public double ReadPhysValueDouble(IChannel channel) { throw new NotSupportedException(); }
        public ErrorCode ReadPhysValueDouble(IChannel channel, ref double value, ref bool isValid) { throw new NotSupportedException(); }
        public string ReadPhysValueString(IChannel channel) { throw new NotSupportedException(); }
        public ErrorCode ReadPhysValueString(IChannel channel, ref string stringBuffer, uint readSize, ref uint actualSize, ref bool isValid) { throw new NotSupportedException(); }
        public string ReadPhysValueString(IChannel channel, uint readSize) { throw new NotSupportedException(); }
        public byte[] ReadRawValueByteArray(IChannel channel) { throw new NotSupportedException(); }
        public ErrorCode ReadRawValueByteArray(IChannel channel, ref byte[] byteArray, uint readSize, ref uint actualSize, ref bool isValid) { throw new NotSupportedException(); }
        public byte[] ReadRawValueByteArray(IChannel channel, uint readSize) { throw new NotSupportedException(); }
        public double ReadRawValueDouble(IChannel channel) { throw new NotSupportedException(); }
        public ErrorCode ReadRawValueDouble(IChannel channel, ref double value, ref bool isValid) { throw new NotSupportedException(); }
        public long ReadRawValueInt64(IChannel channel) { throw new NotSupportedException(); }
        public ErrorCode ReadRawValueInt64(IChannel channel, ref long value, ref bool isValid) { throw new NotSupportedException(); }
        public string ReadRawValueString(IChannel channel) { throw new NotSupportedException(); }
        public ErrorCode ReadRawValueString(IChannel channel, ref string stringBuffer, uint readSize, ref uint actualSize, ref bool isValid) { throw new NotSupportedException(); }
        public string ReadRawValueString(IChannel channel, uint readSize) { throw new NotSupportedException(); }
        public ErrorCode SeekPos(ulong pos, SeekPosMode mode) { throw new NotSupportedException(); }
        public ErrorCode SeekTimeNs(long time, SeekTimeMode mode) { throw new NotSupportedException(); }
        public ErrorCode SeekTimeSec(double time, SeekTimeMode mode) { throw new NotSupportedException(); }
        public ErrorCode SetReadMode(DataReadMode mode) { throw new NotSupportedException(); }
    }

    public sealed partial class TimeStamp : ITimeStamp
    {
        public bool AreOffsetsValid() { throw new NotSupportedException(); }
        public int GetDaylightSavingTimeOffset(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public TimeFlags GetFlags() { throw new NotSupportedException(); }
        public ErrorCode GetTimePartsForRelativeTimeNs(long offsetNs, bool localTime, ref uint year, ref uint month, ref uint day, ref uint hour, ref uint minute, ref uint second, ref uint ns) { throw new NotSupportedException(); }
        public ErrorCode GetTimePartsForRelativeTimeSec(double offsetSec, bool localTime, ref uint year, ref uint month, ref uint day, ref uint hour, ref uint minute, ref uint second, ref uint ns) { throw new NotSupportedException(); }
        public ulong GetTimeStampNs(bool localTime) { throw new NotSupportedException(); }
        public ulong GetTimeStampNs(bool localTime, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetTimeString() { throw new NotSupportedException(); }
        public string GetTimeString(bool localTime, bool addDate, bool addTimeZone, byte precisionForNs) { throw new NotSupportedException(); }
        public string GetTimeString(bool localTime, bool addDate, bool addTimeZone, byte precisionForNs, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetTimeStringForRelativeTimeNs(long offsetNs) { throw new NotSupportedException(); }
        public string GetTimeStringForRelativeTimeNs(long offsetNs, bool localTime, bool addDate, bool addTimeZone, byte precisionForNs) { throw new NotSupportedException(); }
        public string GetTimeStringForRelativeTimeNs(long offsetNs, bool localTime, bool addDate, bool addTimeZone, byte precisionForNs, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public string GetTimeStringForRelativeTimeSec(double offsetSec) { throw new NotSupportedException(); }
        public string GetTimeStringForRelativeTimeSec(double offsetSec, bool localTime, bool addDate, bool addTimeZone, byte precisionForNs) { throw new NotSupportedException(); }
        public string GetTimeStringForRelativeTimeSec(double offsetSec, bool localTime, bool addDate, bool addTimeZone, byte precisionForNs, ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public int GetTimeZoneOffset(ref ErrorCode errorCode) { throw new NotSupportedException(); }
        public bool IsLocalTime() { throw new NotSupportedException(); }
    }
}
