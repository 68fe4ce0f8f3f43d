namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Type of the conversion
	/// </summary>
	public enum ConvertToMdfType
	{
		/// <summary>
		/// Automatic detection
		/// </summary>
		eConvertToMdfAutoDetect = 0

		/// <summary>
		/// Convert SBL to MDF
		/// </summary>
		, eConvertSblToMdf
	}
}
