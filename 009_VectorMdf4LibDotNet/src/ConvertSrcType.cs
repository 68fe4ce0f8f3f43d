namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Type of the conversion source
	/// </summary>
	public enum ConvertSrcType
	{
		/// <summary>
		/// Unspecified
		/// </summary>
		eConvertSrcTypeUnspec = -1

		/// <summary>
		/// source is a specific file
		/// </summary>
		, eConvertSrcType_FilePath = 0

		/// <summary>
		/// source are all files which matches the search pattern in directory which is given via the path
		/// </summary>
		, eConvertSrcType_FileMask

		/// <summary>
		/// take all files of the directory
		/// </summary>
		, eConvertSrcType_FileDir

		/// <summary>
		/// source is a list file with a list of files
		/// </summary>
		, eConvertSrcType_FileList

		/// <summary>
		/// source is a *.txt file with input file patterns (one per row)
		/// </summary>
		, eConvertSrcType_FileText

		/// <summary>
		/// source is a *.json file with input file patterns (one or more per element)
		/// </summary>
		, eConvertSrcType_FileJson
	}
}
