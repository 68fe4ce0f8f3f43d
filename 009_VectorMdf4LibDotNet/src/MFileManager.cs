/*
 * Managed wrapper around a native MDF4Lib.IFileManager pointer. Most public members here are
 * convenience overloads that fill in defaults (read-share mode, multithreading on, null progress
 * callbacks, null progId) and convert enum flags to uint before forwarding to fuller overloads.
 * Disposal frees the native object through FreeUnmanagedObject and stops finalization afterwards.
 */
namespace Vector.Mdf4LibDotNet
{
	using System;
	using MDF4Lib;
	using DExceptionExtensions;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Collections.Generic;

	internal sealed partial class MFileManager : MBase, IFileManager
	{
		/// <summary>
		/// Raw native pointer that GetPtr hands out as an IntPtr.
		/// </summary>
		private unsafe MDF4Lib.IFileManager* m_pFileManager;
		/// <summary>
		/// Maps each managed log sink to an IntPtr. Because dictionary keys are unique, a sink
		/// appears at most once. The field is readonly, so the dictionary instance is fixed, but
		/// its entries can change.
		/// </summary>
		private readonly Dictionary<ILogSink, IntPtr> m_LogSinks;

		/// <summary>
		/// Frees the native object the same way Dispose(bool) does.
		/// </summary>
		private void DestroyObject()
		{
			FreeUnmanagedObject();
		}

		public sealed override unsafe IntPtr GetPtr()
		{
			return (IntPtr)m_pFileManager;
		}

		/// <summary>
		/// The call chain is: this overload → eReadShare → allowMultiThreading true → the
		/// ref-ErrorCode overload.
		/// </summary>
		public IFile OpenFile(string filePath)
		{
			return OpenFile(filePath, OpenFileMode.eReadShare);
		}

		public IFile OpenFile(string filePath, OpenFileMode mode)
		{
			return OpenFile(filePath, mode, allowMultiThreading: true);
		}

		public IFile OpenFile(string filePath, OpenFileMode mode, [MarshalAs(UnmanagedType.U1)] bool allowMultiThreading)
		{
			// This local only receives the error code and is discarded afterwards. Callers of this
			// overload learn of failure only from the returned IFile.
			ErrorCode errorCode = ErrorCode.eOK;
			return OpenFile(filePath, ref errorCode, mode, allowMultiThreading);
		}

        public ErrorCode SortFile(string srcFilePath, string dstFilePath)
        {
            // The literal 0u is a uint, so this call selects the uint-flags overload directly.
            return SortFile(srcFilePath, dstFilePath, 0u, null);
        }

        public ErrorCode SortFile(string srcFilePath, string dstFilePath, SortFileOptionFlags flags)
        {
            return SortFile(srcFilePath, dstFilePath, flags, null);
        }

        public ErrorCode SortFile(string srcFilePath, string dstFilePath, SortFileOptionFlags flags, IProgressCallback progressCallback)
        {
            // The cast to uint matters: without it, the call would bind to this same enum overload
            // and recurse forever.
            return SortFile(srcFilePath, dstFilePath, (uint)flags, progressCallback);
        }

		public IFile CreateFile
		(
			string filePath
			, ushort mdfVersion
			, CreateFileOptionFlags flags
			, [MarshalAs(UnmanagedType.U1)] bool allowMultiThreading
			, string progId
		)
		{
			ErrorCode errorCode = ErrorCode.eOK;
			return CreateFile(filePath, mdfVersion, ref errorCode, (uint)flags, allowMultiThreading, progId);
		}
		
		/// <summary>
		/// This overload goes through the five-argument uint overload, which adds a null progId.
		/// </summary>
		public IFile CreateFile
		(
			string filePath
			, ushort mdfVersion
			, CreateFileOptionFlags flags
			, [MarshalAs(UnmanagedType.U1)] bool allowMultiThreading
		)
		{
			// As in the other overloads, the error code is set here and never returned to the
			// caller.
			ErrorCode errorCode = ErrorCode.eOK;
			return CreateFile(filePath, mdfVersion, ref errorCode, (uint)flags, allowMultiThreading);
		}

		public IFile CreateFile
		(
			string filePath
			, ushort mdfVersion
			, CreateFileOptionFlags flags
		)
		{
			ErrorCode errorCode = ErrorCode.eOK;
			return CreateFile(filePath, mdfVersion, ref errorCode, (uint)flags, true, null);
		}

		public IFile CreateFile
		(
			string filePath
			, ushort mdfVersion 
		)
		{
			ErrorCode errorCode = ErrorCode.eOK;
			// 0u means no CreateFileOptionFlags bits are set.
			return CreateFile(filePath, mdfVersion, ref errorCode, 0u, true, null);
		}

		public IFile CreateFile
		(
			string filePath
			, ushort mdfVersion
			, ref ErrorCode errorCode
			, uint flags
			, [MarshalAs(UnmanagedType.U1)] bool allowMultiThreading
		)
		{
			return CreateFile(filePath, mdfVersion, ref errorCode, flags, allowMultiThreading, null);
		}

		public IFile CreateFile
		(
			string filePath
			, ushort mdfVersion
			, ref ErrorCode errorCode
			, CreateFileOptionFlags flags
			, [MarshalAs(UnmanagedType.U1)] bool allowMultiThreading
		)
		{
			// The flags cast to uint selects the overload that supplies a null progId, so the
			// caller's errorCode still flows through by ref.
			return CreateFile(filePath, mdfVersion, ref errorCode, (uint)flags, allowMultiThreading);
		}

		public IFile CreateFile
		(
			string filePath
			, ushort mdfVersion
			, ref ErrorCode errorCode
			, CreateFileOptionFlags flags
			, [MarshalAs(UnmanagedType.U1)] bool allowMultiThreading
			, string progId
		)
		{
			return CreateFile(filePath, mdfVersion, ref errorCode, (uint)flags, allowMultiThreading, progId);
		}

        public ErrorCode FinalizeFile(string srcFilePath, string dstFilePath, FinalizeFileOptionFlags flags)
        {
            // Passes a null progress callback and casts flags to uint; without the cast, the call
            // would resolve back to the enum overload.
            return FinalizeFile(srcFilePath, dstFilePath, (uint)flags, null);
        }

        public ErrorCode FinalizeFile(string srcFilePath, string dstFilePath, FinalizeFileOptionFlags flags, IProgressCallback progressCallback)
        {
            return FinalizeFile(srcFilePath, dstFilePath, (uint)flags, progressCallback);
        }

        public ErrorCode ValidateFile(string filePath, ValidateFileOptionFlags flags, IValidateFileCallback validateFileCallback)
        {
            // Uses the uint overload with a null progress callback.
            return ValidateFile(filePath, (uint)flags, validateFileCallback, null);
        }

        public ErrorCode ValidateFile(string filePath, ValidateFileOptionFlags flags, IValidateFileCallback validateFileCallback, IProgressCallback progressCallback)
        {
            return ValidateFile(filePath, (uint)flags, validateFileCallback, progressCallback);
        }

        public ErrorCode RewriteFile(string srcFilePath, string dstFilePath, RewriteFileOptionFlags flags)
        {
            // Uses the uint overload with a null progress callback.
            return RewriteFile(srcFilePath, dstFilePath, (uint)flags, null);
        }

        public ErrorCode RewriteFile(string srcFilePath, string dstFilePath, RewriteFileOptionFlags flags, IProgressCallback progressCallback)
        {
            return RewriteFile(srcFilePath, dstFilePath, (uint)flags, progressCallback);
        }

		public ErrorCode ConvertToMdf(string source, ConvertSrcType sourceType, string destination, ConvertDstType destinationType)
		{
			// Passes auto-detection, no options and unspecified settings; the remaining arguments
			// are 0 or null.
			return ConvertToMdf(source, sourceType, destination, destinationType, ConvertToMdfType.eConvertToMdfAutoDetect, ConvertToMdfOptionsFlags.eConvertToMdfOptionsNone, 0, null, ConvertSettingsType.eConvertSettingsUnspec, null, null);
		}

		public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName, string userName)
		{
			return SetFileHistoryInfo(appName, appVersion, vendorName, userName, null);
		}

		public ErrorCode SetFileHistoryInfo(string appName, string appVersion, string vendorName)
		{
			// The three-argument form chains to the four-argument form with a null userName, which
			// then chains to the five-argument form with null.
			return SetFileHistoryInfo(appName, appVersion, vendorName, null);
		}

		/// <summary>
		/// The attribute lets this method handle corrupted-state exceptions such as access
		/// violations from native code on .NET Framework. The disposing flag is ignored, so the
		/// native object is freed whichever caller runs this.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			FreeUnmanagedObject();
		}

		public void Dispose()
		{
			Dispose(true);
			// This runs after the native object is freed, so the garbage collector does not
			// finalize the instance again.
			GC.SuppressFinalize(this);
		}
	}
}
