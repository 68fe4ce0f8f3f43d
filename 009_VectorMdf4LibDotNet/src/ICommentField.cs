/*
 * Declares one named comment field: its type, one or more string values, unit, description,
 * language, data type, read-only state and creator info. ToStruct converts it to FieldProperties.
 */
using System;
using System.Runtime.InteropServices;

namespace Vector.Mdf4LibDotNet
{
    public interface ICommentField : IDisposable, IBase
    {
        string GetName();

        string GetName(ref ErrorCode errorCode);

        /// <summary>
        /// Returns CommentFieldType, so implementers hide object.GetType with new or implement this
        /// explicitly.
        /// </summary>
        CommentFieldType GetType();

        uint GetValueCount();

        uint GetValueCount(ref ErrorCode errorCode);

        /// <summary>
        /// Values are read without an index, by a uint index, or all together as a string array
        /// through GetValues.
        /// </summary>
        string GetValue();

        string GetValue(uint index);

        string GetValue(uint index, ref ErrorCode errorCode);

        string[] GetValues();

        string[] GetValues(ref ErrorCode errorCode);

        string GetUnit();

        string GetUnit(ref ErrorCode errorCode);

        string GetDescription();

        string GetDescription(ref ErrorCode errorCode);

        string GetLanguage();

        string GetLanguage(ref ErrorCode errorCode);

        FieldDataType GetDataType();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsReadOnly();

        ICreatorInfo GetCreatorInfo();

        ICreatorInfo GetCreatorInfo(ref ErrorCode errorCode);

        /// <summary>
        /// The creator info index here is a ulong, unlike the uint index used for values.
        /// </summary>
        ICreatorInfo GetCreatorInfo(ref ErrorCode errorCode, ulong index);

        FieldProperties ToStruct();

        FieldProperties ToStruct(ref ErrorCode errorCode);
    }
}
