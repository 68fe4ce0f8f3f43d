/*
 * Declares a comment node that is internal to this assembly, since it has no public modifier. It
 * exposes name, type, description, language, creator info, parent node and comment fields.
 */
using System;

namespace Vector.Mdf4LibDotNet
{
    interface ICommentNode : IDisposable, IBase
    {
        string GetName();

        string GetName(ref ErrorCode errorCode);

        CommentNodeType GetType();

        string GetDescription();

        string GetDescription(ref ErrorCode errorCode);

        string GetLanguage();

        string GetLanguage(ref ErrorCode errorCode);

        ICreatorInfo GetCreatorInfo();

        ICreatorInfo GetCreatorInfo(ref ErrorCode errorCode);

        /// <summary>
        /// Returns another ICommentNode, so a caller can walk upward node by node.
        /// </summary>
        ICommentNode GetParentNode();

        ICommentNode GetParentNode(ref ErrorCode errorCode);

        ICommentFieldSet GetCommentFieldSet();

        ICommentFieldSet GetCommentFieldSet(CommentFieldFilterFlags filterFlags);

        ICommentFieldSet GetCommentFieldSet(CommentFieldFilterFlags filterFlags, ref ErrorCode errorCode);
    }
}
