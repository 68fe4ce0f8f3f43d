namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Mode for writing data
	/// </summary>
	public enum DataWriteMode
	{
		/// <summary>
		/// eSetValue only stores values; eAutoFlush writes the record out automatically.
		/// </summary>
		eSetValue = 0
		, eAutoFlush = 1
	}
}
