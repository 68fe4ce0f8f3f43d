/*
 * Wraps a native comment-node interface with overloads that discard the error code. A node's
 * fields can be fetched as a comment field set, optionally filtered by CommentFieldFilterFlags.
 * Dispose and the finalizer both release the native interface.
 */
using System;
using System.Numerics;

namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MCommentNode : MBase, Vector.Mdf4LibDotNet.ICommentNode
	{
		private unsafe MDF4Lib.ICommentNode* m_pInterface;

		public sealed override unsafe IntPtr GetPtr()
		{
			IntPtr ptr = new IntPtr((void*)m_pInterface);
			return ptr;
		}

		/***** ADDITIONAL FUNCTIONS ******/
		public String GetName()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetName(ref ic);
		}

		public String GetDescription()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetDescription(ref ic);
		}

		public String GetLanguage()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetLanguage(ref ic);
		}

		public ICreatorInfo GetCreatorInfo()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetCreatorInfo(ref ic);
		}

		public ICommentNode GetParentNode()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetParentNode(ref ic);
		}

		public ICommentFieldSet GetCommentFieldSet()
		{
			ErrorCode ic = ErrorCode.eOK;
			// Without an explicit filter, every field type is included.
			return this.GetCommentFieldSet(CommentFieldFilterFlags.eIncludeAllFieldTypes, ref ic);
		}

		public ICommentFieldSet GetCommentFieldSet(CommentFieldFilterFlags filterFlags)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetCommentFieldSet(filterFlags, ref ic);
		}

		~MCommentNode()
		{
			Dispose(false);
		}

		protected void Dispose(bool disposing)
		{
			// disposing is ignored; both the finalizer and explicit Dispose end in
			// ReleaseInterface.
			ReleaseInterface();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
