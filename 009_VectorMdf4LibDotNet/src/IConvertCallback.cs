namespace Vector.Mdf4LibDotNet
{
	using System;

	/// <summary>
	/// Interface for converter callback. In order to develop an MDF converter this interface should be implemented in a client project.
	/// </summary>
	public interface IConvertCallback : IDisposable
	{
		/// <summary>
		/// Will be called once the conversion to an MDF finished :-)
		/// </summary>
		/// <param name="dstFile">Filename of the resulting MDF file, converted from an ASC file</param>
		/// <param name="result"><see cref="ErrorCode.Err_NoError"/> if no error occurred. </param>
		/// <param name="msg">Error message or Information</param>
		void OnConversionFinished (string dstFile, ErrorCode result, string msg);

		/// <summary>
		/// The minimum level expected by this callback. Return <see cref="LogSinkLevel.None"/> to stop logging.
		/// </summary>
		/// <returns>Valid log level. Variable dstFile is still needed to stop logging for a certain dat file.</returns>
		LogSinkLevel GetMinimumLogLevel (string dstFile);

		/// <summary>
		/// Callback is called if a log message occurs within the converter
		/// </summary>
		/// <param name="dstFile">Filename of the resulting MDF file, converted from an ASC file</param>
		/// <param name="level">The log level rated for a single log message</param>
		/// <param name="msg">the corresponding log message text</param>
		void OnLogEntry (string dstFile, LogSinkLevel level, string msg);
	}
}
