/*
 * Wraps a native record data writer and adds shorter overloads for partial record writes and
 * complex values. Each overload forwards to a fuller one with the unused arguments filled in. The
 * native interface is released by Dispose or the finalizer.
 */
using System;
using System.Numerics;

namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MDataWriter : MBase, Vector.Mdf4LibDotNet.IDataWriter
	{
		private unsafe MDF4Lib.IDataWriter* m_pInterface;

		public sealed override unsafe IntPtr GetPtr()
		{
			IntPtr ptr = new IntPtr((void*)m_pInterface);
			return ptr;
		}

		/***** ADDITIONAL FUNCTIONS *****/
		public ulong GetRecordCount()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetRecordCount(ref ic);
		}

		public ErrorCode WritePartsOfRecord(UInt32 offsetDataBytes, Byte[] dataBytes)
		{
			// Only data bytes are written: the mask and invalidation parts are passed as null,
			// with an invalidation offset of 0.
			return this.WritePartsOfRecord(offsetDataBytes, dataBytes, null, 0, null, null);
		}

		public ErrorCode WritePartsOfRecord(UInt32 offsetDataBytes, Byte[] dataBytes, Byte[] maskDataBytes)
		{
			return this.WritePartsOfRecord(offsetDataBytes, dataBytes, maskDataBytes, 0, null, null);
		}

		public ErrorCode WritePartsOfRecord(UInt32 offsetDataBytes, Byte[] dataBytes, UInt32 offsetInvalBytes, Byte[] invalBytes)
		{
			// Writes data bytes and invalidation bytes, each at its own offset, with no mask.
			return this.WritePartsOfRecord(offsetDataBytes, dataBytes, null, offsetInvalBytes, invalBytes, null);
		}

		/***** ADDITIONAL NULL-OVERLOADED FUNCTIONS *****/

		public ErrorCode WriteComplexValueDouble(IChannel channel, Complex value, bool isValid)
		{
			// Example: Complex(3, 4) is written as real 3.0 and imaginary 4.0, with the given
			// validity flag.
			return this.WriteComplexValueDouble(channel, value.Real, value.Imaginary, isValid);
		}

		~MDataWriter()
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
