namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Defines the interpretation of data. (see also: AsamMdf3xTo4xMapping)
	/// </summary>
	public enum ChannelDataType
	{
		/// <summary>
		/// Data type is unspecified.
		/// </summary>
		eChannelDataTypeUnspec = -1

		/// <summary>
		/// Unsigned integer number in "Intel" format (least significant byte (LSB) first).
		/// 
		/// GetSignal()/GetRawSignal() will return 8-bit unsigned (uint8_t).
		/// </summary>
		, eInteger_Unsigned_LE = 0

		/// <summary>
		/// Unsigned integer number in "Motorola" format (most significant byte (MSB) first).
		/// 
		/// GetSignal()/GetRawSignal() will return 8-bit unsigned (uint8_t).
		/// </summary>
		, eInteger_Unsigned_BE

		/// <summary>
		/// Signed integer number in "Intel" format (least significant byte (LSB) first and "Two's complement").
		/// 
		/// GetSignal()/GetRawSignal() will return 8-bit signed (int8_t).
		/// </summary>
		, eInteger_Signed_LE

		/// <summary>
		/// Signed integer number in "Motorola" format (most significant byte (MSB) first and "Two's complement").
		/// 
		/// GetSignal()/GetRawSignal() will return 8-bit signed (int8_t).
		/// </summary>
		, eInteger_Signed_BE

		/// <summary>
		/// Real number in "Intel" floating point format (what type is the number is decided by the number of bits it has: 32 bit = binary32 or 64 bit = binary64 as defined by IEE 754).
		/// 
		/// GetSignal()/GetRawSignal() will return floating point numbers (float or double).
		/// </summary>
		, eReal_LE

		/// <summary>
		/// Real number in "Motorola" floating point format (what type is the number is decided by the number of bits it has: 32 bit = binary32 or 64 bit = binary64 as defined by IEE 754).
		/// 
		/// GetSignal()/GetRawSignal() will return floating point numbers (float or double).
		/// </summary>
		, eReal_BE

		/// <summary>
		/// String encoded with Single-Byte character set (only one code page is allowed per measurement file).
		/// 
		/// GetSignal()/GetRawSignal() will return an (char*) pointer as data.
		/// </summary>
		, eString_SBC

		/// <summary>
		/// String encoded in UTF-8.
		/// 
		/// GetSignal()/GetRawSignal() will return an (char*) pointer as data.
		/// </summary>
		, eString_UTF8

		/// <summary>
		/// String encoded in UTF-16 "Intel" format.
		/// 
		/// GetSignal()/GetRawSignal() will return an (wchar_t*) pointer as data.
		/// </summary>
		, eString_UTF16_LE

		/// <summary>
		/// String encoded in UTF-16 "Motorola" format.
		/// 
		/// GetSignal()/GetRawSignal() will return an (wchar_t*) pointer as data.
		/// </summary>
		, eString_UTF16_BE

		/// <summary>
		/// Array of bytes (byte stream).
		/// 
		/// GetSignal()/GetRawSignal() will return an (uint8_t*) pointer as data.
		/// </summary>
		, eByteArray

		/// <summary>
		/// MIME type as string (sample data records).
		/// </summary>
		, eMimeSample

		/// <summary>
		/// MIME type as string (stream data records).
		/// </summary>
		, eMimeStream

		/// <summary>
		/// Date in CANopen date format (7 byte).
		/// 
		/// GetSignal()/GetRawSignal() will return uint16 (uint16_t) (.first), uint8 (.second) as data.
		/// </summary>
		, eCANOpenDate

		/// <summary>
		/// Time in CANopen time format (6 byte).
		/// 
		/// GetSignal()/GetRawSignal() will return uint32 (uint32_t) (.first), uint16 (.second) as data.
		/// </summary>
		, eCANOpenTime

		/// <summary>
		/// Complex real number in "Intel" floating point format (two real numbers defining the real and imaginary part of a complex number: 2 * 32 bit = binary32 or 2 * 64 bit = binary64 as defined by IEE 754).
		/// 
		/// GetSignal()/GetRawSignal() will return floating point numbers in pairs (float or double).
		/// </summary>
		, eComplexReal_LE

		/// <summary>
		/// Complex real number in "Motorola" floating point format (two real numbers defining the real and imaginary part of a complex number: 2 * 32 bit = binary32 or 2 * 64 bit = binary64 as defined by IEE 754).
		/// 
		/// GetSignal()/GetRawSignal() will return floating point numbers in pairs (float or double).
		/// </summary>
		, eComplexReal_BE
	}
}
