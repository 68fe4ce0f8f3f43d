namespace Vector.Mdf4LibDotNet
{
	using System;

	/// <summary>
	/// Callback for assert exception handling
	/// </summary>
	public interface IAssertCallback
		: IDisposable
	{
		/// <summary>
		/// General assert call back. Shall be called in case of an internal error in the library.
		/// </summary>
		/// <param name="exp">expression string</param>
		/// <param name="file">file name where assert occurred</param>
		/// <param name="line">line number</param>
		void Assert
		(
			string exp
			, string file
			, UInt32 line
		);
	}
}
