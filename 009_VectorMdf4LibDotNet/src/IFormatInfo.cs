/*
 * Exposes the format details returned by IFile.GetFormatInfo: a ushort version number, a version
 * string and a program identifier string.
 */
using System;
using System.Runtime.CompilerServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IFormatInfo : IDisposable, IBase
    {
        #region GetVersionNumber
        ushort GetVersionNumber();
        #endregion

        #region GetVersionString
        string GetVersionString();
        #endregion

        #region GetProgramIdentifier
        string GetProgramIdentifier();
        #endregion
    }
}
