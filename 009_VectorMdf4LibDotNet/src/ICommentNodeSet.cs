/*
 * Internal set of comment nodes with a ulong count and lookup by index, with or without ErrorCode.
 */
using System;

namespace Vector.Mdf4LibDotNet
{
    interface ICommentNodeSet : IDisposable, IBase
    {
        ulong GetCount();

        ICommentNode GetNodeByIndex(ulong index);

        ICommentNode GetNodeByIndex(ulong index, ref ErrorCode errorCode);
    }
}
