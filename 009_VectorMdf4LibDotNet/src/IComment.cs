/*
 * Declares a comment: its text, whether it is XML, XML and plain-text renderings, its parent type,
 * and its comment fields filtered by CommentFieldFilterFlags.
 */
using System;
using System.Runtime.InteropServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IComment : IDisposable, IBase
    {
        string GetText();

        string GetText(ref ErrorCode errorCode);

        /// <summary>
        /// U1 marshals the result as one byte. IsXml has no ErrorCode form, unlike the text
        /// getters.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsXml();

        string GetXml();

        string GetXml(ref ErrorCode errorCode);

        string GetPlainText();

        string GetPlainText(ref ErrorCode errorCode);

        CommentParentType GetParentType();

        CommentParentType GetParentType(ref ErrorCode errorCode);

        ICommentFieldSet GetCommentFieldSet();

        ICommentFieldSet GetCommentFieldSet(CommentFieldFilterFlags filterFlags);

        ICommentFieldSet GetCommentFieldSet(CommentFieldFilterFlags filterFlags, ref ErrorCode errorCode);
    }
}
