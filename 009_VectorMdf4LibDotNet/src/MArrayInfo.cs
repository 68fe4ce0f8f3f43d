/*
 * Wraps a native array-info interface pointer and adds convenience overloads. Each one calls the
 * matching ErrorCode-taking version with a local error code and then discards it, so callers get
 * only the returned value. Explicit Dispose and the finalizer both go through Dispose(bool), which
 * calls ReleaseInterface.
 */
using System;
using System.Numerics;

namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MArrayInfo : MBase, Vector.Mdf4LibDotNet.IArrayInfo
	{
		private unsafe MDF4Lib.IArrayInfo* m_pInterface;

		public sealed override unsafe IntPtr GetPtr()
		{
			// A null m_pInterface turns into IntPtr.Zero here, so callers receive a zero handle
			// rather than an exception.
			IntPtr ptr = new IntPtr((void*)m_pInterface);
			return ptr;
		}

		/***** ADDITIONAL FUNCTIONS *****/
		public ArrayType GetType()
		{
			ErrorCode ic = ErrorCode.eOK;
			// The error code set by the callee is thrown away; a caller that needs the reason for
			// a failure has to use the ref ErrorCode overload.
			return this.GetType(ref ic);
		}

		public UInt16 GetDimCount()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetDimCount(ref ic);
		}

		public UInt64 GetDimSize(UInt16 dimension)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetDimSize(dimension, ref ic);
		}

		public IChannel GetAxisChannel(UInt16 dimension)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetAxisChannel(dimension, ref ic);
		}

		public IConversion GetAxisConversion(UInt16 dimension)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetAxisConversion(dimension, ref ic);
		}

		public Double[] GetFixAxisRawValues(UInt16 dimension, UInt64 arrayElements)
		{
			Double[] valuesArray = null;
			// No error code is involved: the callee fills valuesArray through the ref parameter,
			// so the result stays null if it never assigns it.
			this.GetFixAxisRawValues(dimension, ref valuesArray, arrayElements);
			return valuesArray;
		}

		public IChannel GetDynamicSizeChannel(UInt16 dimension)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetDynamicSizeChannel(dimension, ref ic);
		}

		public IChannel GetInputQuantityChannel(UInt16 dimension)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetInputQuantityChannel(dimension, ref ic);
		}

		public IChannel GetOutputQuantityChannel()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetOutputQuantityChannel(ref ic);
		}

		public IChannel GetComparisonQuantityChannel()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetComparisonQuantityChannel(ref ic);
		}

		public IChannel GetTemplateChannel()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetTemplateChannel(ref ic);
		}

		public IChannel GetElementChannel(UInt64[] indices)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetElementChannel(indices, ref ic);
		}

		~MArrayInfo()
		{
			// Finalizer path with disposing false; Dispose(bool) ignores the flag and releases the
			// interface the same way on both paths.
			Dispose(false);
		}

		protected void Dispose(bool disposing)
		{
			ReleaseInterface();
		}

		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization after the release keeps the finalizer from calling
			// ReleaseInterface a second time.
			GC.SuppressFinalize(this);
		}
	}
}
