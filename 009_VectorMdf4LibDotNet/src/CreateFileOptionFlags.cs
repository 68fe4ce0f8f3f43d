namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options used when creating a file
	/// </summary>
	[Flags]
	public enum CreateFileOptionFlags
	{
		/// <summary>
		/// Takes the flags form the payload file
		/// </summary>
		eCreateFileOptionUnspecified = 0

		/// <summary>
		/// Overwrite existing file without warnings (otherwise this function might fail with error code 16 "file exists"
		/// </summary>
		, eOverwriteExistingFile = 0x0001

		//! Option allows asynchronous writing of the file.
		/*!
		 *  The data will be cached in memory until asynchronous write to file is triggered
		 */
		, eUseAsyncFileWrite = 0x0002
	}
}
