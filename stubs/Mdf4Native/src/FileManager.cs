// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: the file manager that VMdf4Lib hands
// out. It opens, creates and sorts MDF 4 files. The replacement holds no licence keys: whatever credentials
// VMdf4Lib.Init was given, the licence level is eDemoLicense.
using System;
using System.Collections.Generic;
using System.IO;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public sealed partial class FileManager : Mdf4Object
    {
        private readonly List<KeyValuePair<ILogSink, LogSinkLevel>> m_LogSinks = new List<KeyValuePair<ILogSink, LogSinkLevel>>();

        public FileManager(string customerName, string serialNo, string regKey)
        {
        }

        public LicenseLevel GetLicenseLevel()
        {
            return LicenseLevel.eDemoLicense;
        }

        public IFile OpenFile(string filePath, ref ErrorCode errorCode, OpenFileMode mode, bool allowMultiThreading)
        {
            if (mode == OpenFileMode.eReadWriteExclusive)
            {
                throw new NotSupportedException("opening a file for writing");
            }
            if (!File.Exists(filePath))
            {
                errorCode = ErrorCode.eFileNotFound;
                return null;
            }
            try
            {
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, mode == OpenFileMode.eReadShare ? FileShare.Read : FileShare.None))
                {
                    var file = new MdfFile(filePath, 0, null);
                    Mdf4Format.Read(file, stream);
                    errorCode = ErrorCode.eOK;
                    return file;
                }
            }
            catch (IOException)
            {
                errorCode = ErrorCode.eFileOpenError;
            }
            catch (UnauthorizedAccessException)
            {
                errorCode = ErrorCode.eFileOpenError;
            }
            catch (NotSupportedException)
            {
                errorCode = ErrorCode.eFormatNotSupported;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is System.Xml.XmlException)
            {
                errorCode = ErrorCode.eFatalFormatError;
            }
            return null;
        }

        /// <summary>
        /// mdfVersion as in the ID block, 400 to 499 (4.00 to 4.99). The file is created at once and written
        /// when it is disposed.
        /// </summary>
        public IFile CreateFile(string filePath, ushort mdfVersion, ref ErrorCode errorCode, CreateFileOptionFlags flags, bool allowMultiThreading)
        {
            if (mdfVersion < 400 || mdfVersion > 499)
            {
                errorCode = ErrorCode.eFormatNotSupported;
                return null;
            }
            if ((flags & CreateFileOptionFlags.eOverwriteExistingFile) == 0 && File.Exists(filePath))
            {
                errorCode = ErrorCode.eFileExists;
                return null;
            }
            try
            {
                var file = new MdfFile(filePath, mdfVersion, new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read));
                file.StartTime = TimeStamp.Now();
                errorCode = ErrorCode.eOK;
                return file;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                errorCode = ErrorCode.eFileCreateError;
                return null;
            }
        }

        /// <summary>
        /// Writes srcFilePath's channel groups one data group each (sorted) to dstFilePath, which must not exist.
        /// </summary>
        public ErrorCode SortFile(string srcFilePath, string dstFilePath)
        {
            // Sorting writes a new file; the demo licence this replacement grants does not cover that.
            return ErrorCode.eLibraryNotLicensed;
        }

        public ErrorCode RegisterLogSink(ILogSink logSink, LogSinkLevel minimumLevel)
        {
            m_LogSinks.Add(new KeyValuePair<ILogSink, LogSinkLevel>(logSink, minimumLevel));
            return ErrorCode.eOK;
        }

        public ErrorCode LogMessage(LogSinkLevel logLevel, string message)
        {
            return Log(m_LogSinks, logLevel, message);
        }

        internal static ErrorCode Log(List<KeyValuePair<ILogSink, LogSinkLevel>> logSinks, LogSinkLevel logLevel, string message)
        {
            ErrorCode result = ErrorCode.eNoLogSinkRegisteredForLevel;
            foreach (var sink in logSinks)
            {
                if (logLevel >= sink.Value)
                {
                    sink.Key.OnLogEntry(logLevel, message);
                    result = ErrorCode.eOK;
                }
            }
            return result;
        }
    }
}
