/*
 * Declares the entry point that opens or creates files, together with whole-file operations that
 * work on paths: sorting, finalizing, validating, rewriting and converting a source into a
 * destination. OpenFile and CreateFile return an IFile, from which the rest of the API is reached,
 * while the path-based operations return only an ErrorCode. It also exposes library and interface
 * version queries, licence details, logging members and file-history info that parallel those on
 * IFile.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IFileManager : IDisposable, IBase
    {
        IFile OpenFile (string filePath);
        /// <summary>
        /// The mode is an OpenFileMode, and the next overload adds allowMultiThreading as a
        /// one-byte bool.
        /// </summary>
        IFile OpenFile (string filePath, OpenFileMode mode);
        IFile OpenFile (string filePath,
                        OpenFileMode mode,
                        [MarshalAs(UnmanagedType.U1)]
                        bool allowMultiThreading);
        /// <summary>
        /// Here and in the CreateFile overloads, the ref ErrorCode sits among the leading
        /// parameters instead of last.
        /// </summary>
        IFile OpenFile (string filePath,
                        ref ErrorCode errorCode,
                        OpenFileMode mode,
                        [MarshalAs(UnmanagedType.U1)]
                        bool allowMultiThreading);

        /// <summary>
        /// Works on a source and a destination path rather than on an open IFile.
        /// </summary>
        ErrorCode SortFile (string srcFilePath,    string dstFilePath);
        ErrorCode SortFile (string srcFilePath,    string dstFilePath,     SortFileOptionFlags flags);
        
        /// <summary>
        /// This plain-uint flags form exists only with a progress callback. The typed
        /// SortFileOptionFlags form also has a shorter overload without one.
        /// </summary>
        ErrorCode SortFile (string srcFilePath,    string dstFilePath,     uint flags, IProgressCallback progressCallback);
        
        ErrorCode SortFile (string srcFilePath, string dstFilePath, SortFileOptionFlags flags, IProgressCallback progressCallback);

        /// <summary>
        /// Returns a string and also fills three bytes by ref, so each version part is limited to 0
        /// to 255.
        /// </summary>
        string GetLibraryVersion (ref byte majorVersion, ref byte minorVersion, ref byte revision);
        string GetInterfaceVersion (ref byte majorVersion, ref byte minorVersion, ref byte revision);
        /// <summary>
        /// Takes a byte major version and returns a ushort.
        /// </summary>
        ushort GetMaxSupportedMdfVersion(byte majorVersion);
        ErrorCode RegisterLogSink (ILogSink logSink, LogSinkLevel minimumLevel);
        ErrorCode UnregisterLogSink (ILogSink logSink);
        ErrorCode LogMessage (LogSinkLevel logLevel, string message);
        /// <summary>
        /// GetLicenseLevel, GetCustomerName and GetSerialNumber take no arguments and return plain
        /// values.
        /// </summary>
        LicenseLevel GetLicenseLevel();
        string GetCustomerName();
        string GetSerialNumber();

        /// <summary>
        /// mdfVersion is a ushort, and progId is a string that only some overloads accept.
        /// </summary>
        IFile CreateFile (string filePath,
                          ushort mdfVersion,
                          CreateFileOptionFlags flags,
                          [MarshalAs(UnmanagedType.U1)]
                          bool allowMultiThreading,
                          string progId);
        
        IFile CreateFile(string filePath,
                          ushort mdfVersion,
                          CreateFileOptionFlags flags,
                          [MarshalAs(UnmanagedType.U1)]
                          bool allowMultiThreading);

        IFile CreateFile(string filePath,
                         ushort mdfVersion,
                         CreateFileOptionFlags flags);

        IFile CreateFile(string filePath,
                         ushort mdfVersion);

        /// <summary>
        /// These are the plain-uint flags forms with a ref ErrorCode; the typed
        /// CreateFileOptionFlags forms follow.
        /// </summary>
        IFile CreateFile(string filePath,
                         ushort mdfVersion, 
                         ref ErrorCode errorCode,
                         uint flags,
                         [MarshalAs(UnmanagedType.U1)]
                         bool allowMultiThreading);

        IFile CreateFile(string filePath,
                         ushort mdfVersion, 
                         ref ErrorCode errorCode,
                         uint flags,
                         [MarshalAs(UnmanagedType.U1)]
                         bool allowMultiThreading,
                         string progId);

        IFile CreateFile(string filePath,
                         ushort mdfVersion,
                         ref ErrorCode errorCode,
                         CreateFileOptionFlags flags,
                         [MarshalAs(UnmanagedType.U1)]
                         bool allowMultiThreading);

        IFile CreateFile(string filePath,
                         ushort mdfVersion,
                         ref ErrorCode errorCode,
                         CreateFileOptionFlags flags,
                         [MarshalAs(UnmanagedType.U1)]
                         bool allowMultiThreading,
                         string progId);

        /// <summary>
        /// Like SortFile, it maps a source path to a destination path. The uint form always takes a
        /// progress callback.
        /// </summary>
        ErrorCode FinalizeFile( string srcFilePath, string dstFilePath, uint flags, IProgressCallback progressCallback);

        ErrorCode FinalizeFile (string srcFilePath, 
                                      string dstFilePath, 
                                      FinalizeFileOptionFlags flags);
        
        ErrorCode FinalizeFile (string srcFilePath, 
                                      string dstFilePath, 
                                      FinalizeFileOptionFlags flags, 
                                      IProgressCallback progressCallback);

        /// <summary>
        /// Takes an IValidateFileCallback alongside the flags. Only the typed-flags overload can
        /// omit the progress callback.
        /// </summary>
        ErrorCode ValidateFile (string         filePath,
                                      uint           flags,
                                      IValidateFileCallback      validateFileCallback,
                                      IProgressCallback          progressCallback);

        ErrorCode ValidateFile (string         filePath,
                                      ValidateFileOptionFlags flags,
                                      IValidateFileCallback      validateFileCallback);

        ErrorCode ValidateFile (string         filePath,
                                      ValidateFileOptionFlags flags,
                                      IValidateFileCallback      validateFileCallback,
                                      IProgressCallback          progressCallback);


        /// <summary>
        /// Follows the same src and dst pattern as FinalizeFile, with RewriteFileOptionFlags.
        /// </summary>
        ErrorCode RewriteFile( string srcFilePath, string dstFilePath, uint flags, IProgressCallback progressCallback);

        ErrorCode RewriteFile (string srcFilePath, 
                                     string dstFilePath, 
                                     RewriteFileOptionFlags flags);
        
        ErrorCode RewriteFile (string srcFilePath, 
                                     string dstFilePath, 
                                     RewriteFileOptionFlags flags, 
                                     IProgressCallback progressCallback);

        /// <summary>
        /// The short form takes only the source, the destination and their types. The long form
        /// adds the conversion type, options, target mdfVersion, a settings string with its
        /// ConvertSettingsType, and two callbacks.
        /// </summary>
        ErrorCode ConvertToMdf(
            string                  source,
            ConvertSrcType          sourceType,
            string                  destination,
            ConvertDstType          destinationType
        );
        
        ErrorCode ConvertToMdf(
            string                  source,
            ConvertSrcType          sourceType,
            string                  destination,
            ConvertDstType          destinationType,
            ConvertToMdfType        type,
            ConvertToMdfOptionsFlags options,
            ushort                  mdfVersion,
            string                  settings,
            ConvertSettingsType     settingsType,
            IConvertCallback        convertCallback,
            IProgressCallback       progressCallback
        );

        /// <summary>
        /// Matches the three overloads on IFile, with userName and then comment added one at a
        /// time.
        /// </summary>
        ErrorCode SetFileHistoryInfo( string appName,                                   string appVersion,          string vendorName);

        ErrorCode SetFileHistoryInfo( string appName,                                   string appVersion,          string vendorName, 
                                                             string                   userName);

        ErrorCode SetFileHistoryInfo( string                  appName,                   string                   appVersion,          string vendorName, 
                                                                                          string                   userName,            string comment);

        /// <summary>
        /// Year, month and day come back through ref ints, while the ErrorCode is the return value.
        /// </summary>
        ErrorCode GetExpirationDate (ref int year, ref int month, ref int day);
        
    }
}
