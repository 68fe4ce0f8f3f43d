/*
 * Wraps a native comment-field interface and adds overloads that drop the error code. GetValues
 * builds an array of every value by reading the count and then fetching each index in turn. Errors
 * travel through one shared ref ErrorCode. Dispose or the finalizer releases the native interface.
 */
using System;
using System.Numerics;

namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MCommentField : MBase, Vector.Mdf4LibDotNet.ICommentField
	{
		private unsafe MDF4Lib.ICommentField* m_pInterface;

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

		public UInt32 GetValueCount()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetValueCount(ref ic);
		}

		public String GetValue()
		{
			ErrorCode ic = ErrorCode.eOK;
			// The parameterless form reads only the first value, at index 0.
			return this.GetValue(0, ref ic);
		}

		public String GetValue(UInt32 index)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetValue(index, ref ic);
		}

		public String[] GetValues()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetValues(ref ic);
		}

		public unsafe String[] GetValues(ref ErrorCode errorCode)
		{
			// A released wrapper reports eAlreadyClosed instead of touching the native pointer.
			if (this.m_pInterface == null)
			{
				errorCode = ErrorCode.eAlreadyClosed;
				return null;
			}

			UInt32 valueCount = this.GetValueCount(ref errorCode);

			// A field with no values yields null, not an empty array. errorCode keeps whatever
			// GetValueCount set, so a failed count that returned zero also ends here.
			if (valueCount == 0)
				return null;

			String[] valueStringArray = new String[valueCount];

			// Example: a count of 3 fetches indices 0, 1 and 2. A failure at index 1 returns null,
			// and the value already read at index 0 is lost.
			for (UInt32 i = 0; i < valueCount; i++)
			{
				valueStringArray[i] = this.GetValue(i, ref errorCode);
				if (errorCode != ErrorCode.eOK)
					return null;
			}

			return valueStringArray;
		}

		public String GetUnit()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetUnit(ref ic);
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

		public ICreatorInfo GetCreatorInfo(ref ErrorCode errorCode)
		{
			// Forwards UInt64.MaxValue as the extra argument of the two-argument overload.
			return GetCreatorInfo(ref errorCode, UInt64.MaxValue);
		}

		public FieldProperties ToStruct()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.ToStruct(ref ic);
		}

		public ICommentNode GetParentNode()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetParentNode(ref ic);
		}

		public ICommentNode GetParentNode(ref ErrorCode errorCode)
		{
			// Parent lookup is not provided for fields: the error code becomes eNotImplemented and
			// the result is always null.
			errorCode = ErrorCode.eNotImplemented;
			return null;
		}

		~MCommentField()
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
