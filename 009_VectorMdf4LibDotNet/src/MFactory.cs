/*
 * Wraps a native factory interface and exposes many short overloads for creating comments, units,
 * source infos and the various conversion kinds. Each short form builds a local error code and
 * fills in defaults for omitted arguments, commonly null for unit, name and comment and false for
 * isXml. It then forwards to the full overload that takes a ref ErrorCode. That error code is
 * dropped afterwards, so only the returned object tells the caller whether creation worked.
 * Dispose and the finalizer release the native interface.
 */
using System;
using System.Numerics;

namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MFactory : MBase, Vector.Mdf4LibDotNet.IFactory
	{
		/// <summary>
		/// Native factory pointer; GetPtr exposes it as an IntPtr, which is IntPtr.Zero when the
		/// pointer is null.
		/// </summary>
		private unsafe MDF4Lib.IFactory* m_pInterface;

		public sealed override unsafe IntPtr GetPtr()
		{
			IntPtr ptr = new IntPtr((void*)m_pInterface);
			return ptr;
		}

		public IComment CreateComment(String text)
		{
			ErrorCode lec = ErrorCode.eOK;
			// The text is treated as non-XML because isXml defaults to false.
			return this.CreateComment(text, false, ref lec);
		}

		public IComment CreateComment(String text, bool isXml)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateComment(text, isXml, ref lec);
		}

		public IComment CreateComment(String text, bool isXml, CommentParentType parentType, FieldProperties[] commentFields, String plainText, CommentMergeFlags options)
		{
			ErrorCode lec = ErrorCode.eOK;
			// The full form takes errorCode in third position, ahead of the parent type, field
			// list, plain text and merge options, so its argument order differs from the other
			// creators.
			return this.CreateComment(text, isXml, ref lec, parentType, commentFields, plainText, options);
		}

		public IUnit CreateUnit(String text)
		{
			ErrorCode lec = ErrorCode.eOK;
			// As with comments, the text is read as non-XML unless the two-argument overload is
			// used.
			return this.CreateUnit(text, false, ref lec);
		}

		public IUnit CreateUnit(String text, bool isXml)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateUnit(text, isXml, ref lec);
		}

		public ISourceInfo CreateSourceInfo(String name, String path, SourceType type, SourceBusType busType, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			// Every argument is forwarded unchanged; only the error code is local and discarded.
			return this.CreateSourceInfo(name, path, type, busType, comment, ref lec);
		}

		public IConversion CreateIdentityConversion()
		{
			ErrorCode lec = ErrorCode.eOK;
			// No unit, name or comment is attached; all three are passed as null.
			return this.CreateIdentityConversion(null, null, null, ref lec);
		}

		public IConversion CreateIdentityConversion(IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateIdentityConversion(unit, name, comment, ref lec);
		}

		public IConversion CreateLinearConversion(Double factor, Double offset, IUnit unit)
		{
			ErrorCode lec = ErrorCode.eOK;
			// factor and offset go through unchanged; name and comment are null, so only the unit
			// is attached.
			return this.CreateLinearConversion(factor, offset, unit, null, null, ref lec);
		}

		public IConversion CreateLinearConversion(Double factor, Double offset, IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateLinearConversion(factor, offset, unit, name, comment, ref lec);
		}

		public IConversion CreateRationalConversion(Double[] parameterArray, ConversionType type, IUnit unit)
		{
			ErrorCode lec = ErrorCode.eOK;
			// parameterArray and type are forwarded together and unchanged, with name and comment
			// left null.
			return this.CreateRationalConversion(parameterArray, type, unit, null, null, ref lec);
		}

		public IConversion CreateRationalConversion(Double[] parameterArray, ConversionType type, IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateRationalConversion(parameterArray, type, unit, name, comment, ref lec);
		}

		public IConversion CreateAlgebraicConversion(String formulaText, SyntaxVersion syntaxVersion, IUnit unit)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateAlgebraicConversion(formulaText, syntaxVersion, unit, null, null, ref lec);
		}

		public IConversion CreateAlgebraicConversion(String formulaText, SyntaxVersion syntaxVersion, IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateAlgebraicConversion(formulaText, syntaxVersion, unit, name, comment, ref lec);
		}

		public IConversion CreateAlgebraicConversion(String formulaText, IUnit unit)
		{
			ErrorCode lec = ErrorCode.eOK;
			// Calls the overload without a syntax version, which in turn supplies
			// eSyntaxVersionUnspec, so two hops lead to the version-taking form.
			return this.CreateAlgebraicConversion(formulaText, unit, null, null, ref lec);
		}

		public IConversion CreateAlgebraicConversion(String formulaText, IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateAlgebraicConversion(formulaText, unit, name, comment, ref lec);
		}

		public IConversion CreateAlgebraicConversion(String formulaText, IUnit unit, String name, IComment comment, ref ErrorCode errorCode)
		{
			// Omitting the syntax version means eSyntaxVersionUnspec is passed on.
			return this.CreateAlgebraicConversion(formulaText, SyntaxVersion.eSyntaxVersionUnspec, unit, name, comment, ref errorCode);
		}

		public IConversion CreateValue2ValueConversion(Value2Value[] value2ValueArray, bool interpolate, IUnit unit)
		{
			ErrorCode lec = ErrorCode.eOK;
			// interpolate is forwarded unchanged; name and comment are null.
			return this.CreateValue2ValueConversion(value2ValueArray, interpolate, unit, null, null, ref lec);
		}

		public IConversion CreateValue2ValueConversion(Value2Value[] value2ValueArray, bool interpolate, IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateValue2ValueConversion(value2ValueArray, interpolate, unit, name, comment, ref lec);
		}

		public IConversion CreateValue2TextConversion(Value2Text[] value2TextArray, String defaultValue)
		{
			ErrorCode lec = ErrorCode.eOK;
			// The text-producing conversions take no IUnit, only the table, a String default, and
			// optional name and comment.
			return this.CreateValue2TextConversion(value2TextArray, defaultValue, null, null, ref lec);
		}

		public IConversion CreateValue2TextConversion(Value2Text[] value2TextArray, String defaultValue, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateValue2TextConversion(value2TextArray, defaultValue, name, comment, ref lec);
		}

		public IConversion CreateText2ValueConversion(Text2Value[] text2ValueArray, Double defaultValue, IUnit unit)
		{
			ErrorCode lec = ErrorCode.eOK;
			// The default here is a Double, unlike the String default of the text-producing
			// tables, and a unit can be attached.
			return this.CreateText2ValueConversion(text2ValueArray, defaultValue, unit, null, null, ref lec);
		}

		public IConversion CreateText2ValueConversion(Text2Value[] text2ValueArray, Double defaultValue, IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateText2ValueConversion(text2ValueArray, defaultValue, unit, name, comment, ref lec);
		}

		public IConversion CreateText2TextConversion(Text2Text[] text2TextArray, String defaultValue)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateText2TextConversion(text2TextArray, defaultValue, null, null, ref lec);
		}

		public IConversion CreateText2TextConversion(Text2Text[] text2TextArray, String defaultValue, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateText2TextConversion(text2TextArray, defaultValue, name, comment, ref lec);
		}

		public IConversion CreateValueRange2ValueConversion(ValueRange2Value[] valueRange2ValueArray, Double defaultValue, IUnit unit)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateValueRange2ValueConversion(valueRange2ValueArray, defaultValue, unit, null, null, ref lec);
		}

		public IConversion CreateValueRange2ValueConversion(ValueRange2Value[] valueRange2ValueArray, Double defaultValue, IUnit unit, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateValueRange2ValueConversion(valueRange2ValueArray, defaultValue, unit, name, comment, ref lec);
		}

		public IConversion CreateValueRange2TextConversion(ValueRange2Text[] valueRange2TextArray, String defaultValue)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateValueRange2TextConversion(valueRange2TextArray, defaultValue, null, null, ref lec);
		}

		public IConversion CreateValueRange2TextConversion(ValueRange2Text[] valueRange2TextArray, String defaultValue, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateValueRange2TextConversion(valueRange2TextArray, defaultValue, name, comment, ref lec);
		}

		public IConversion CreateStatusStringTableConversion(ValueRange2Text[] valueRange2TextArray, IConversion mainConversion)
		{
			ErrorCode lec = ErrorCode.eOK;
			// There are two families of status-string overloads, one taking value-range entries
			// and one taking single-value entries. Both forward the main conversion alongside the
			// table.
			return this.CreateStatusStringTableConversion(valueRange2TextArray, mainConversion, null, null, ref lec);
		}

		public IConversion CreateStatusStringTableConversion(ValueRange2Text[] valueRange2TextArray, IConversion mainConversion, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateStatusStringTableConversion(valueRange2TextArray, mainConversion, name, comment, ref lec);
		}

		public IConversion CreateStatusStringTableConversion(Value2Text[] value2TextArray, IConversion mainConversion)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateStatusStringTableConversion(value2TextArray, mainConversion, null, null, ref lec);
		}

		public IConversion CreateStatusStringTableConversion(Value2Text[] value2TextArray, IConversion mainConversion, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateStatusStringTableConversion(value2TextArray, mainConversion, name, comment, ref lec);
		}

		public IConversion CreatePartialConversion(ValueRange2TextOrConversion[] valueRange2TextOrConversionArray, ValueType defaultValue)
		{
			ErrorCode lec = ErrorCode.eOK;
			// defaultValue is typed ValueType, so any boxed struct can be passed; it is forwarded
			// without inspection.
			return this.CreatePartialConversion(valueRange2TextOrConversionArray, defaultValue, null, null, ref lec);
		}

		public IConversion CreatePartialConversion(ValueRange2TextOrConversion[] valueRange2TextOrConversionArray, ValueType defaultValue, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreatePartialConversion(valueRange2TextOrConversionArray, defaultValue, name, comment, ref lec);
		}

		public IConversion CreatePartialConversion(Value2TextOrConversion[] value2TextOrConversionArray, ValueType defaultValue)
		{
			ErrorCode lec = ErrorCode.eOK;
			// Same as the range-based form, but with single-value entries.
			return this.CreatePartialConversion(value2TextOrConversionArray, defaultValue, null, null, ref lec);
		}

		public IConversion CreatePartialConversion(Value2TextOrConversion[] value2TextOrConversionArray, ValueType defaultValue, String name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreatePartialConversion(value2TextOrConversionArray, defaultValue, name, comment, ref lec);
		}

		public ISourceInfo CreateBusSourceInfoMdf3(UInt32 busChannelNumber, String messageName, UInt32 messageID, String description)
		{
			ErrorCode lec = ErrorCode.eOK;
			// The MDF3 source-info creators take their own fields instead of SourceType and
			// SourceBusType, and forward them unchanged.
			return this.CreateBusSourceInfoMdf3(busChannelNumber, messageName, messageID, description, ref lec);
		}

		public ISourceInfo CreateEcuSourceInfoMdf3(String deviceName, String description, UInt16 moduleNumber, UInt32 address)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateEcuSourceInfoMdf3(deviceName, description, moduleNumber, address, ref lec);
		}

		public IUnit GetOrCreateUnit(String text)
		{
			ErrorCode ic = ErrorCode.eOK;
			// Goes through GetOrCreateUnit rather than CreateUnit; the text is read as non-XML.
			return this.GetOrCreateUnit(text, false, ref ic);
		}

		public IUnit GetOrCreateUnit(String text, bool isXml)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetOrCreateUnit(text, isXml, ref ic);
		}

		public IConversion CreateBitfieldTextTableConversion(Bitmask2TextConversion[] value2TextConversionArray)
		{
			ErrorCode lec = ErrorCode.eOK;
			// The Bitmask2TextConversion entries are forwarded unchanged; name and comment default
			// to null.
			return this.CreateBitfieldTextTableConversion(value2TextConversionArray, null, null, ref lec);
		}

		public IConversion CreateBitfieldTextTableConversion(Bitmask2TextConversion[] value2TextConversionArray, string name, IComment comment)
		{
			ErrorCode lec = ErrorCode.eOK;
			return this.CreateBitfieldTextTableConversion(value2TextConversionArray, name, comment, ref lec);
		}

		~MFactory()
		{
			Dispose(false);
		}

		protected void Dispose(bool disposing)
		{
			ReleaseInterface();
		}

		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization after an explicit Dispose keeps ReleaseInterface from being
			// called again by the finalizer.
			GC.SuppressFinalize(this);
		}
	}
}
