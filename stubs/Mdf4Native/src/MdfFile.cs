// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: one MDF 4 file. Opened for reading
// it is read whole; created for writing it holds the file open and writes all blocks when it is disposed.
using System;
using System.Collections.Generic;
using System.IO;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class MdfFile : Mdf4Object
    {
        internal readonly string FilePath;
        internal ushort Version;
        internal readonly List<ChannelGroup> Groups = new List<ChannelGroup>();
        internal TimeStamp StartTime;
        internal string Comment = "";
        internal string Author = "";
        internal string Department = "";
        internal string Project = "";
        internal string Subject = "";
        private FileStream m_WriteStream;
        private readonly List<KeyValuePair<ILogSink, LogSinkLevel>> m_LogSinks = new List<KeyValuePair<ILogSink, LogSinkLevel>>();

        internal MdfFile(string filePath, ushort version, FileStream writeStream)
        {
            FilePath = filePath;
            Version = version;
            m_WriteStream = writeStream;
        }

        internal bool IsReadOnly
        {
            get { return m_WriteStream == null; }
        }

        public string GetFileName()
        {
            return Path.GetFileName(FilePath);
        }

        public string GetFilePath()
        {
            return FilePath;
        }

        public ITimeStamp GetStartTime()
        {
            return StartTime;
        }

        public ITimeStamp GetStartTime(ref ErrorCode errorCode)
        {
            errorCode = ErrorCode.eOK;
            return StartTime;
        }

        public string GetPlainCommentText()
        {
            return Comment;
        }

        public string GetAuthor()
        {
            return Author;
        }

        public string GetDepartment()
        {
            return Department;
        }

        public string GetProject()
        {
            return Project;
        }

        public string GetSubject()
        {
            return Subject;
        }

        public ulong GetChannelGroupCount()
        {
            return (ulong)Groups.Count;
        }

        public IChannelGroup GetChannelGroup(ulong index, ref ErrorCode errorCode)
        {
            if (index >= (ulong)Groups.Count)
            {
                errorCode = ErrorCode.eIndexOutOfBound;
                return null;
            }
            errorCode = ErrorCode.eOK;
            return Groups[(int)index];
        }

        public ErrorCode SetStartTime(uint year, uint month, uint day, uint hour, uint minute, uint second, uint ns, TimeStampType timeStampType, int timeZoneOffsetMin, int daylightSavingTimeOffsetMin)
        {
            if (IsReadOnly)
            {
                return ErrorCode.eFileIsReadOnly;
            }
            TimeStamp startTime = TimeStamp.FromParts(year, month, day, hour, minute, second, ns, timeStampType, timeZoneOffsetMin, daylightSavingTimeOffsetMin);
            if (startTime == null)
            {
                return ErrorCode.eInvalidArgument;
            }
            StartTime = startTime;
            return ErrorCode.eOK;
        }

        /// <summary>
        /// Sets the header comment (MD block: TX text and the author, department, project and subject fields).
        /// </summary>
        public ErrorCode SetCommentTextAndFields(string comment, string author, string department, string project, string subject, FieldProperties[] additionalCommentFields)
        {
            if (additionalCommentFields != null && additionalCommentFields.Length > 0)
            {
                throw new NotSupportedException("additional comment fields");
            }
            if (IsReadOnly)
            {
                return ErrorCode.eFileIsReadOnly;
            }
            Comment = comment ?? "";
            Author = author ?? "";
            Department = department ?? "";
            Project = project ?? "";
            Subject = subject ?? "";
            return ErrorCode.eOK;
        }

        public IChannelGroup CreateChannelGroup(string acquisitionName, ISourceInfo acquisitionSource, IComment comment, ref ErrorCode errorCode)
        {
            if (acquisitionSource != null || comment != null)
            {
                throw new NotSupportedException("channel group source information and comments");
            }
            if (IsReadOnly)
            {
                errorCode = ErrorCode.eFileIsReadOnly;
                return null;
            }
            var group = new ChannelGroup(this, acquisitionName);
            Groups.Add(group);
            errorCode = ErrorCode.eOK;
            return group;
        }

        /// <summary>
        /// In this stub the sinks only hear of I/O failures while Dispose writes the file. The
        /// library also logs to them during its other work.
        /// </summary>
        public ErrorCode RegisterLogSink(ILogSink logSink, LogSinkLevel minimumLevel)
        {
            m_LogSinks.Add(new KeyValuePair<ILogSink, LogSinkLevel>(logSink, minimumLevel));
            return ErrorCode.eOK;
        }

        /// <summary>
        /// A file created for writing is written out here; a failure goes to the file's log sinks.
        /// </summary>
        public override void Dispose()
        {
            if (m_WriteStream == null)
            {
                return;
            }
            try
            {
                Mdf4Format.Write(this, m_WriteStream);
            }
            catch (IOException e)
            {
                FileManager.Log(m_LogSinks, LogSinkLevel.eError, FilePath + ": " + e.Message);
            }
            finally
            {
                m_WriteStream.Dispose();
                m_WriteStream = null;
            }
        }
    }
}
