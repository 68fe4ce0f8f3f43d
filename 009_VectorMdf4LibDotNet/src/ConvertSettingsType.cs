namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Type of the pSettings parameter for ConvertToMdf
	/// </summary>
	public enum ConvertSettingsType
	{
		/// <summary>
		/// Unspecified
		/// </summary>
		eConvertSettingsUnspec = -1

		/// <summary>
		/// pSetting is a json string
		/// </summary>
		, eConvertSettingsJsonString = 0

		/// <summary>
		/// pSetting is a json file path
		/// </summary>
		, eConvertSettingsJsonFile
	}
}
