namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Flags for creating an attachment
	/// </summary>
	[Flags]
	public enum CreateAttachmentFlags
	{
		/// <summary>
		/// File name is actually an URL
		/// </summary>
		eFileNameIsUrl = 0x0001

		/// <summary>
		/// File size is valid
		/// </summary>
		, eFileSizeIsValid = 0x0002

		/// <summary>
		/// Check sum is valid
		/// </summary>
		, eCheckSumIsValid = 0x0004

		/// <summary>
		/// Determine the files size by exploring the file
		/// </summary>
		, eDetermineFileSize = 0x0008

		/// <summary>
		/// Determine the check sum of the attached file by exploring the file
		/// </summary>
		, eDetermineCheckSum = 0x0010
	}
}
