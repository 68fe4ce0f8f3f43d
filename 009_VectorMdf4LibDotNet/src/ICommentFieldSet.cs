/*
 * Declares a set of comment fields with a ulong count, indexed lookup returning ICommentField, and
 * AsArrayOfStructs returning FieldProperties[].
 */
using System;

namespace Vector.Mdf4LibDotNet
{
    public interface ICommentFieldSet : IDisposable, IBase
    {
        ulong GetCount();

        ICommentField GetFieldByIndex(ulong index);

        ICommentField GetFieldByIndex(ulong index, ref ErrorCode errorCode);

        FieldProperties[] AsArrayOfStructs();

        FieldProperties[] AsArrayOfStructs(ref ErrorCode errorCode);
    }
}
