namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Types of conversion result of IConversion::GetSignal and IConversion::GetRawSignal
	/// </summary>
	public enum ConversionResultType
	{
		/// <summary>
		/// invalid conversion result type
		/// </summary>
		eConversionResultTypeUnspec = -1

		/// <summary>
		/// value int64_t, uint64_t or double from double member of DataSignal
		/// </summary>
		, eConversionResultReal

		/// <summary>
		/// value char* or wchar_t* from auxStr member of SignalValue.
		/// </summary>
		, eConversionResultText

		/// <summary>
		/// Both values char* or wchar_t* and double in separate storage
		/// </summary>
		, eConversionResultMixed

		/// <summary>
		/// The conversion result is invalid because an error occurred during the evaluation. The source of the error is in the library and documented.
		/// </summary>
		, eConversionResultError

		/// <summary>
		/// The conversion result is 0.
		/// </summary>
		, eConversionResultZero

		/// <summary>
		/// A division by zero occurred and was reported by the conversion task as an error. The conversion result is invalid.
		/// </summary>
		, eConversionResultDivByZero

		/// <summary>
		/// The logarithm is capable of handling not only invalid input, but also by definition eInvalidBuffer, and of producing an error that corresponds
		/// to a logarithm of zero. It is not internally evaluated as an invalid conversion result. A log(0) can produce as conversion result either:
		/// 
		/// There is no exception set
		/// 
		/// There is a division by zero exception and the conversion result type eConversionResultDivByZero is returned
		/// 
		/// Depending on the library setting, either of both cases can occur. In case of this library, the subscribed behaviour is at the moment the conversion result type eConversionResultDivByZero is returned.
		/// 
		/// The conversion has to be able to deal with any of the two cases. If needed, an additional conversion result might have to be evaluated to return a proper log error type.
		/// </summary>
		, eConversionResultLogZero
	}
}
