/*
 * Wraps a native conversion interface pointer and exposes IConversion through shortcut overloads.
 * Scalar getters create a local ErrorCode at eOK, forward to a fuller overload that fills it by
 * reference, and discard it. The table-entry accessors come in pairs. The ref-array form forwards
 * with an extra trailing 0. The array-returning form starts from a null array, calls the ref form,
 * and returns the array only when that call reports eOK. Static UnmanagedToManaged overloads copy
 * native results into managed values, and the overload is chosen by the type of the output
 * argument.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MDF4Lib;

#pragma warning disable 1591 // Ignore "Missing XML Comment" warning

namespace Vector.Mdf4LibDotNet
{
    #region INTERNAL

    internal sealed unsafe partial class MConversion : MBase, IConversion
    {
        #region SOURCE

        /// <summary>
        /// Starts null; GetPtr exposes it as an IntPtr, giving IntPtr.Zero while it is null.
        /// </summary>
        private unsafe MDF4Lib.IConversion* m_pInterface = null;

        private void specialFunctionCallbackOnRelease()
        {
            releaseConversionDelegateObject();
        }

        public override unsafe IntPtr GetPtr()
        {
            var result = new IntPtr((void*)m_pInterface);
            return result;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing is not read, so the release step runs regardless of its value.
            specialFunctionCallbackOnRelease();
        }

        public new void Dispose()
        {
            // Runs the release step, then suppresses finalization for this instance.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        public string GetName()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetName(ref error);
        }

        public IComment GetComment()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetComment(ref error);
        }

        public IConversion GetInverse()
        {
            ErrorCode error = ErrorCode.eOK;
            // Returns whatever the full overload returns for the inverse and discards the error
            // code; callers who need the failure reason use GetInverse(ref ErrorCode).
            return GetInverse(ref error);
        }

        public IUnit GetUnit()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetUnit(ref error);
        }

        public byte GetPrecision()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetPrecision(ref error);
        }

        public IFile GetFile()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetFile(ref error);
        }
        /// <summary>
        /// The bool result is marshaled as a single byte, matching the U1 marshaling applied to
        /// bool parameters in these wrappers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsPartialConversion()
        {
            ErrorCode error = ErrorCode.eOK;
            return IsPartialConversion(ref error);
        }

        public ConversionType GetStatusStringTableType()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetStatusStringTableType(ref error);
        }

        public uint GetParameterCount()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetParameterCount(ref error);
        }

        public double[] GetParameterValues()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetParameterValues(ref error);
        }

        /// <summary>
        /// Reads one parameter by index instead of the whole array; an index out of range is
        /// reported only through the discarded error code of the full overload.
        /// </summary>
        public double GetParameterValue(uint index)
        {
            ErrorCode error = ErrorCode.eOK;
            return GetParameterValue(index, ref error);
        }

        /// <summary>
        /// syntaxVersion is forwarded untouched, so the same conversion can yield different formula
        /// text for different versions.
        /// </summary>
        public string GetFormulaText(SyntaxVersion syntaxVersion)
        {
            ErrorCode error = ErrorCode.eOK;
            return GetFormulaText(syntaxVersion, ref error);
        }

        public uint GetTableEntryCount()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetTableEntryCount(ref error);
        }

        public uint GetStatusStringTableEntryCount()
        {
            ErrorCode error = ErrorCode.eOK;
            return GetStatusStringTableEntryCount(ref error);
        }

        /// <summary>
        /// This is the pattern for every array-returning table reader below: start from null, call
        /// the ref overload, and return the filled array only on eOK, otherwise null. A caller
        /// therefore cannot tell which ErrorCode occurred and must use the ref form for that. For
        /// example, GetTableEntriesValue2Value(3) returns the array when the call reports eOK and
        /// null for any other code.
        /// </summary>
        public Value2Value[] GetTableEntriesValue2Value(uint arrayElements) { Value2Value[] value2ValueArray = null; return GetTableEntriesValue2Value(ref value2ValueArray, arrayElements) == ErrorCode.eOK ? value2ValueArray : null; }
        /// <summary>
        /// Each ref form passes arrayElements through, adds a trailing 0 as the third argument of
        /// the full overload, and returns that overload's ErrorCode unchanged.
        /// </summary>
        public ErrorCode GetTableEntriesValue2Value(ref Value2Value[] value2ValueArray, uint arrayElements) { return GetTableEntriesValue2Value(ref value2ValueArray, arrayElements, 0); }
        public ValueRange2Value[] GetTableEntriesValueRange2Value(uint arrayElements) { ValueRange2Value[] valueRange2ValueArray = null; return GetTableEntriesValueRange2Value(ref valueRange2ValueArray, arrayElements) == ErrorCode.eOK ? valueRange2ValueArray : null; }
        public ErrorCode GetTableEntriesValueRange2Value(ref ValueRange2Value[] valueRange2ValueArray, uint arrayElements) { return GetTableEntriesValueRange2Value(ref valueRange2ValueArray, arrayElements, 0); }
        public Text2Value[] GetTableEntriesText2Value(uint arrayElements) { Text2Value[] text2ValueArray = null; return GetTableEntriesText2Value(ref text2ValueArray, arrayElements) == ErrorCode.eOK ? text2ValueArray : null; }
        public ErrorCode GetTableEntriesText2Value(ref Text2Value[] text2ValueArray, uint arrayElements) { return GetTableEntriesText2Value(ref text2ValueArray, arrayElements, 0); }
        public Text2Text[] GetTableEntriesText2Text(uint arrayElements) { Text2Text[] text2TextArray = null; return GetTableEntriesText2Text(ref text2TextArray, arrayElements) == ErrorCode.eOK ? text2TextArray : null; }
        public ErrorCode GetTableEntriesText2Text(ref Text2Text[] text2TextArray, uint arrayElements) { return GetTableEntriesText2Text(ref text2TextArray, arrayElements, 0); }
        public Value2Text[] GetTableEntriesValue2Text(uint arrayElements) { Value2Text[] value2TextArray = null; return GetTableEntriesValue2Text(ref value2TextArray, arrayElements) == ErrorCode.eOK ? value2TextArray : null; }
        public ErrorCode GetTableEntriesValue2Text(ref Value2Text[] value2TextArray, uint arrayElements) { return GetTableEntriesValue2Text(ref value2TextArray, arrayElements, 0); }
        public ValueRange2Text[] GetTableEntriesValueRange2Text(uint arrayElements) { ValueRange2Text[] valueRange2TextArray = null; return GetTableEntriesValueRange2Text(ref valueRange2TextArray, arrayElements) == ErrorCode.eOK ? valueRange2TextArray : null; }
        public ErrorCode GetTableEntriesValueRange2Text(ref ValueRange2Text[] valueRange2TextArray, uint arrayElements) { return GetTableEntriesValueRange2Text(ref valueRange2TextArray, arrayElements, 0); }
        public Value2TextOrConversion[] GetTableEntriesValue2TextOrConversion(uint arrayElements) { Value2TextOrConversion[] value2TextOrConversionArray = null; return GetTableEntriesValue2TextOrConversion(ref value2TextOrConversionArray, arrayElements) == ErrorCode.eOK ? value2TextOrConversionArray : null; }
        public ErrorCode GetTableEntriesValue2TextOrConversion(ref Value2TextOrConversion[] value2TextOrConversionArray, uint arrayElements) { return GetTableEntriesValue2TextOrConversion(ref value2TextOrConversionArray, arrayElements, 0); }
        public ValueRange2TextOrConversion[] GetTableEntriesValueRange2TextOrConversion(uint arrayElements) { ValueRange2TextOrConversion[] valueRange2TextOrConversionArray = null; return GetTableEntriesValueRange2TextOrConversion(ref valueRange2TextOrConversionArray, arrayElements) == ErrorCode.eOK ? valueRange2TextOrConversionArray : null; }
        public ErrorCode GetTableEntriesValueRange2TextOrConversion(ref ValueRange2TextOrConversion[] valueRange2TextOrConversionArray, uint arrayElements) { return GetTableEntriesValueRange2TextOrConversion(ref valueRange2TextOrConversionArray, arrayElements, 0); }
        /// <summary>
        /// The status string table readers use the same null-on-failure pattern. That table has its
        /// own count and type getters above, separate from GetTableEntryCount.
        /// </summary>
        public Value2Text[] GetStatusStringTableEntriesValue2Text(uint arrayElements) { Value2Text[] value2TextArray = null; return GetStatusStringTableEntriesValue2Text(ref value2TextArray, arrayElements) == ErrorCode.eOK ? value2TextArray : null; }
        public ErrorCode GetStatusStringTableEntriesValue2Text(ref Value2Text[] value2TextArray, uint arrayElements) { return GetStatusStringTableEntriesValue2Text(ref value2TextArray, arrayElements, 0); }
        public ValueRange2Text[] GetStatusStringTableEntriesValueRange2Text(uint arrayElements) { ValueRange2Text[] valueRange2TextArray = null; return GetStatusStringTableEntriesValueRange2Text(ref valueRange2TextArray, arrayElements) == ErrorCode.eOK ? valueRange2TextArray : null; }
        public ErrorCode GetStatusStringTableEntriesValueRange2Text(ref ValueRange2Text[] valueRange2TextArray, uint arrayElements) { return GetStatusStringTableEntriesValueRange2Text(ref valueRange2TextArray, arrayElements, 0); }
        /// <summary>
        /// The ErrorCode from the ref overload is ignored here. If that call does not write
        /// retValue, the caller gets 0.0, which looks the same as a real default of zero.
        /// </summary>
        public double GetTableDefaultValueDouble() { double retValue = 0.0; GetTableDefaultValueDouble(ref retValue); return retValue; }
        /// <summary>
        /// This has the same ignored-result shape: a freshly constructed TextOrConversion comes
        /// back as is if the ref call leaves it unchanged.
        /// </summary>
        public TextOrConversion GetTableDefaultValueTextOrConversion() { TextOrConversion retValue = new TextOrConversion(); GetTableDefaultValueTextOrConversion(ref retValue); return retValue; }
        /// <summary>
        /// Bitfield text table entries follow the pair pattern too, so any code other than eOK
        /// yields null.
        /// </summary>
        public Bitmask2TextConversion[] GetTableEntriesOfBitfieldTextTable(uint arrayElements) { Bitmask2TextConversion[] bitmaskAndConversionArray = null; return GetTableEntriesOfBitfieldTextTable(ref bitmaskAndConversionArray, arrayElements) == ErrorCode.eOK ? bitmaskAndConversionArray : null; }
        public ErrorCode GetTableEntriesOfBitfieldTextTable(ref Bitmask2TextConversion[] bitmaskAndConversionArray, uint arrayElements) { return GetTableEntriesOfBitfieldTextTable(ref bitmaskAndConversionArray, arrayElements, 0); }

        /// <summary>
        /// Value types copy straight across; overload resolution picks among these by the type of
        /// the result argument.
        /// </summary>
        private static void UnmanagedToManaged(ref UInt64 result, UInt64 input) { result = input; }
        private static void UnmanagedToManaged(ref double result, double input) { result = input; }
        /// <summary>
        /// A null char pointer becomes a null string. Otherwise new string(char*) copies UTF-16
        /// characters up to the first null terminator, so the managed string does not refer to the
        /// native buffer afterwards.
        /// </summary>
        private static void UnmanagedToManaged(ref string result, char* input) { result = (input == null) ? null : new string(input); }
        #endregion
    }

    #endregion // INTERNAL
}
