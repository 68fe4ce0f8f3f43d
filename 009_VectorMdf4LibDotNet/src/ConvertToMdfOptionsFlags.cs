namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options used in CFileManager::ConvertToMdf
	/// </summary>
	[Flags]
	public enum ConvertToMdfOptionsFlags
	{
		/// <summary>
		/// no options
		/// </summary>
		eConvertToMdfOptionsNone = 0x0000

		/// <summary>
		/// Overwrite existing destination. In that case existing files will be overwritten
		/// </summary>
		, eConvertOverwriteDestination = 0x0001

		/// <summary>
		/// Do not terminate conversion after an error occurred. In this case "pEndFlag" will be ignored
		/// </summary>
		, eConvertContinueUponError = 0x0002

		/// <summary>
		/// Use multithreaded conversion, if possible
		/// </summary>
		, eConvertMultiThreaded = 0x0004

		/// <summary>
		/// Write compressed MDF file (MDF4.1)
		/// </summary>
		, eConvertDeflate = 0x0008

		/// <summary>
		/// Write compressed & transposed MDF file (MDF4.1)
		/// </summary>
		, eConvertDeflate_Transpose = 0x0010
	}
}
