/*
 * Declares the contract for an open data file. Its getters read header data (format info, comments
 * and comment fields, named text fields, start time, angle and distance) and walk channel groups,
 * attachments, history entries and events by count and ulong index. Set, Create and Delete members
 * write the same kinds of data back. Reads are mostly paired overloads, one returning the value
 * directly and one also filling a ref ErrorCode, while writes return ErrorCode themselves.
 * GetFactory supplies the IFactory whose comments, units and source infos are passed into
 * CreateChannelGroup, CreateAttachment and CreateEvent, and both Close and Dispose are available.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Vector.Mdf4LibDotNet
{
    /// <summary>
    /// Like IFactory, it inherits IDisposable and IBase.
    /// </summary>
    public interface IFile : IDisposable, IBase
    {
        #region GetFileName
        /// <summary>
        /// Exposed separately from GetFilePath; neither of the two has a ref ErrorCode overload.
        /// </summary>
        string GetFileName();
        #endregion

        #region GetFormatInfo
        /// <summary>
        /// Returns an IFormatInfo, which is itself IDisposable, so the caller receives an object
        /// that can be disposed.
        /// </summary>
        IFormatInfo GetFormatInfo();
        #endregion

        #region GetFormatInfo
        IFormatInfo GetFormatInfo(ref ErrorCode errorCode);
        #endregion

        #region HasWriteAccess
        /// <summary>
        /// [return: MarshalAs(UnmanagedType.U1)] makes interop treat the returned bool as one byte.
        /// The attribute has to appear on each overload separately, which is why both forms carry
        /// it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool HasWriteAccess();
        #endregion

        #region HasWriteAccess
        [return: MarshalAs(UnmanagedType.U1)]
        bool HasWriteAccess(ref ErrorCode errorCode);
        #endregion

        #region IsSorted
        /// <summary>
        /// The ref ErrorCode overload returns a status next to the flag, which the plain form has
        /// no place for.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSorted();
        #endregion

        #region IsSorted
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSorted(ref ErrorCode errorCode);
        #endregion

        #region GetComment
        IComment GetComment();
        #endregion

        #region GetComment
        IComment GetComment(ref ErrorCode errorCode);
        #endregion

        #region GetPlainCommentText
        /// <summary>
        /// Offered beside GetComment, but returns a string rather than an IComment object.
        /// </summary>
        string GetPlainCommentText();
        #endregion

        #region GetPlainCommentText
        string GetPlainCommentText(ref ErrorCode errorCode);
        #endregion

        #region GetAuthor
        /// <summary>
        /// GetAuthor, GetDepartment, GetProject and GetSubject each return one string. They match
        /// the author, department, project and subject parameters of SetCommentTextAndFields.
        /// </summary>
        string GetAuthor();
        #endregion

        #region GetAuthor
        string GetAuthor(ref ErrorCode errorCode);
        #endregion

        #region GetDepartment
        string GetDepartment();
        #endregion

        #region GetDepartment
        string GetDepartment(ref ErrorCode errorCode);
        #endregion

        #region GetProject
        string GetProject();
        #endregion

        #region GetProject
        string GetProject(ref ErrorCode errorCode);
        #endregion

        #region GetSubject
        string GetSubject();
        #endregion

        #region GetSubject
        string GetSubject(ref ErrorCode errorCode);
        #endregion

        #region GetAdditionalCommentFieldCount
        /// <summary>
        /// Count for the indexed getters GetAdditionalCommentFieldName,
        /// GetAdditionalCommentFieldValue and GetAdditionalCommentFieldProperties, which all take a
        /// ulong index.
        /// </summary>
        ulong GetAdditionalCommentFieldCount();
        #endregion

        #region GetAdditionalCommentFieldCount
        ulong GetAdditionalCommentFieldCount(ref ErrorCode errorCode);
        #endregion

        #region GetAdditionalCommentFieldName
        string GetAdditionalCommentFieldName(ulong index);
        #endregion

        #region GetAdditionalCommentFieldName
        string GetAdditionalCommentFieldName(ulong index, ref ErrorCode errorCode);
        #endregion

        #region GetAdditionalCommentFieldValue
        string GetAdditionalCommentFieldValue(ulong index);
        #endregion

        #region GetAdditionalCommentFieldValue
        string GetAdditionalCommentFieldValue(ulong index, ref ErrorCode errorCode);
        #endregion

        #region GetCreatorInfo
        /// <summary>
        /// Returns the same ICreatorInfo type as GetFileHistoryLog, so one piece of reading code
        /// can handle both the creator entry and each history entry.
        /// </summary>
        ICreatorInfo GetCreatorInfo();
        #endregion

        #region GetCreatorInfo
        ICreatorInfo GetCreatorInfo(ref ErrorCode errorCode);
        #endregion

        #region GetStartTime
        /// <summary>
        /// Read as an ITimeStamp. The SetStartTime overloads accept a raw nanosecond value,
        /// calendar fields, or an existing ITimeStamp plus an offset.
        /// </summary>
        ITimeStamp GetStartTime();
        #endregion

        #region GetStartTime
        ITimeStamp GetStartTime(ref ErrorCode errorCode);
        #endregion

        #region GetStartAngle
        /// <summary>
        /// Read as a bare double. SetStartAngle pairs the value with an isValid flag that this
        /// getter does not return, and the distance getters below follow the same pattern.
        /// </summary>
        double GetStartAngle();
        #endregion

        #region GetStartAngle
        double GetStartAngle(ref ErrorCode errorCode);
        #endregion

        #region GetStartDistance
        double GetStartDistance();
        #endregion

        #region GetStartDistance
        double GetStartDistance(ref ErrorCode errorCode);
        #endregion

        #region GetChannelSet
        /// <summary>
        /// Comes in four overloads: no filter, typed ChannelFilterFlags, and either a plain uint or
        /// typed flags together with a ref ErrorCode.
        /// </summary>
        IChannelSet GetChannelSet();
        #endregion

        #region GetChannelSet
        IChannelSet GetChannelSet(ChannelFilterFlags filterFlags);
        #endregion

        #region GetChannelSet
        IChannelSet GetChannelSet(uint filterFlags, ref ErrorCode errorCode);
        #endregion

        #region GetChannelSet
        IChannelSet GetChannelSet(ChannelFilterFlags filterFlags, ref ErrorCode errorCode);
        #endregion

        #region GetChannelGroupCount
        /// <summary>
        /// Count for GetChannelGroup, whose ulong index is the matching parameter.
        /// </summary>
        ulong GetChannelGroupCount();
        #endregion

        #region GetChannelGroupCount
        ulong GetChannelGroupCount(ref ErrorCode errorCode);
        #endregion

        #region GetChannelGroup
        IChannelGroup GetChannelGroup(ulong index);
        #endregion

        #region GetChannelGroup
        IChannelGroup GetChannelGroup(ulong index, ref ErrorCode errorCode);
        #endregion

        #region GetAttachmentCount
        /// <summary>
        /// Count for GetAttachment; DeleteAttachment takes the same kind of ulong index.
        /// </summary>
        ulong GetAttachmentCount();
        #endregion

        #region GetAttachmentCount
        ulong GetAttachmentCount(ref ErrorCode errorCode);
        #endregion

        #region GetAttachment
        IAttachment GetAttachment(ulong index);
        #endregion

        #region GetAttachment
        IAttachment GetAttachment(ulong index, ref ErrorCode errorCode);
        #endregion

        #region GetFileHistoryLogCount
        /// <summary>
        /// Count for GetFileHistoryLog.
        /// </summary>
        ulong GetFileHistoryLogCount();
        #endregion

        #region GetFileHistoryLogCount
        ulong GetFileHistoryLogCount(ref ErrorCode errorCode);
        #endregion

        #region GetFileHistoryLog
        ICreatorInfo GetFileHistoryLog(ulong index);
        #endregion

        #region GetFileHistoryLog
        ICreatorInfo GetFileHistoryLog(ulong index, ref ErrorCode errorCode);
        #endregion

        #region CreateGroupDataPointer
        /// <summary>
        /// Takes no arguments. CreateGroupDataPointerEx returns the same IGroupDataPointer type but
        /// accepts DataPointerOptionsFlags or plain uint flags.
        /// </summary>
        IGroupDataPointer CreateGroupDataPointer();
        #endregion

        #region CreateGroupDataPointer
        IGroupDataPointer CreateGroupDataPointer(ref ErrorCode errorCode);
        #endregion

        #region GetFilePath
        string GetFilePath();
        #endregion

        #region GetFactory
        /// <summary>
        /// The IFactory returned here is where the IComment, IUnit and ISourceInfo arguments of
        /// this interface's Create members come from.
        /// </summary>
        IFactory GetFactory();
        #endregion

        #region GetFactory
        IFactory GetFactory(ref ErrorCode errorCode);
        #endregion

        #region SetComment
        /// <summary>
        /// Setters here report status through their returned ErrorCode instead of a ref parameter.
        /// </summary>
        ErrorCode SetComment(IComment comment);
        #endregion

        #region SetStartTime
        /// <summary>
        /// timeStampNs is an unsigned 64-bit nanosecond count, so it can span about 584 years (2^64
        /// ns). The two offsets are signed ints, so negative offsets are allowed.
        /// </summary>
        ErrorCode SetStartTime(ulong timeStampNs, TimeStampType timeStampType, int timeZoneOffsetMin, int daylightSavingTimeOffsetMin);
        #endregion

        #region SetStartTime
        /// <summary>
        /// Calendar form: every field is unsigned, and the sub-second part is given as a separate
        /// ns field.
        /// </summary>
        ErrorCode SetStartTime(uint year, uint month, uint day, uint hour, uint minute, uint second, uint ns, TimeStampType timeStampType, int timeZoneOffsetMin, int daylightSavingTimeOffsetMin);
        #endregion

        #region SetStartTime
        /// <summary>
        /// Takes an existing ITimeStamp plus offsetNs, which is a signed long so the shift can go
        /// either way.
        /// </summary>
        ErrorCode SetStartTime(ITimeStamp startTime, long offsetNs);
        #endregion

        #region SetStartAngle
        /// <summary>
        /// isValid is passed with the value as a one-byte bool, and SetStartDistance takes the same
        /// pair.
        /// </summary>
        ErrorCode SetStartAngle(double startAngle, [MarshalAs(UnmanagedType.U1)] bool isValid);
        #endregion

        #region SetStartDistance
        ErrorCode SetStartDistance(double startDistance, [MarshalAs(UnmanagedType.U1)] bool isValid);
        #endregion

        #region CreateChannelGroup
        /// <summary>
        /// acquisitionSource and comment must be built first through the factory from GetFactory.
        /// </summary>
        IChannelGroup CreateChannelGroup(string acquisitionName, ISourceInfo acquisitionSource, IComment comment);
        #endregion

        #region CreateChannelGroup
        IChannelGroup CreateChannelGroup(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateAttachment
        /// <summary>
        /// compressionLevel is an int whose allowed range the signature does not fix. embedded and
        /// calculateMD5 are one-byte bools. The longer overloads add an IProgressCallback and then
        /// a ref ErrorCode.
        /// </summary>
        IAttachment CreateAttachment(string filePath, string mimeType, IComment comment, [MarshalAs(UnmanagedType.U1)] bool embedded, int compressionLevel, [MarshalAs(UnmanagedType.U1)] bool calculateMD5);
        #endregion

        #region CreateAttachment
        IAttachment CreateAttachment(string filePath, string mimeType, IComment comment, [MarshalAs(UnmanagedType.U1)] bool embedded, int compressionLevel, [MarshalAs(UnmanagedType.U1)] bool calculateMD5, IProgressCallback progressCallback);
        #endregion

        #region CreateAttachment
        IAttachment CreateAttachment(string filePath, string mimeType, IComment comment, [MarshalAs(UnmanagedType.U1)] bool embedded, int compressionLevel, [MarshalAs(UnmanagedType.U1)] bool calculateMD5, IProgressCallback progressCallback, ref ErrorCode errorCode);
        #endregion

        #region CreateEmbeddedAttachment
        /// <summary>
        /// Takes the content as a byte[] instead of a path, so it has no embedded flag.
        /// calculateMD5 only appears from the second overload on.
        /// </summary>
        IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel);
        #endregion

        #region CreateEmbeddedAttachment
        IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel, [MarshalAs(UnmanagedType.U1)] bool calculateMD5);
        #endregion

        #region CreateEmbeddedAttachment
        IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel, [MarshalAs(UnmanagedType.U1)] bool calculateMD5, IProgressCallback progressCallback);
        #endregion

        #region CreateEmbeddedAttachment
        IAttachment CreateEmbeddedAttachment(byte[] buffer, string mimeType, IComment comment, int compressionLevel, [MarshalAs(UnmanagedType.U1)] bool calculateMD5, IProgressCallback progressCallback, ref ErrorCode errorCode);
        #endregion

        #region SetFileHistoryInfo
        /// <summary>
        /// Has the same three overload shapes as IFileManager.SetFileHistoryInfo, with userName and
        /// then comment added one at a time.
        /// </summary>
        ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName);
        #endregion

        #region SetFileHistoryInfo
        ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName, string userName);
        #endregion

        #region SetFileHistoryInfo
        ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName, string userName, string comment);
        #endregion

        #region ContainsBusEvent
        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsBusEvent();
        #endregion

        #region ContainsBusEvent
        [return: MarshalAs(UnmanagedType.U1)]
        bool ContainsBusEvent(ref ErrorCode errorCode);
        #endregion

        #region GetBusEventType
        /// <summary>
        /// Returns a BusEventType, plain or with a ref ErrorCode, next to the ContainsBusEvent flag
        /// above.
        /// </summary>
        BusEventType GetBusEventType();
        #endregion

        #region GetBusEventType
        BusEventType GetBusEventType(ref ErrorCode errorCode);
        #endregion

        #region GetFileSizeObserver
        /// <summary>
        /// The observer links back through its own GetFile and reports an estimated size.
        /// </summary>
        IFileSizeObserver GetFileSizeObserver();
        #endregion

        #region GetFileSizeObserver
        IFileSizeObserver GetFileSizeObserver(ref ErrorCode errorCode);
        #endregion

        #region SetLimit
        /// <summary>
        /// limitSize is a signed int, so the signature itself does not rule out negative values.
        /// </summary>
        ErrorCode SetLimit(LimitType type, int limitSize);
        #endregion

        #region DeleteAttachment
        /// <summary>
        /// flags is a plain uint here and DeleteAttachmentFlags in the next overload.
        /// </summary>
        ErrorCode DeleteAttachment(ulong index, uint flags);
        #endregion

        #region DeleteAttachment
        ErrorCode DeleteAttachment(ulong index, DeleteAttachmentFlags flags);
        #endregion

        #region RegisterLogSink
        /// <summary>
        /// UnregisterLogSink takes the same ILogSink reference back. IFileManager declares the same
        /// three logging members.
        /// </summary>
        ErrorCode RegisterLogSink(ILogSink logSink, LogSinkLevel minimumLevel);
        #endregion

        #region UnregisterLogSink
        ErrorCode UnregisterLogSink(ILogSink logSink);
        #endregion

        #region LogMessage
        ErrorCode LogMessage(LogSinkLevel logLevel, string message);
        #endregion

        #region GetEventSet
        /// <summary>
        /// Follows the same four-overload filter pattern as GetChannelSet, using EventFilterFlags.
        /// </summary>
        IEventSet GetEventSet();
        #endregion

        #region GetEventSet
        IEventSet GetEventSet(EventFilterFlags filterFlags);
        #endregion

        #region GetEventSet
        IEventSet GetEventSet(uint filterFlags, ref ErrorCode errorCode);
        #endregion

        #region GetEventSet
        IEventSet GetEventSet(EventFilterFlags filterFlags, ref ErrorCode errorCode);
        #endregion

        #region CreateEvent
        /// <summary>
        /// Gives two ways to place an event: a long syncBase with a double syncFactor and a
        /// SyncType, or a single timeInSeconds double in the overloads below.
        /// </summary>
        IEvent CreateEvent(EventType type, EventCause cause, string name, long syncBase, double syncFactor, SyncType syncType, IComment comment);
        #endregion

        #region CreateEvent
        IEvent CreateEvent(EventType type, EventCause cause, string name, long syncBase, double syncFactor, SyncType syncType, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateEvent
        IEvent CreateEvent(EventType type, EventCause cause, string name, double timeInSeconds, IComment comment);
        #endregion

        #region CreateEvent
        IEvent CreateEvent(EventType type, EventCause cause, string name, double timeInSeconds, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region Close
        /// <summary>
        /// Returns an ErrorCode and exists alongside the Dispose method inherited from IDisposable.
        /// </summary>
        ErrorCode Close();
        #endregion

        #region GetStandardCommentFieldProperties
        /// <summary>
        /// FieldProperties for a standard field is looked up by StandardFieldType. For additional
        /// fields it is looked up by the same ulong index as GetAdditionalCommentFieldName.
        /// </summary>
        FieldProperties GetStandardCommentFieldProperties(StandardFieldType type);
        #endregion

        #region GetStandardCommentFieldProperties
        FieldProperties GetStandardCommentFieldProperties(StandardFieldType type, ref ErrorCode errorCode);
        #endregion

        #region GetAdditionalCommentFieldProperties
        FieldProperties GetAdditionalCommentFieldProperties(ulong index);
        #endregion

        #region GetAdditionalCommentFieldProperties
        FieldProperties GetAdditionalCommentFieldProperties(ulong index, ref ErrorCode errorCode);
        #endregion

        #region SetCommentTextAndFields
        /// <summary>
        /// Writes the comment text and the four named fields in one call, plus an array of
        /// additional fields. The second overload adds CommentMergeFlags options.
        /// </summary>
        ErrorCode SetCommentTextAndFields(string comment, string author, string department, string project, string subject, FieldProperties[] additionalCommentFields);
        #endregion

        #region SetCommentTextAndFields
        ErrorCode SetCommentTextAndFields(string comment, string author, string department, string project, string subject, FieldProperties[] additionalCommentFields, CommentMergeFlags options);
        #endregion

        #region CreateGroupDataPointerEx
        IGroupDataPointer CreateGroupDataPointerEx(uint flags);
        #endregion

        #region CreateGroupDataPointerEx
        IGroupDataPointer CreateGroupDataPointerEx(DataPointerOptionsFlags flags);
        #endregion

        #region CreateGroupDataPointerEx
        IGroupDataPointer CreateGroupDataPointerEx(uint flags, ref ErrorCode errorCode);
        #endregion

        #region CreateGroupDataPointerEx
        IGroupDataPointer CreateGroupDataPointerEx(DataPointerOptionsFlags flags, ref ErrorCode errorCode);
        #endregion

        #region GetFirstAndLastTimeStampNs
        /// <summary>
        /// Results come back through ref parameters, so firstNs and lastNs must be assigned before
        /// the call. Longer overloads also fill cgIndexFirst and cgIndexLast and accept an
        /// excludeList of IChannelGroup.
        /// </summary>
        ErrorCode GetFirstAndLastTimeStampNs(ref long firstNs, ref long lastNs);
        #endregion

        #region GetFirstAndLastTimeStampNs
        ErrorCode GetFirstAndLastTimeStampNs(ref long firstNs, ref long lastNs, ref ulong cgIndexFirst, ref ulong cgIndexLast);
        #endregion

        #region GetFirstAndLastTimeStampNs
        ErrorCode GetFirstAndLastTimeStampNs(ref long firstNs, ref long lastNs, ref ulong cgIndexFirst, ref ulong cgIndexLast, IChannelGroup[] excludeList);
        #endregion

        #region GetFirstAndLastTimeStampNsEx
        /// <summary>
        /// The Ex family mirrors the overloads above and adds a plain uint flags parameter.
        /// </summary>
        ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs);
        #endregion

        #region GetFirstAndLastTimeStampNsEx
        ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs, uint flags);
        #endregion

        #region GetFirstAndLastTimeStampNsEx
        ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs, uint flags, ref ulong cgIndexFirst, ref ulong cgIndexLast);
        #endregion

        #region GetFirstAndLastTimeStampNsEx
        ErrorCode GetFirstAndLastTimeStampNsEx(ref long firstNs, ref long lastNs, uint flags, ref ulong cgIndexFirst, ref ulong cgIndexLast, IChannelGroup[] excludeList);
        #endregion

        #region GetTimeSourceName
        /// <summary>
        /// The source name and TimeSrcClass are read separately but written together by
        /// SetTimeSourceClassAndName.
        /// </summary>
        string GetTimeSourceName();
        #endregion

        #region GetTimeSourceName
        string GetTimeSourceName(ref ErrorCode errorCode);
        #endregion

        #region GetTimeSourceClass
        TimeSrcClass GetTimeSourceClass();
        #endregion

        #region GetTimeSourceClass
        TimeSrcClass GetTimeSourceClass(ref ErrorCode errorCode);
        #endregion

        #region SetTimeSourceClassAndName
        ErrorCode SetTimeSourceClassAndName(TimeSrcClass timeSourceClass, string timeSourceName);
        #endregion

        #region DeleteEvent
        ErrorCode DeleteEvent(IEvent @event);
        #endregion

        #region DeleteEvent
        ErrorCode DeleteEvent(IEvent @event, uint options);
        #endregion

        #region DeleteEvent
        ErrorCode DeleteEvent(IEvent @event, DeleteEventFlags options);
        #endregion

        #region CreateExternalAttachment
        /// <summary>
        /// fileSize and checksum are passed in by the caller. checksum is a byte[] whose expected
        /// length the signature does not fix.
        /// </summary>
        IAttachment CreateExternalAttachment(string filePath, CreateAttachmentFlags options, string mimeType, ulong fileSize, byte[] checksum);
        #endregion

        #region CreateExternalAttachment
        IAttachment CreateExternalAttachment(string filePath, CreateAttachmentFlags options, string mimeType, ulong fileSize, byte[] checksum, IComment comment, IProgressCallback progressCallback);
        #endregion

        #region CreateExternalAttachment
        IAttachment CreateExternalAttachment(string filePath, CreateAttachmentFlags options, string mimeType, ulong fileSize, byte[] checksum, IComment comment, IProgressCallback progressCallback, ref ErrorCode errorCode);
        #endregion

        #region CreateEventEx2
        /// <summary>
        /// This is the only overload, so the ref ErrorCode is always required. It adds groupName
        /// and EventFlags to the sync-based CreateEvent parameters.
        /// </summary>
        IEvent CreateEventEx2(EventType type, EventCause cause, string name, string groupName, EventFlags flags, long syncBase, double syncFactor, SyncType syncType, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateChannelGroupEx
        /// <summary>
        /// Seven overloads add one argument at a time: name, source, comment, masterChannelGroup,
        /// options, then ref ErrorCode. masterChannelGroup is another IChannelGroup, which
        /// therefore has to exist before this one is created.
        /// </summary>
        IChannelGroup CreateChannelGroupEx();
        #endregion

        #region CreateChannelGroupEx
        IChannelGroup CreateChannelGroupEx(string acquisitionName);
        #endregion

        #region CreateChannelGroupEx
        IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource);
        #endregion

        #region CreateChannelGroupEx
        IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment);
        #endregion

        #region CreateChannelGroupEx
        IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup);
        #endregion

        #region CreateChannelGroupEx
        IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup, CreateChannelGroupOptionsFlags options);
        #endregion

        #region CreateChannelGroupEx
        IChannelGroup CreateChannelGroupEx(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup, CreateChannelGroupOptionsFlags options, ref ErrorCode errorCode);
        #endregion
    }
}
