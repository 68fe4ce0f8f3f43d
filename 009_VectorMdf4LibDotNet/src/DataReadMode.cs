namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Mode for reading data
	/// </summary>
	public enum DataReadMode
	{
		/// <summary>
		/// eGetValue reads the current record; eAutoIncrement moves the data pointer forward after
		/// each read.
		/// </summary>
		eGetValue = 0
		, eAutoIncrement = 1
	}
}
