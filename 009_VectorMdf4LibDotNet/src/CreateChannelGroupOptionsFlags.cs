namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options used when creating a channel group
	/// </summary>
	[Flags]
	public enum CreateChannelGroupOptionsFlags
	{
		/// <summary>
		/// no options
		/// </summary>
		eCreateChannelGroupOptionsNone = 0x0000
	}
}
