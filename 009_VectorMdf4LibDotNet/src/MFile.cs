/*
 * Wraps a native file interface pointer behind the managed IFile contract for reading and writing
 * MDF4 content: metadata, channel groups, attachments, events, history logs and time ranges. Most
 * public members are convenience overloads. They start a local ErrorCode at eOK, or fill the
 * parameters they omit with null, zero or a default flag, and then forward to the fuller overload
 * of the same name. The two list builders ask for a count and then fetch each index in turn,
 * giving up on the first failure. Dispose always releases through Destruct and then suppresses
 * finalization.
 */
using System;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Vector.Mdf4LibDotNet
{
    internal sealed unsafe partial class MFile : MBase, IFile
    {
        #region Public Fields
        /// <summary>
        /// Being static and public, this one lock object is shared by every MFile instance and by
        /// any other code that chooses to lock on it.
        /// </summary>
        public static object s_Lock = new object();
        #endregion

        #region Private Fields
        /// <summary>
        /// Static, so a single map keyed by string is shared across all MFile instances rather than
        /// kept per file.
        /// </summary>
        private static readonly Dictionary<String, Int32> s_CloseMap = new Dictionary<String, Int32>();
        /// <summary>
        /// GetPtr returns this address as is, and both list builders treat null as a closed file
        /// and report eAlreadyClosed.
        /// </summary>
        private MDF4Lib.IFile* m_pInterface;
        /// <summary>
        /// Holds one IntPtr per log sink for this file only. The field is readonly, so the map
        /// itself cannot be replaced after construction, though entries can still be added or
        /// removed.
        /// </summary>
        private readonly Dictionary<ILogSink, IntPtr> m_LogSinks;
        #endregion

        #region Private Methods
        /// <summary>
        /// Both Dispose branches funnel into this method, so any extra release step added here
        /// covers the explicit path and the finalizer path alike.
        /// </summary>
        private void Destruct()
        {
            ReleaseNative();
        }
        #endregion

        #region Public Methods

        public IFormatInfo GetFormatInfo()
        {
            // The status filled in by the ref overload is discarded, so a failed call and a
            // legitimate default result look the same to callers of these short forms.
            ErrorCode errorCode = ErrorCode.eOK;
            return GetFormatInfo(ref errorCode);
        }

        public Boolean HasWriteAccess()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return HasWriteAccess(ref errorCode);
        }

        public Boolean IsSorted()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return IsSorted(ref errorCode);
        }

        public IComment GetComment()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetComment(ref errorCode);
        }

        public String GetPlainCommentText()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetPlainCommentText(ref errorCode);
        }

        public String GetAuthor()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAuthor(ref errorCode);
        }

        public String GetDepartment()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetDepartment(ref errorCode);
        }

        public String GetProject()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetProject(ref errorCode);
        }

        public String GetSubject()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetSubject(ref errorCode);
        }

        public UInt64 GetAdditionalCommentFieldCount()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAdditionalCommentFieldCount(ref errorCode);
        }

        public String GetAdditionalCommentFieldName(UInt64 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAdditionalCommentFieldName(index, ref errorCode);
        }

        public String GetAdditionalCommentFieldValue(UInt64 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAdditionalCommentFieldValue(index, ref errorCode);
        }

        public ICreatorInfo GetCreatorInfo()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetCreatorInfo(ref errorCode);
        }

        public ITimeStamp GetStartTime()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetStartTime(ref errorCode);
        }

        public Double GetStartAngle()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetStartAngle(ref errorCode);
        }

        public Double GetStartDistance()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetStartDistance(ref errorCode);
        }

        public IChannelSet GetChannelSet()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // The constant 0u converts implicitly to the filter enum, so this requests the channel
            // set with no filter flags set. It is the same as passing a flags value of zero to the
            // overload below.
            return GetChannelSet(0u, ref errorCode);
        }

        public IChannelSet GetChannelSet(ChannelFilterFlags filterFlags)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetChannelSet(filterFlags, ref errorCode);
        }

        public UInt64 GetChannelGroupCount()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetChannelGroupCount(ref errorCode);
        }

        public IChannelGroup GetChannelGroup(UInt64 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetChannelGroup(index, ref errorCode);
        }

        public UInt64 GetAttachmentCount()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAttachmentCount(ref errorCode);
        }

        public IAttachment GetAttachment(UInt64 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAttachment(index, ref errorCode);
        }

        public IAttachment[] GetAttachmentList()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAttachmentList(ref errorCode);
        }

        public IAttachment[] GetAttachmentList(ref ErrorCode errorCode)
        {
            // The closed check runs before the count is read, so a released file reports
            // eAlreadyClosed and makes no native call.
            if (m_pInterface == null)
            {
                errorCode = (ErrorCode.eAlreadyClosed);
                return null;
            }

            Int32 count = (Int32)GetAttachmentCount(ref errorCode);
            // A count that casts to zero or below yields null while keeping the status from the
            // count call, so null here can also mean there are simply no attachments.
            if(0 >= count)
            {
                return null;
            }
            IAttachment[] aItems = new IAttachment[count];

            for(Int32 index = 0; index < count; index++)
            {
                aItems[index] = GetAttachment((UInt64)index, ref errorCode);
                // The loop stops at the first failing index: with four attachments and a failure
                // at index 2, the items fetched for 0 and 1 are discarded and null is returned
                // with that error code.
                if(ErrorCode.eOK != errorCode)
                {
                    return null;
                }
            }
            return aItems;
        }

        public UInt64 GetFileHistoryLogCount()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetFileHistoryLogCount(ref errorCode);
        }

        public ICreatorInfo GetFileHistoryLog(UInt64 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetFileHistoryLog(index, ref errorCode);
        }

        public ICreatorInfo[] GetFileHistoryLogList()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetFileHistoryLogList(ref errorCode);
        }

        /// <summary>
        /// Follows the same closed check, count and fetch-per-index sequence as GetAttachmentList,
        /// but over history log entries.
        /// </summary>
        public ICreatorInfo[] GetFileHistoryLogList(ref ErrorCode errorCode)
        {
            if (m_pInterface == null)
            {
                errorCode = (ErrorCode.eAlreadyClosed);
                return null;
            }

            Int32 count = (Int32)GetFileHistoryLogCount(ref errorCode);
            // As above, no entries produces null rather than an empty array, with the status left
            // by the count call.
            if(0 >= count)
            {
                return null;
            }
            ICreatorInfo[] aItems = new ICreatorInfo[count];

            for(Int32 index = 0; index < count; index++)
            {
                aItems[index] = GetFileHistoryLog((UInt64)index, ref errorCode);
                // One failed entry discards the entries already fetched, so callers either get the
                // complete log or null with the failing status.
                if(ErrorCode.eOK != errorCode)
                {
                    return null;
                }
            }
            return aItems;
        }

        public IGroupDataPointer CreateGroupDataPointer()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateGroupDataPointer(ref errorCode);
        }

        public IGroupDataPointer CreateGroupDataPointerEx(UInt32 flags)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateGroupDataPointerEx(flags, ref errorCode);
        }

        public IGroupDataPointer CreateGroupDataPointerEx(DataPointerOptionsFlags flags)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // The enum is cast to uint so that the call resolves to the uint overload that takes
            // ref ErrorCode, instead of coming back to an enum overload.
            return CreateGroupDataPointerEx((uint)flags, ref errorCode);
        }

        public IGroupDataPointer CreateGroupDataPointerEx(DataPointerOptionsFlags flags, ref ErrorCode errorCode)
        {
            // Without the cast, this call would resolve to this same method and recurse without
            // end. The cast routes it to the uint overload, and the caller's status reference is
            // passed straight through.
            return CreateGroupDataPointerEx((uint)flags, ref errorCode);
        }

        public IFactory GetFactory()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetFactory(ref errorCode);
        }

        public IChannelGroup CreateChannelGroup(String acquisitionName, ISourceInfo acquisitionSource, IComment comment)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateChannelGroup(acquisitionName, acquisitionSource, comment, ref errorCode);
        }

        public IAttachment CreateAttachment(String filePath, String mimeType, IComment comment, Boolean embedded, Int32 compressionLevel, Boolean calculateMD5)

        {
            ErrorCode errorCode = ErrorCode.eOK;
            // The file-based form passes null as the progress callback, so the attachment is
            // created without progress reporting.
            return CreateAttachment(filePath, mimeType, comment, embedded, compressionLevel, calculateMD5, null, ref errorCode);
        }

        public IAttachment CreateAttachment(String filePath, String mimeType, IComment comment, Boolean embedded, Int32 compressionLevel, Boolean calculateMD5, IProgressCallback progressCallback)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateAttachment(filePath, mimeType, comment, embedded, compressionLevel, calculateMD5, progressCallback, ref errorCode);
        }

        public IAttachment CreateEmbeddedAttachment(Byte[] buffer, String mimeType, IComment comment, Int32 compressionLevel)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // This shortest embedded form passes false to skip the MD5 calculation and null for
            // the progress callback. The longer overloads below let callers switch either one on.
            return CreateEmbeddedAttachment(buffer, mimeType, comment, compressionLevel, false, null, ref errorCode);
        }

        public IAttachment CreateEmbeddedAttachment(Byte[] buffer, String mimeType, IComment comment, Int32 compressionLevel, Boolean calculateMD5)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateEmbeddedAttachment(buffer, mimeType, comment, compressionLevel, calculateMD5, null, ref errorCode);
        }

        public IAttachment CreateEmbeddedAttachment(Byte[] buffer, String mimeType, IComment comment, Int32 compressionLevel, Boolean calculateMD5, IProgressCallback progressCallback)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateEmbeddedAttachment(buffer, mimeType, comment, compressionLevel, calculateMD5, progressCallback, ref errorCode);
        }

        public ErrorCode SetFileHistoryInfo(String appName, String appVersion, String vendorName, String userName)
        {
            // The final argument is passed as null here. The three-argument form below also passes
            // null for the user name.
            return SetFileHistoryInfo(appName, appVersion, vendorName, userName, null);
        }

        public ErrorCode SetFileHistoryInfo(String appName, String appVersion, String vendorName)
        {
            return SetFileHistoryInfo(appName, appVersion, vendorName, null, null);
        }

        public Boolean ContainsBusEvent()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return ContainsBusEvent(ref errorCode);
        }

        public BusEventType GetBusEventType()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetBusEventType(ref errorCode);
        }

        public IFileSizeObserver GetFileSizeObserver()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetFileSizeObserver(ref errorCode);
        }

        public IEventSet GetEventSet()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // As with GetChannelSet, 0u converts to the filter enum and selects no filter flags.
            return GetEventSet(0u, ref errorCode);
        }

        public IEventSet GetEventSet(EventFilterFlags filterFlags)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetEventSet(filterFlags, ref errorCode);
        }

        public IEvent CreateEvent(EventType type, EventCause cause, String name, Int64 syncBase, Double syncFactor, SyncType syncType, IComment comment)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateEvent(type, cause, name, syncBase, syncFactor, syncType, comment, ref errorCode);
        }

        public IEvent CreateEvent(EventType type, EventCause cause, String name, Double timeInSeconds, IComment comment)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateEvent(type, cause, name, timeInSeconds, comment, ref errorCode);
        }

        public FieldProperties GetStandardCommentFieldProperties(StandardFieldType type)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetStandardCommentFieldProperties(type, ref errorCode);
        }

        public FieldProperties GetAdditionalCommentFieldProperties(UInt64 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAdditionalCommentFieldProperties(index, ref errorCode);
        }

        public FieldProperties[] GetAdditionalCommentFieldPropertiesList()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAdditionalCommentFieldPropertiesList(ref errorCode);
        }

        public ErrorCode SetCommentTextAndFields(String comment, String author, String department, String project, String subject, FieldProperties[] additionalCommentFields)
        {
            // Defaults the merge mode to eKeepExistingInformation. Callers who want a different
            // merge behaviour must call the overload that takes CommentMergeFlags.
            return SetCommentTextAndFields(comment, author, department, project, subject, additionalCommentFields, CommentMergeFlags.eKeepExistingInformation); 
        }

        public ErrorCode GetFirstAndLastTimeStampNs(ref Int64 firstNs, ref Int64 lastNs)
        {
            // These locals receive the indices of the channel groups holding the first and last
            // timestamps. Both are thrown away, and the last argument is passed as null.
            UInt64 dummy1 = 0, dummy2 = 0;
            return GetFirstAndLastTimeStampNs(ref firstNs, ref lastNs, ref dummy1, ref dummy2, null);
        }

        public ErrorCode GetFirstAndLastTimeStampNs(ref Int64 firstNs, ref Int64 lastNs, ref UInt64 cgIndexFirst, ref UInt64 cgIndexLast)
        {
            return GetFirstAndLastTimeStampNs(ref firstNs, ref lastNs, ref cgIndexFirst, ref cgIndexLast, null);
        }

        public ErrorCode GetFirstAndLastTimeStampNsEx(ref Int64 firstNs, ref Int64 lastNs)
        {
            UInt64 dummy1 = 0, dummy2 = 0;
            // A flags value of zero means no options are set, so the Ex form behaves with its
            // defaults. The group indices again go to throwaway locals.
            return GetFirstAndLastTimeStampNsEx(ref firstNs, ref lastNs, 0x00000000, ref dummy1, ref dummy2, null);
        }

        public ErrorCode GetFirstAndLastTimeStampNsEx(ref Int64 firstNs, ref Int64 lastNs, UInt32 flags)
        {
            UInt64 dummy1 = 0, dummy2 = 0;
            return GetFirstAndLastTimeStampNsEx(ref firstNs, ref lastNs, flags, ref dummy1, ref dummy2, null);
        }

        public ErrorCode GetFirstAndLastTimeStampNsEx(ref Int64 firstNs, ref Int64 lastNs, UInt32 flags, ref UInt64 cgIndexFirst, ref UInt64 cgIndexLast)
        {
            return GetFirstAndLastTimeStampNsEx(ref firstNs, ref lastNs, flags, ref cgIndexFirst, ref cgIndexLast, null);
        }

        public String GetTimeSourceName()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetTimeSourceName(ref errorCode);
        }

        public TimeSrcClass GetTimeSourceClass()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetTimeSourceClass(ref errorCode);
        }

        public ErrorCode DeleteEvent(IEvent @event)
        {
            // The literal 0u matches the UInt32 overload exactly, so the call goes there first.
            // That overload then casts it to DeleteEventFlags, with no flags set.
            return DeleteEvent(@event, 0u);
        }

        public ErrorCode DeleteEvent(IEvent @event, UInt32 options)
        {
            // The cast to DeleteEventFlags is what selects the enum overload. Without it the call
            // would bind back to this UInt32 overload and recurse.
            return DeleteEvent(@event, (DeleteEventFlags)options);
        }

        public IAttachment CreateExternalAttachment(String filePath, CreateAttachmentFlags options, String mimeType, UInt64 fileSize, Byte[] checksum)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // This shorter form passes null for both the comment and the progress callback.
            return CreateExternalAttachment(filePath, options, mimeType, fileSize, checksum, null, null, ref errorCode);
        }

        public IAttachment CreateExternalAttachment(String filePath, CreateAttachmentFlags options, String mimeType, UInt64 fileSize, Byte[] checksum, IComment comment, IProgressCallback progressCallback)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateExternalAttachment(filePath, options, mimeType, fileSize, checksum, comment, progressCallback, ref errorCode);
        }

        public override IntPtr GetPtr()
        {
                // Exposes the raw native address as an IntPtr for code that needs the underlying
                // interface, for example when passing this file to other native calls.
                return (IntPtr)m_pInterface;
        }
        public IChannelGroup CreateChannelGroupEx()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // Each shorter CreateChannelGroupEx form fills the parameters it omits with null and
            // uses eCreateChannelGroupOptionsNone. All of them end in the single overload that
            // takes ref ErrorCode, whose status is then discarded.
            return CreateChannelGroupEx(null, null, null, null, CreateChannelGroupOptionsFlags.eCreateChannelGroupOptionsNone, ref errorCode);
        }

        public IChannelGroup CreateChannelGroupEx(String acquisitionName)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateChannelGroupEx(acquisitionName, null, null, null, CreateChannelGroupOptionsFlags.eCreateChannelGroupOptionsNone, ref errorCode);
        }

        public IChannelGroup CreateChannelGroupEx(String acquisitionName, ISourceInfo acquisitionSource)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateChannelGroupEx(acquisitionName, acquisitionSource, null, null, CreateChannelGroupOptionsFlags.eCreateChannelGroupOptionsNone, ref errorCode);
        }

        public IChannelGroup CreateChannelGroupEx(String acquisitionName, ISourceInfo acquisitionSource, IComment comment)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateChannelGroupEx(acquisitionName, acquisitionSource, comment, null, CreateChannelGroupOptionsFlags.eCreateChannelGroupOptionsNone, ref errorCode);
        }

        public IChannelGroup CreateChannelGroupEx(String acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateChannelGroupEx(acquisitionName, acquisitionSource, comment, masterChannelGroup, CreateChannelGroupOptionsFlags.eCreateChannelGroupOptionsNone, ref errorCode);
        }

        public IChannelGroup CreateChannelGroupEx(String acquisitionName, ISourceInfo acquisitionSource, IComment comment, IChannelGroup masterChannelGroup, CreateChannelGroupOptionsFlags options)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return CreateChannelGroupEx(acquisitionName, acquisitionSource, comment, masterChannelGroup, options, ref errorCode);
        }

        /// <summary>
        /// Dispose(true) releases the native interface directly. Dispose(false) runs from
        /// finalization, where C# calls the base finalizer itself after the class's own. The
        /// attribute lets corrupted-state exceptions from the native release reach the caller.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected void Dispose(Boolean disposing)
        {
            // Both branches call Destruct, so the native release happens whether the file is
            // disposed explicitly or finalized.
            if (disposing)
            {
                Destruct();
            }
            else
            {
                Destruct();
            }
        }

	    public void Dispose()
        {    
            Dispose(true);

            // Called after the release, so the finalizer does not run a second release for a file
            // that was already disposed.
            GC.SuppressFinalize(this);
        }

        #endregion 
   }
}
