namespace Vector.Mdf4LibDotNet
{

	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Interface for Conversions
	/// </summary>
	public interface IConversion : IDisposable, IBase
	{
		/// <summary>
		/// Returns the ConversionType of a conversion rule
		/// </summary>
		/// <returns>ConverstionType</returns>
		ConversionType GetType ();

		/// <summary>
		/// Returns the ConversionResultType of a conversion rule
		/// </summary>
		/// <returns>ConverstionType</returns>
		ConversionResultType GetResultType ();

		/// <summary>
		/// Returns TRUE if the Conversion has a Status String Table
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool HasStatusStringTable ();

		/// <summary>
		/// Returns the name of a conversion rule
		/// </summary>
		string GetName ();
		/// <summary>
		/// Overload that reports failure through errorCode instead of leaving the caller to guess
		/// from the returned name.
		/// </summary>
		string GetName (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the comment of the conversion rule
		/// </summary>
		IComment GetComment ();
		/// <summary>
		/// Overload that also reports through errorCode why no comment could be returned.
		/// </summary>
		IComment GetComment (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the inverse conversion of a conversion rule
		/// </summary>
		IConversion GetInverse ();
		/// <summary>
		/// Overload that also reports through errorCode why no inverse conversion could be
		/// returned.
		/// </summary>
		IConversion GetInverse (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the physical unit attached to the conversion rule
		/// </summary>
		IUnit GetUnit ();
		/// <summary>
		/// Overload that also reports through errorCode why no unit could be returned.
		/// </summary>
		IUnit GetUnit (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the number of places behind the decimal point when the phys value should be diplayed as string.
		/// Allowed value are 0 - 17
		/// 255 == Unknown
		/// </summary>
		byte GetPrecision ();
		/// <summary>
		/// Same result as the overload above, 0 to 17 or 255 for unknown, plus an error code.
		/// </summary>
		byte GetPrecision (ref ErrorCode errorCode);

		/// <summary>
		/// Read the minimum and maximum range of a conversion rule.
		/// </summary>
		ErrorCode ReadPhysRange (ref double minV, ref double maxV);

		/// <summary>
		/// Returns the physical value of a raw value with a given conversions
		/// rule.
		/// </summary>
		/// <param name="rawValue">Raw value</param>
		/// <param name="errorCode">Error code</param>
		double ConvertToValue (string rawValue, ref ErrorCode errorCode);
		/// <summary>
		/// A double raw value goes through the same rule, so a numeric key can be passed without
		/// formatting it as text first.
		/// </summary>
		double ConvertToValue (double rawValue, ref ErrorCode errorCode);
		/// <summary>
		/// A long raw value avoids the precision loss of a double above 2^53.
		/// </summary>
		double ConvertToValue (long rawValue, ref ErrorCode errorCode);

		/// <summary>
		/// Convert a raw value with this conversion.
		/// <para>
		/// <see cref="GetType"/> == ConversionType.TEXTTABLE:
		/// rawValue = a valid text key used within the conversion text table
		/// </para>
		/// <para>
		/// <see cref="GetType"/> == ConversionType.VALUE2TEXTTABLE:
		/// rawValue = a floating point number, which is part of the key range within the conversion table. 
		/// </para>
		/// </summary>
		/// <param name="rawValue">raw value</param>
		/// <param name="errorCode">error code</param>
		string ConvertToString (string rawValue, ref ErrorCode errorCode);
		/// <summary>
		/// For VALUE2TEXTTABLE the double must fall inside one of the table's key ranges.
		/// </summary>
		string ConvertToString (double rawValue, ref ErrorCode errorCode);
		/// <summary>
		/// A long raw value is matched against the table keys without a round trip through double.
		/// </summary>
		string ConvertToString (long rawValue, ref ErrorCode errorCode);

		/// <summary>
		/// Attaches a comment to a conversion rule
		/// </summary>
		ErrorCode SetComment (IComment comment);

		/// <summary>
		/// Set the number of place behind the decimal point, which should be used
		/// to convert the physical value to a string.
		/// Allowed range 0 - 17
		/// If isValid is TRUE parameter precision is used and GetPrecision will return precision afterward.
		/// If isValid is FALSE parameter precision will be ignored, the precision will be calculated internally and 
		/// GetPrecision will return 255 afterward.
		/// </summary>
		ErrorCode SetPrecision (byte precision, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Set the minimum and maximum range of a conversion rule. 
		/// </summary>
		ErrorCode SetPhysRange (double minV, double maxV, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Attaches a physical unit to a conversion rule.
		/// If error code != Err_NoError then attach failed.
		/// </summary>
		/// <param name="unit">Physical unit.</param>
		ErrorCode SetUnit (IUnit unit);

		/// <summary>
		/// Attach an inverse conversion. 
		/// 
		/// !!! WARNING!!! The direct and inverse conversions must be reciprocal to one another, e.g. 
		/// where used both must transform x to y and y to x in the same way. 
		/// </summary>
		/// <param name="conversion">conversion rule</param>
		ErrorCode SetInverse (IConversion conversion);


		/// <summary>
		/// Returns the file, where the conversion belongs to. If the conversion doesn't belong to a file an invalid handle is returned.
		/// </summary>
		/// <returns> See Also: GetCommonAxisConversion</returns>
		IFile GetFile ();
		/// <summary>
		/// Overload that also reports through errorCode when the conversion belongs to no file.
		/// </summary>
		IFile GetFile (ref ErrorCode errorCode);

		/// <summary>
		/// Returns TRUE if conversion is part of a CA transformation, otherwise FALSE
		/// </summary>
		/// <returns>See Also: GetCommonAxisConversion</returns>
		[return: MarshalAs (UnmanagedType.U1)]
		bool IsPartialConversion ();
		/// <summary>
		/// Overload that also reports through errorCode when the check itself failed, since false
		/// alone cannot show that.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool IsPartialConversion (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the type of the conversion rule which determines the status string for a conversion with scale object = bit
		/// </summary>
		/// <returns>ConverstionType</returns>
		ConversionType GetStatusStringTableType ();
		/// <summary>
		/// Overload that also reports through errorCode why the status string table type could not
		/// be read.
		/// </summary>
		ConversionType GetStatusStringTableType (ref ErrorCode errorCode);

		/// <summary>
		/// Return the amount of formula parameters in the conversion rule.
		/// GetFormulaParameterValue can be used to access the single values
		/// 
		/// Otherwise 0 is returned
		/// </summary>
		/// <returns>uint32_t</returns>
		uint GetParameterCount ();
		/// <summary>
		/// Overload that also reports through errorCode; 0 is still returned when the rule has no
		/// formula parameters.
		/// </summary>
		uint GetParameterCount (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the parameter value at the given position.
		/// If no parameter exists at the given position, 2^64 is returned.
		/// </summary>
		double GetParameterValue (uint index);
		/// <summary>
		/// 2^64 is the marker for a missing index, so check errorCode rather than comparing against
		/// a real value.
		/// </summary>
		double GetParameterValue (uint index, ref ErrorCode errorCode);

		/// <summary>
		/// Return the parameters of the conversion rule
		/// </summary>
		double [] GetParameterValues ();
		/// <summary>
		/// Returns all parameters at once; the array length matches GetParameterCount.
		/// </summary>
		double [] GetParameterValues (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the formula, which is part of the conversion rule. If the conversion type
		/// is not formula or rational then an empty string is returned.
		/// </summary>
		/// <param name="syntaxVersion">Use syntax version V3 or V4</param>
		string GetFormulaText (SyntaxVersion syntaxVersion);
		/// <summary>
		/// Same formula text as the overload above, plus an error code; it is empty for types other
		/// than formula or rational.
		/// </summary>
		string GetFormulaText (SyntaxVersion syntaxVersion, ref ErrorCode errorCode);

		/// <summary>
		/// Returns the amount of entries, which are part of the conversion text table. Depending
		/// on the conversion rule type the amount of value pairs or triplets is returned.
		/// Note: this does not include status string table entries
		/// </summary>
		/// <returns>uint32_t</returns>
		uint GetTableEntryCount ();
		uint GetTableEntryCount (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the amount of entries which are part of the conversion status string table.
		/// A status string table only exists for conversions with conversion type scale object = bit and status string type value2text or valuerange2text
		/// Otherwise 0 is returned
		/// </summary>
		/// <returns>uint32_t</returns>
		uint GetStatusStringTableEntryCount ();
		uint GetStatusStringTableEntryCount (ref ErrorCode errorCode);

		/// <summary>
		/// Returns up to arrayElements value pairs. Only meaningful when the table type matches
		/// Value2Value; size the request with GetTableEntryCount.
		/// </summary>
		Value2Value [] GetTableEntriesValue2Value (uint arrayElements);
		/// <summary>
		/// Fills a caller-provided array, which must hold at least arrayElements entries.
		/// </summary>
		ErrorCode GetTableEntriesValue2Value (ref Value2Value [] value2ValueArray, uint arrayElements);
		/// <summary>
		/// startElement lets a large table be read in chunks, e.g. entries 100..199 with
		/// startElement 100 and arrayElements 100.
		/// </summary>
		ErrorCode GetTableEntriesValue2Value (ref Value2Value [] value2ValueArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Each range maps a min to max interval onto a value, so these are the triplets counted by
		/// GetTableEntryCount.
		/// </summary>
		ValueRange2Value [] GetTableEntriesValueRange2Value (uint arrayElements);
		ErrorCode GetTableEntriesValueRange2Value (ref ValueRange2Value [] valueRange2ValueArray, uint arrayElements);
		ErrorCode GetTableEntriesValueRange2Value (ref ValueRange2Value [] valueRange2ValueArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Text keys mapped to values; the default value is read separately through
		/// GetTableDefaultValueDouble.
		/// </summary>
		Text2Value [] GetTableEntriesText2Value (uint arrayElements);
		ErrorCode GetTableEntriesText2Value (ref Text2Value [] text2ValueArray, uint arrayElements);
		ErrorCode GetTableEntriesText2Value (ref Text2Value [] text2ValueArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Text keys mapped to text; the default value is read separately.
		/// </summary>
		Text2Text [] GetTableEntriesText2Text (uint arrayElements);
		ErrorCode GetTableEntriesText2Text (ref Text2Text [] text2TextArray, uint arrayElements);
		ErrorCode GetTableEntriesText2Text (ref Text2Text [] text2TextArray, uint arrayElements, uint startElement);

		/// <summary>
		/// The double key is compared against the raw value.
		/// </summary>
		Value2Text [] GetTableEntriesValue2Text (uint arrayElements);
		ErrorCode GetTableEntriesValue2Text (ref Value2Text [] value2TextArray, uint arrayElements);
		ErrorCode GetTableEntriesValue2Text (ref Value2Text [] value2TextArray, uint arrayElements, uint startElement);

		/// <summary>
		/// A raw value matches an entry when it lies within that entry's range.
		/// </summary>
		ValueRange2Text [] GetTableEntriesValueRange2Text (uint arrayElements);
		ErrorCode GetTableEntriesValueRange2Text (ref ValueRange2Text [] valueRange2TextArray, uint arrayElements);
		ErrorCode GetTableEntriesValueRange2Text (ref ValueRange2Text [] valueRange2TextArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Each entry yields either a text or a nested conversion, held in TextOrConversion.
		/// </summary>
		Value2TextOrConversion [] GetTableEntriesValue2TextOrConversion (uint arrayElements);
		ErrorCode GetTableEntriesValue2TextOrConversion (ref Value2TextOrConversion [] value2TextOrConversionArray, uint arrayElements);
		ErrorCode GetTableEntriesValue2TextOrConversion (ref Value2TextOrConversion [] value2TextOrConversionArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Ranged variant of the entries above; each entry's result is also either text or a nested
		/// conversion.
		/// </summary>
		ValueRange2TextOrConversion [] GetTableEntriesValueRange2TextOrConversion (uint arrayElements);
		ErrorCode GetTableEntriesValueRange2TextOrConversion (ref ValueRange2TextOrConversion [] valueRange2TextOrConversionArray, uint arrayElements);
		ErrorCode GetTableEntriesValueRange2TextOrConversion (ref ValueRange2TextOrConversion [] valueRange2TextOrConversionArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Reads the status string table, not the main table; size the request with
		/// GetStatusStringTableEntryCount, not GetTableEntryCount.
		/// </summary>
		Value2Text [] GetStatusStringTableEntriesValue2Text (uint arrayElements);
		ErrorCode GetStatusStringTableEntriesValue2Text (ref Value2Text [] value2TextArray, uint arrayElements);
		ErrorCode GetStatusStringTableEntriesValue2Text (ref Value2Text [] value2TextArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Ranged status string entries, only present when GetStatusStringTableType reports
		/// valuerange2text.
		/// </summary>
		ValueRange2Text [] GetStatusStringTableEntriesValueRange2Text (uint arrayElements);
		ErrorCode GetStatusStringTableEntriesValueRange2Text (ref ValueRange2Text [] valueRange2TextArray, uint arrayElements);
		ErrorCode GetStatusStringTableEntriesValueRange2Text (ref ValueRange2Text [] valueRange2TextArray, uint arrayElements, uint startElement);

		/// <summary>
		/// Returns the default value, which is part of the conversion text table. The default value is only defined
		/// if the conversion text table type is text2value or text2textOrConversion.
		/// 
		/// If no default value was defined a default value with the value of 2^64 is returned. 
		/// </summary>
		/// <returns>double</returns>
		double GetTableDefaultValueDouble ();
		/// <summary>
		/// The ErrorCode form distinguishes a failed read from the 2^64 marker for "no default".
		/// </summary>
		ErrorCode GetTableDefaultValueDouble (ref double result);

		/// <summary>
		/// Returns the default value, which is part of the conversion text table. The default value is only defined
		/// if the conversion text table type is text2value or text2textOrConversion.
		/// 
		/// If no default value was defined a default empty value is returned. 
		/// </summary>
		/// <returns>TextOrConversion</returns>
		TextOrConversion GetTableDefaultValueTextOrConversion ();
		/// <summary>
		/// The result stays empty when no default is defined; the error code distinguishes that
		/// case from a failure.
		/// </summary>
		ErrorCode GetTableDefaultValueTextOrConversion (ref TextOrConversion result);

		/// <summary>
		/// Returns the pairs of the tabsintXX conversion. The table structur is a special table.
		/// It consists of an integer value for bitmask and a reference to a conversion.
		/// A typical source for such a table is a CAN database file where an integer value
		/// is interpreted as Bitfield for example.
		///
		/// Otherwise a nullptr is returned.
		///
		/// And with an error code.
		/// </summary>
		Bitmask2TextConversion [] GetTableEntriesOfBitfieldTextTable (uint arrayElements);
		/// <summary>
		/// Fills a caller-provided array with bitmask and conversion pairs.
		/// </summary>
		ErrorCode GetTableEntriesOfBitfieldTextTable (ref Bitmask2TextConversion [] bitmaskAndConversionArray, uint arrayElements);
		/// <summary>
		/// startElement allows the bitfield table to be read in chunks.
		/// </summary>
		ErrorCode GetTableEntriesOfBitfieldTextTable (ref Bitmask2TextConversion [] bitmaskAndConversionArray, uint arrayElements, uint startElement);
	}

} // namespace Vector.Mdf4LibDotNet
