/*
 * Reports an estimated file size as a ulong, either plain or with a ref ErrorCode, and links back
 * to its IFile.
 */
using System;
using System.Runtime.CompilerServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IFileSizeObserver : IDisposable, IBase
    {
        #region GetFile
        IFile GetFile();
        #endregion

        #region GetEstimatedFileSize
        ulong GetEstimatedFileSize();
        #endregion

        ulong GetEstimatedFileSize(ref ErrorCode errorCode);
    }
}
