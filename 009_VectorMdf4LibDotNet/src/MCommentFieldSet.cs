/*
 * Wraps a native set of comment fields and turns it into arrays. AsArray returns the field
 * wrappers themselves. AsArrayOfStructs copies each field into a FieldProperties value and
 * disposes the field at once. Both stop at the first error and return null, and an empty set also
 * gives null.
 */
using System;
using System.Numerics;

namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MCommentFieldSet : MBase, Vector.Mdf4LibDotNet.ICommentFieldSet
	{
		private unsafe MDF4Lib.ICommentFieldSet* m_pInterface;

		public sealed override unsafe IntPtr GetPtr()
		{
			IntPtr ptr = new IntPtr((void*)m_pInterface);
			return ptr;
		}

		/***** ADDITIONAL FUNCTIONS ******/
		public ICommentField GetFieldByIndex(UInt64 index)
		{
			ErrorCode ec = ErrorCode.eAlreadyClosed;
			return this.GetFieldByIndex(index, ref ec);
		}

		public ICommentField[] AsArray()
		{
			ErrorCode ec = ErrorCode.eOK;
			return AsArray(ref ec);
		}

		public unsafe ICommentField[] AsArray(ref ErrorCode errorCode)
		{
			if (this.m_pInterface == null)
			{
				errorCode = ErrorCode.eAlreadyClosed;
				return null;
			}

			// The count is cast to Int32 so it can size the array and drive the loop; zero gives
			// null rather than an empty array.
			Int32 count = (Int32)this.GetCount();
			if (count <= 0)
				return null;

			ICommentField[] commentFieldArray = new ICommentField[count];
			for (Int32 i = 0; i < count; i++)
			{
				// The wrappers placed in the returned array are not disposed here; they stay open
				// for the caller.
				commentFieldArray[i] = this.GetFieldByIndex((ulong)i, ref errorCode);
				if (errorCode != ErrorCode.eOK)
					return null;
			}

			return commentFieldArray;
		}

		public FieldProperties[] AsArrayOfStructs()
		{
			ErrorCode ec = ErrorCode.eOK;
			return AsArrayOfStructs(ref ec);
		}

		public unsafe FieldProperties[] AsArrayOfStructs(ref ErrorCode errorCode)
		{
			if (this.m_pInterface == null)
			{
				errorCode = ErrorCode.eAlreadyClosed;
				return null;
			}

			Int32 count = (Int32)this.GetCount();
			if (count <= 0)
				return null;

			FieldProperties[] commentFieldStructArray = new FieldProperties[count];
			ICommentField commentField;
			for (Int32 i = 0; i < count; i++)
			{
				commentField = this.GetFieldByIndex((ulong)i, ref errorCode);
				// A null field ends the loop before any dispose, since there is nothing to
				// release.
				if (commentField == null)
					return null;
				if (errorCode != ErrorCode.eOK)
				{
					commentField.Dispose();
					return null;
				}

				//Instance wird temporaer am Stack erzeugt, und anschliessend ins Array kopiert
				FieldProperties fieldPropertiesStruct = commentField.ToStruct(ref errorCode);
				commentFieldStructArray[i] = fieldPropertiesStruct;

				// The field is released right after its properties are copied, whether or not
				// ToStruct succeeded, so only the struct copies outlive the loop.
				commentField.Dispose();

				if (errorCode != ErrorCode.eOK)
					return null;
			}

			return commentFieldStructArray;
		}

		~MCommentFieldSet()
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
			GC.SuppressFinalize(this);
		}
	}
}
