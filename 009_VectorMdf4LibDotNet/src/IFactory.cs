/*
 * Declares the factory that builds the objects a file is described with: comments, units, source
 * information and many kinds of value conversion, returned as IComment, IUnit, ISourceInfo and
 * IConversion. Objects from one factory are passed back into later calls, so a comment or unit
 * must be created before the conversion or source info that takes it. A conversion made here can
 * also serve as the mainConversion of a status-string-table conversion. Most members come as a
 * family of overloads: a short form, a form adding name and comment, and a form adding a trailing
 * ref ErrorCode. GetFile links back to an IFile, and as an IDisposable the factory can be released
 * with using or Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Vector.Mdf4LibDotNet
{
    /// <summary>
    /// Inherits both IDisposable and IBase, so a factory reference can be used wherever IBase is
    /// expected.
    /// </summary>
    public interface IFactory : IDisposable, IBase
    {
        #region GetFile
        /// <summary>
        /// Pairs with IFile.GetFactory: each interface hands out the other, so holding either
        /// reference is enough to reach both.
        /// </summary>
        IFile GetFile();
        #endregion

        #region CreateComment
        /// <summary>
        /// This is the fullest comment overload that has no error code. isXml is marked
        /// MarshalAs(UnmanagedType.U1), so interop passes it as a single byte rather than a
        /// four-byte BOOL. The other arguments are typed parts passed alongside the text:
        /// parentType, commentFields, plainText, and options, which is a CommentMergeFlags value.
        /// </summary>
        IComment CreateComment(string text, [MarshalAs(UnmanagedType.U1)] bool isXml, CommentParentType parentType, FieldProperties[] commentFields, string plainText, CommentMergeFlags options);
        #endregion

        #region CreateComment
        /// <summary>
        /// Takes the same parameters as the overload above, but the ref ErrorCode sits third,
        /// before parentType, instead of last as in most members here. Because it is a C# ref, the
        /// caller must pass an already assigned variable.
        /// </summary>
        IComment CreateComment(string text, [MarshalAs(UnmanagedType.U1)] bool isXml, ref ErrorCode errorCode, CommentParentType parentType, FieldProperties[] commentFields, string plainText, CommentMergeFlags options);
        #endregion

        #region CreateComment
        /// <summary>
        /// The shortest form passes only text, so whether it is XML, its fields and its merge
        /// options are left to the implementation.
        /// </summary>
        IComment CreateComment(string text);
        #endregion

        #region CreateComment
        IComment CreateComment(string text, [MarshalAs(UnmanagedType.U1)] bool isXml);
        #endregion

        #region CreateComment
        /// <summary>
        /// Only the isXml form gets a ref ErrorCode overload; the field and merge parameters are
        /// available only in the two longer overloads above.
        /// </summary>
        IComment CreateComment(string text, [MarshalAs(UnmanagedType.U1)] bool isXml, ref ErrorCode errorCode);
        #endregion

        #region CreateUnit
        /// <summary>
        /// A unit is built from text with the same isXml switch as a comment. The IUnit it returns
        /// is the unit argument that the value-producing conversion overloads take.
        /// </summary>
        IUnit CreateUnit(string text);
        #endregion

        #region CreateUnit
        IUnit CreateUnit(string text, [MarshalAs(UnmanagedType.U1)] bool isXml);
        #endregion

        #region CreateUnit
        /// <summary>
        /// The ref ErrorCode overload returns a status alongside the unit, which the plain forms
        /// have no parameter for.
        /// </summary>
        IUnit CreateUnit(string text, [MarshalAs(UnmanagedType.U1)] bool isXml, ref ErrorCode errorCode);
        #endregion

        #region CreateSourceInfo
        /// <summary>
        /// Takes an IComment, so any comment for the source must first come from CreateComment.
        /// SourceType and SourceBusType are passed as separate enum arguments.
        /// </summary>
        ISourceInfo CreateSourceInfo(string name, string path, SourceType type, SourceBusType busType, IComment comment);
        #endregion

        #region CreateSourceInfo
        ISourceInfo CreateSourceInfo(string name, string path, SourceType type, SourceBusType busType, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateIdentityConversion
        /// <summary>
        /// The identity conversion takes no coefficients, so its overloads only ever add unit, name
        /// and comment.
        /// </summary>
        IConversion CreateIdentityConversion();
        #endregion

        #region CreateIdentityConversion
        IConversion CreateIdentityConversion(IUnit unit, string name, IComment comment);
        #endregion

        #region CreateIdentityConversion
        IConversion CreateIdentityConversion(IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateLinearConversion
        /// <summary>
        /// Unlike the identity form, even the shortest overload requires the unit, alongside the
        /// two double coefficients factor and offset. name and comment appear only in the longer
        /// overloads.
        /// </summary>
        IConversion CreateLinearConversion(double factor, double offset, IUnit unit);
        #endregion

        #region CreateLinearConversion
        IConversion CreateLinearConversion(double factor, double offset, IUnit unit, string name, IComment comment);
        #endregion

        #region CreateLinearConversion
        IConversion CreateLinearConversion(double factor, double offset, IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateRationalConversion
        /// <summary>
        /// The signature does not fix how many elements parameterArray must hold, so a wrong count
        /// cannot be caught at compile time. type is a ConversionType passed alongside the array.
        /// </summary>
        IConversion CreateRationalConversion(double[] parameterArray, ConversionType type, IUnit unit);
        #endregion

        #region CreateRationalConversion
        IConversion CreateRationalConversion(double[] parameterArray, ConversionType type, IUnit unit, string name, IComment comment);
        #endregion

        #region CreateRationalConversion
        IConversion CreateRationalConversion(double[] parameterArray, ConversionType type, IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateAlgebraicConversion
        /// <summary>
        /// The formula arrives as text together with an explicit SyntaxVersion.
        /// </summary>
        IConversion CreateAlgebraicConversion(string formulaText, SyntaxVersion syntaxVersion, IUnit unit);
        #endregion

        #region CreateAlgebraicConversion
        IConversion CreateAlgebraicConversion(string formulaText, SyntaxVersion syntaxVersion, IUnit unit, string name, IComment comment);
        #endregion

        #region CreateAlgebraicConversion
        IConversion CreateAlgebraicConversion(string formulaText, SyntaxVersion syntaxVersion, IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateAlgebraicConversion
        /// <summary>
        /// Takes the same arguments as the overloads above but without syntaxVersion, so the
        /// implementation must choose that value itself.
        /// </summary>
        IConversion CreateAlgebraicConversion(string formulaText, IUnit unit);
        #endregion

        #region CreateAlgebraicConversion
        IConversion CreateAlgebraicConversion(string formulaText, IUnit unit, string name, IComment comment);
        #endregion

        #region CreateAlgebraicConversion
        IConversion CreateAlgebraicConversion(string formulaText, IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateValue2ValueConversion
        /// <summary>
        /// A table of Value2Value pairs. interpolate is another bool marshalled as one byte.
        /// </summary>
        IConversion CreateValue2ValueConversion(Value2Value[] value2ValueArray, [MarshalAs(UnmanagedType.U1)] bool interpolate, IUnit unit);
        #endregion

        #region CreateValue2ValueConversion
        IConversion CreateValue2ValueConversion(Value2Value[] value2ValueArray, [MarshalAs(UnmanagedType.U1)] bool interpolate, IUnit unit, string name, IComment comment);
        #endregion

        #region CreateValue2ValueConversion
        IConversion CreateValue2ValueConversion(Value2Value[] value2ValueArray, [MarshalAs(UnmanagedType.U1)] bool interpolate, IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateValue2TextConversion
        /// <summary>
        /// Value-to-text and text-to-text conversions take no IUnit in any overload, and their
        /// defaultValue is a string rather than the double used by the value-producing tables.
        /// </summary>
        IConversion CreateValue2TextConversion(Value2Text[] value2TextArray, string defaultValue);
        #endregion

        #region CreateValue2TextConversion
        IConversion CreateValue2TextConversion(Value2Text[] value2TextArray, string defaultValue, string name, IComment comment);
        #endregion

        #region CreateValue2TextConversion
        IConversion CreateValue2TextConversion(Value2Text[] value2TextArray, string defaultValue, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateText2ValueConversion
        /// <summary>
        /// Text-to-value uses a double defaultValue and an IUnit, matching the other conversions
        /// whose result is a number.
        /// </summary>
        IConversion CreateText2ValueConversion(Text2Value[] text2ValueArray, double defaultValue, IUnit unit);
        #endregion

        #region CreateText2ValueConversion
        IConversion CreateText2ValueConversion(Text2Value[] text2ValueArray, double defaultValue, IUnit unit, string name, IComment comment);
        #endregion

        #region CreateText2ValueConversion
        IConversion CreateText2ValueConversion(Text2Value[] text2ValueArray, double defaultValue, IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateText2TextConversion
        IConversion CreateText2TextConversion(Text2Text[] text2TextArray, string defaultValue);
        #endregion

        #region CreateText2TextConversion
        IConversion CreateText2TextConversion(Text2Text[] text2TextArray, string defaultValue, string name, IComment comment);
        #endregion

        #region CreateText2TextConversion
        IConversion CreateText2TextConversion(Text2Text[] text2TextArray, string defaultValue, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateValueRange2ValueConversion
        /// <summary>
        /// Keyed by ValueRange2Value entries, with the same double default and unit as the
        /// text-to-value form.
        /// </summary>
        IConversion CreateValueRange2ValueConversion(ValueRange2Value[] valueRange2ValueArray, double defaultValue, IUnit unit);
        #endregion

        #region CreateValueRange2ValueConversion
        IConversion CreateValueRange2ValueConversion(ValueRange2Value[] valueRange2ValueArray, double defaultValue, IUnit unit, string name, IComment comment);
        #endregion

        #region CreateValueRange2ValueConversion
        IConversion CreateValueRange2ValueConversion(ValueRange2Value[] valueRange2ValueArray, double defaultValue, IUnit unit, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateValueRange2TextConversion
        /// <summary>
        /// Range-to-text follows the text-result shape: a string default and no unit.
        /// </summary>
        IConversion CreateValueRange2TextConversion(ValueRange2Text[] valueRange2TextArray, string defaultValue);
        #endregion

        #region CreateValueRange2TextConversion
        IConversion CreateValueRange2TextConversion(ValueRange2Text[] valueRange2TextArray, string defaultValue, string name, IComment comment);
        #endregion

        #region CreateValueRange2TextConversion
        IConversion CreateValueRange2TextConversion(ValueRange2Text[] valueRange2TextArray, string defaultValue, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateStatusStringTableConversion
        /// <summary>
        /// Wraps an existing conversion: mainConversion is an IConversion from one of the other
        /// Create members, so it must be built first. This family comes in two shapes, keyed by
        /// ValueRange2Text entries here and by Value2Text entries below.
        /// </summary>
        IConversion CreateStatusStringTableConversion(ValueRange2Text[] valueRange2TextArray, IConversion mainConversion);
        #endregion

        #region CreateStatusStringTableConversion
        IConversion CreateStatusStringTableConversion(ValueRange2Text[] valueRange2TextArray, IConversion mainConversion, string name, IComment comment);
        #endregion

        #region CreateStatusStringTableConversion
        IConversion CreateStatusStringTableConversion(ValueRange2Text[] valueRange2TextArray, IConversion mainConversion, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateStatusStringTableConversion
        /// <summary>
        /// This is the Value2Text variant of the status string table. The compiler selects it by
        /// the array's element type.
        /// </summary>
        IConversion CreateStatusStringTableConversion(Value2Text[] value2TextArray, IConversion mainConversion);
        #endregion

        #region CreateStatusStringTableConversion
        IConversion CreateStatusStringTableConversion(Value2Text[] value2TextArray, IConversion mainConversion, string name, IComment comment);
        #endregion

        #region CreateStatusStringTableConversion
        IConversion CreateStatusStringTableConversion(Value2Text[] value2TextArray, IConversion mainConversion, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreatePartialConversion
        /// <summary>
        /// defaultValue is typed System.ValueType, so any value type (a double, an int, an enum) is
        /// boxed to pass it. The signature does not restrict which kinds the implementation
        /// accepts.
        /// </summary>
        IConversion CreatePartialConversion(ValueRange2TextOrConversion[] valueRange2TextOrConversionArray, System.ValueType defaultValue);
        #endregion

        #region CreatePartialConversion
        IConversion CreatePartialConversion(ValueRange2TextOrConversion[] valueRange2TextOrConversionArray, System.ValueType defaultValue, string name, IComment comment);
        #endregion

        #region CreatePartialConversion
        IConversion CreatePartialConversion(ValueRange2TextOrConversion[] valueRange2TextOrConversionArray, System.ValueType defaultValue, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreatePartialConversion
        /// <summary>
        /// Same partial conversion, keyed by single values (Value2TextOrConversion) instead of
        /// ranges.
        /// </summary>
        IConversion CreatePartialConversion(Value2TextOrConversion[] value2TextOrConversionArray, System.ValueType defaultValue);
        #endregion

        #region CreatePartialConversion
        IConversion CreatePartialConversion(Value2TextOrConversion[] value2TextOrConversionArray, System.ValueType defaultValue, string name, IComment comment);
        #endregion

        #region CreatePartialConversion
        IConversion CreatePartialConversion(Value2TextOrConversion[] value2TextOrConversionArray, System.ValueType defaultValue, string name, IComment comment, ref ErrorCode errorCode);
        #endregion

        #region CreateBusSourceInfoMdf3
        /// <summary>
        /// Unlike CreateSourceInfo, this takes bus-specific fields (a uint channel number, a
        /// message name and a uint message id) and a plain description string instead of an
        /// IComment.
        /// </summary>
        ISourceInfo CreateBusSourceInfoMdf3(uint busChannelNumber, string messageName, uint messageID, string description);
        #endregion

        #region CreateBusSourceInfoMdf3
        ISourceInfo CreateBusSourceInfoMdf3(uint busChannelNumber, string messageName, uint messageID, string description, ref ErrorCode errorCode);
        #endregion

        #region CreateEcuSourceInfoMdf3
        /// <summary>
        /// The ECU counterpart takes a device name and description, a 16-bit ushort moduleNumber
        /// and a 32-bit uint address.
        /// </summary>
        ISourceInfo CreateEcuSourceInfoMdf3(string deviceName, string description, ushort moduleNumber, uint address);
        #endregion

        #region CreateEcuSourceInfoMdf3
        ISourceInfo CreateEcuSourceInfoMdf3(string deviceName, string description, ushort moduleNumber, uint address, ref ErrorCode errorCode);
        #endregion

        #region GetOrCreateUnit
        /// <summary>
        /// Offers exactly the same three overload shapes as CreateUnit, so switching between the
        /// two needs no change to the arguments.
        /// </summary>
        IUnit GetOrCreateUnit(string text);
        #endregion

        #region GetOrCreateUnit
        IUnit GetOrCreateUnit(string text, [MarshalAs(UnmanagedType.U1)] bool isXml);
        #endregion

        #region GetOrCreateUnit
        IUnit GetOrCreateUnit(string text, [MarshalAs(UnmanagedType.U1)] bool isXml, ref ErrorCode errorCode);
        #endregion

        #region CreateBitfieldTextTableConversion
        /// <summary>
        /// Takes an array of Bitmask2TextConversion entries. Like the other text-producing
        /// conversions, no overload has a unit parameter.
        /// </summary>
        IConversion CreateBitfieldTextTableConversion(Bitmask2TextConversion[] value2TextConversionArray);
        #endregion

        #region CreateBitfieldTextTableConversion
        IConversion CreateBitfieldTextTableConversion(Bitmask2TextConversion[] value2TextConversionArray, string name, IComment comment);
        #endregion

        #region CreateBitfieldTextTableConversion
        IConversion CreateBitfieldTextTableConversion(Bitmask2TextConversion[] value2TextConversionArray, string name, IComment comment, ref ErrorCode errorCode);
        #endregion
    }
}
