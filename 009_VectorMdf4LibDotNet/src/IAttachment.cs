/*
 * Declares an attachment object: reading its names, comment, MIME type, creator info, sizes and
 * MD5 checksum, reading its bytes or saving them to a file, and changing or replacing its content.
 * Most getters pair a plain form with one taking ref ErrorCode, which the implementation can write
 * a status into. Setters and operations return ErrorCode instead. Instances are IDisposable.
 */
using System;
using System.Runtime.InteropServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IAttachment : IDisposable, IBase
    {
        string GetFileName(); 
        string GetFileName(ref ErrorCode errorCode);
        IComment GetComment();
        IComment GetComment(ref ErrorCode errorCode);
        string GetMimeType();
        string GetMimeType(ref ErrorCode errorCode);
        /// <summary>
        /// Through an IAttachment reference this returns AttachmentType, not System.Type. An
        /// implementing class must hide object.GetType with new or implement this explicitly,
        /// because C# cannot overload on return type alone.
        /// </summary>
        AttachmentType GetType();
        AttachmentType GetType(ref ErrorCode errorCode);
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsEmbedded();
        byte[] ReadCheckSumMD5();
        /// <summary>
        /// Returns a status and hands the checksum back through the ref array, which the
        /// implementation may replace. The overload above returns only the bytes and has no status.
        /// </summary>
        ErrorCode ReadCheckSumMD5(ref byte[] checksum);
        ICreatorInfo GetCreatorInfo();
        ICreatorInfo GetCreatorInfo(ref ErrorCode errorCode);
        ulong GetOriginalSize();
        ulong GetEmbeddedSize();
        ulong GetEmbeddedSize(ref ErrorCode errorCode);
        byte[] ReadData(uint numberOfBytesToRead, ulong offset);
        /// <summary>
        /// Fills the caller's buffer and writes a count into numberOfBytesRead. One call asks for
        /// at most uint.MaxValue bytes, while offset is a ulong.
        /// </summary>
        ErrorCode ReadData(ref byte[] buffer, uint numberOfBytesToRead, ref uint numberOfBytesRead, ulong offset);
        ErrorCode SaveToFile(string fileName, [MarshalAs(UnmanagedType.U1)]bool overwrite, IProgressCallback progressCallback);
        byte[] CalculateCheckSumMD5(IProgressCallback progressCallback);
        ErrorCode CalculateCheckSumMD5(ref byte[] checksum, IProgressCallback progressCallback);

        string GetFilePath();
        string GetFilePath(ref ErrorCode errorCode);

        ErrorCode SetComment(IComment comment);
        ErrorCode UpdateCheckSumMD5(IProgressCallback progressCallback);
        ErrorCode SetCheckSumMD5(byte[] checksum, [MarshalAs(UnmanagedType.U1)]bool isValid);
        ErrorCode SetFilePath(string filePath);
        ErrorCode SetMimeType(string mimeType);
        long GetBlockStartAddress();
        ErrorCode SetOriginalSize(ulong size);
        /// <summary>
        /// The five ReplaceWith overloads each append one parameter: fileSize, checksum, comment,
        /// then progressCallback. A caller supplies a leading part of the full list.
        /// </summary>
        ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType);
        ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType, ulong fileSize);
        ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType, ulong fileSize, byte[] checksum);
        ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType, ulong fileSize, byte[] checksum, IComment comment);
        ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType, ulong fileSize, byte[] checksum, IComment comment, IProgressCallback progressCallback);
    }
}
