namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Type of the conversion destination
	/// </summary>
	public enum ConvertDstType
	{
		/// <summary>
		/// Unspecified
		/// </summary>
		eConvertDstTypeUnspec = -1

		/// <summary>
		/// destination is a filepath
		/// </summary>
		, eConvertDstType_FilePath = 0

		/// <summary>
		/// destination is a directory
		/// </summary>
		, eConvertDstType_FileDir
	}
}
