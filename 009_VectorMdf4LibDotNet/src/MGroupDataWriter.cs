/*
 * Wraps a native writer for channel groups and adds overloads that drop the error code, default
 * the validity flag or split complex values. Raw and physical writes without a flag pass true,
 * marking the value as valid. Complex values are split into their real and imaginary parts.
 * Dispose and the finalizer release the native interface.
 */
using System;
using System.Numerics;

namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MGroupDataWriter : MBase, Vector.Mdf4LibDotNet.IGroupDataWriter
	{
		private unsafe MDF4Lib.IGroupDataWriter* m_pInterface;

		public sealed override unsafe IntPtr GetPtr()
		{
			IntPtr ptr = new IntPtr((void*)m_pInterface);
			return ptr;
		}

		/***** ADDITIONAL FUNCTIONS *****/
		public Int32 AddChannelGroup(IChannelGroup channelGroup)
		{
			ErrorCode ic = ErrorCode.eOK;
			// Only the Int32 result reaches the caller; the error code is dropped.
			return this.AddChannelGroup(channelGroup, ref ic);
		}

		public ulong GetChannelGroupCount()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetChannelGroupCount(ref ic);
		}

		public IChannelGroup GetChannelGroup(ulong index)
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetChannelGroup(index, ref ic);
		}

		public ulong GetRecordCount()
		{
			ErrorCode ic = ErrorCode.eOK;
			return this.GetRecordCount(ref ic);
		}

		/***** NULL-OVERLOADED FUNCTIONS *****/
		public ErrorCode WriteRawValue(IChannel channel, String value)
		{
			// Without an isValid argument, each raw write passes true, so the value is recorded as
			// valid. Use the three-argument form to write an invalid value.
			return this.WriteRawValue(channel, value, true);
		}

		public ErrorCode WriteRawValue(IChannel channel, Byte[] byteArray)
		{
			return this.WriteRawValue(channel, byteArray, true);
		}

		public ErrorCode WriteRawValue(IChannel channel, Int64 value)
		{
			return this.WriteRawValue(channel, value, true);
		}

		public ErrorCode WriteRawValue(IChannel channel, Double value)
		{
			return this.WriteRawValue(channel, value, true);
		}

		/// <summary>
		/// The physical-value overloads forward to WritePhysValue with the value marked as valid.
		/// </summary>
		public ErrorCode WritePhysValue(IChannel channel, String value)
		{
			return this.WritePhysValue(channel, value, true);
		}

		public ErrorCode WritePhysValue(IChannel channel, Double value)
		{
			return this.WritePhysValue(channel, value, true);
		}

		public ErrorCode WriteComplexValueDouble(IChannel channel, Complex value, bool isValid)
		{
			// Example: Complex(1.5, -2) is forwarded as real 1.5 and imaginary -2.0, with the
			// caller's validity flag.
			return this.WriteComplexValueDouble(channel, value.Real, value.Imaginary, isValid);
		}

		~MGroupDataWriter()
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
