/*
 * Exposes a native MDF4Lib group data pointer as IGroupDataPointer and supplies convenience
 * overloads for adding channel groups and reading channel values. The string and byte-array
 * readers forward to full overloads that report a value, a validity flag, an actual size and an
 * error code. They reduce these to one result: the value when it is valid and the code is eOK or
 * eInputBufferTooSmall, otherwise null. Physical and raw string reads share one ReadValueString,
 * selected by its last boolean. Complex reads return either an error code with separate real and
 * imaginary parts, or a System.Numerics.Complex built from them.
 */
using MDF4Lib;
using System;
using System.Runtime.InteropServices;


namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MGroupDataPointer : MBase, Vector.Mdf4LibDotNet.IGroupDataPointer
	{
		/// <summary>
		/// Native pointer behind this wrapper; GetPtr returns it as an IntPtr.
		/// </summary>
		unsafe private MDF4Lib.IGroupDataPointer *m_pInterface;


		/// <summary>
		/// Dispose routes here, and cleanup is left to the base class ReleaseResources.
		/// </summary>
		private void  Release()
		{
			//If the class property is set then call the native destructor to release the property
			ReleaseResources();
		}
		
		public int AddChannelGroup(Vector.Mdf4LibDotNet.IChannelGroup channelGroup)
		{
			ErrorCode em = ErrorCode.eOK;
			// A time offset of 0L nanoseconds is used when none is given. The int result comes
			// from the full overload, and the error code is discarded.
			return AddChannelGroup(channelGroup, ref em, 0L);
		}
		public int AddChannelGroup(Vector.Mdf4LibDotNet.IChannelGroup channelGroup, long timeOffsetNs)
		{
			ErrorCode em = ErrorCode.eOK;
			return AddChannelGroup(channelGroup, ref em, timeOffsetNs);
		}
		public ulong GetChannelGroupCount()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelGroupCount(ref em);
		}
		public Vector.Mdf4LibDotNet.IChannelGroup GetChannelGroup(ulong index)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelGroup(index, ref em);
		}
		public String ReadValueString(Vector.Mdf4LibDotNet.IChannel channel, uint readSize, Vector.Mdf4LibDotNet.ValueAccessMode accessMode, [MarshalAs(UnmanagedType.I1)] Boolean bPhysValue)
		{
			String stringBuffer = null;
			bool isValid = false;
			uint actualSize = 0;
			ErrorCode errorCode = ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, accessMode, bPhysValue);
			// eInputBufferTooSmall is accepted alongside eOK, so a read ending with that code
			// still returns whatever stringBuffer holds. An invalid value returns null whatever
			// the code.
			if (isValid && (errorCode == Vector.Mdf4LibDotNet.ErrorCode.eOK || errorCode == Vector.Mdf4LibDotNet.ErrorCode.eInputBufferTooSmall))
			{
				return stringBuffer;
			}
			else
			{
				return null;
			}
		}
		public String ReadPhysValueString(Vector.Mdf4LibDotNet.IChannel channel, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			String stringBuffer = null;
			bool isValid = false;
			uint actualSize = 0;
			// readSize 0 is forwarded when the caller gives none, and true selects the physical
			// value.
			ErrorCode errorCode = ReadValueString(channel, ref stringBuffer, 0, ref actualSize, ref isValid, accessMode, true);
			if (isValid && (errorCode == Vector.Mdf4LibDotNet.ErrorCode.eOK || errorCode == Vector.Mdf4LibDotNet.ErrorCode.eInputBufferTooSmall))
			{
				return stringBuffer;
			}
			else
			{
				return null;
			}
		}
		public String ReadPhysValueString(Vector.Mdf4LibDotNet.IChannel channel, uint readSize, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			String stringBuffer = null;
			bool isValid = false;
			uint actualSize = 0;
			// Same acceptance rule as above: a valid value with eOK or eInputBufferTooSmall yields
			// the string, and anything else yields null.
			ErrorCode errorCode = ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, accessMode, true);
			if (isValid && (errorCode == Vector.Mdf4LibDotNet.ErrorCode.eOK || errorCode == Vector.Mdf4LibDotNet.ErrorCode.eInputBufferTooSmall))
			{
				return stringBuffer;
			}
			else
			{
				return null;
			}
		}
		public Vector.Mdf4LibDotNet.ErrorCode ReadPhysValueString(Vector.Mdf4LibDotNet.IChannel channel, ref String stringBuffer, uint readSize, ref bool isValid, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			// actualSize is a local here, so any length the forwarded read reports is discarded;
			// use the overload with actualSize to get it.
			uint actualSize = 0;
			return ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, accessMode, true);
		}
		public Vector.Mdf4LibDotNet.ErrorCode ReadPhysValueString(Vector.Mdf4LibDotNet.IChannel channel, ref String stringBuffer, uint readSize, ref uint actualSize, ref bool isValid, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			return ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, accessMode, true);
		}
		public String ReadRawValueString(Vector.Mdf4LibDotNet.IChannel channel, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			String stringBuffer = null;
			bool isValid = false;
			uint actualSize = 0;
			// Raw reads differ from the physical ones only in passing false as the final argument.
			ErrorCode errorCode = ReadValueString(channel, ref stringBuffer, 0, ref actualSize, ref isValid, accessMode, false);
			if (isValid && (errorCode == Vector.Mdf4LibDotNet.ErrorCode.eOK || errorCode == Vector.Mdf4LibDotNet.ErrorCode.eInputBufferTooSmall))
			{
				return stringBuffer;
			}
			else
			{
				return null;
			}
		}
		public String ReadRawValueString(Vector.Mdf4LibDotNet.IChannel channel, uint readSize, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			String stringBuffer = null;
			bool isValid = false;
			uint actualSize = 0;
			ErrorCode errorCode = ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, accessMode, false);
			if (isValid && (errorCode == Vector.Mdf4LibDotNet.ErrorCode.eOK || errorCode == Vector.Mdf4LibDotNet.ErrorCode.eInputBufferTooSmall))
			{
				return stringBuffer;
			}
			else
			{
				return null;
			}
		}
		public Vector.Mdf4LibDotNet.ErrorCode ReadRawValueString(Vector.Mdf4LibDotNet.IChannel channel, ref String stringBuffer, uint readSize, ref bool isValid, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			uint actualSize = 0;
			return ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, accessMode, false);
		}
		public Vector.Mdf4LibDotNet.ErrorCode ReadRawValueString(Vector.Mdf4LibDotNet.IChannel channel, ref String stringBuffer, uint readSize, ref uint actualSize, ref bool isValid, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			return ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, accessMode, false);
		}
		public Byte[] ReadRawValueByteArray(Vector.Mdf4LibDotNet.IChannel channel, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			return ReadRawValueByteArray(channel, 0, accessMode);
		}
		public Byte[] ReadRawValueByteArray(Vector.Mdf4LibDotNet.IChannel channel, uint readSize, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			Byte[] byteArray = null;
			bool isValid = false;
			uint actualSize = 0;
			byteArray = null;
			// byteArray is passed by reference, so after the call it holds whatever the full
			// overload set. It is returned only under the same rule of a valid value with eOK or
			// eInputBufferTooSmall.
			ErrorCode errorCode = ReadRawValueByteArray(channel, ref byteArray, readSize, ref actualSize, ref isValid, accessMode);
			if (isValid && (errorCode == Vector.Mdf4LibDotNet.ErrorCode.eOK || errorCode == Vector.Mdf4LibDotNet.ErrorCode.eInputBufferTooSmall))
			{
				return byteArray;
			}
			else
			{
				return null;
			}
		}
		public Vector.Mdf4LibDotNet.ErrorCode ReadRawValueByteArray(Vector.Mdf4LibDotNet.IChannel channel, ref Byte[] byteArray, uint readSize, ref bool isValid, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			uint actualSize = 0;
			return ReadRawValueByteArray(channel, ref byteArray, readSize, ref actualSize, ref isValid, accessMode);
		}
		public Vector.Mdf4LibDotNet.ErrorCode CanReadChannelValueAsPhysDouble(Vector.Mdf4LibDotNet.IChannel channel, Vector.Mdf4LibDotNet.CanReadChannelValueFlags options)
		{
			// The flags are cast to uint because the forwarded overload takes raw bits.
			return CanReadChannelValueAsPhysDouble(channel, (uint)options);
		}
		public System.Numerics.Complex ReadComplexValueDouble(Vector.Mdf4LibDotNet.IChannel channel)
		{
			// eGetCurrent is the access mode when none is given.
			return ReadComplexValueDouble(channel, Vector.Mdf4LibDotNet.ValueAccessMode.eGetCurrent);
		}
		public System.Numerics.Complex ReadComplexValueDouble(Vector.Mdf4LibDotNet.IChannel channel, Vector.Mdf4LibDotNet.ValueAccessMode accessMode)
		{
			bool isValid = false;
			ErrorCode resultCode = ErrorCode.eOK;

			// isValid and resultCode are locals, so neither validity nor failure reaches the
			// caller. On error the result is Complex.Zero, which looks the same as a zero reading.
			return ReadComplexValueDouble(channel, ref isValid, accessMode, ref resultCode);
		}
		public System.Numerics.Complex ReadComplexValueDouble(Vector.Mdf4LibDotNet.IChannel channel, ref bool isValid, Vector.Mdf4LibDotNet.ValueAccessMode accessMode, ref Vector.Mdf4LibDotNet.ErrorCode errorCode)
		{
			double re = 0.0; 
			double im = 0.0;
			ErrorCode ec = ReadComplexValueDouble(channel, ref re, ref im, ref isValid, accessMode);
			// The code is copied out before the check, so the caller sees it on failure as well as
			// on success.
			errorCode = ec;
			// On any code other than eOK the parts are ignored and Complex.Zero is returned. On
			// eOK the result is built whatever isValid holds, so read isValid separately. For
			// example, re 1.5 and im -2.0 give Complex(1.5, -2.0).
			if (ec != ErrorCode.eOK)
				return System.Numerics.Complex.Zero;
			return new System.Numerics.Complex(re, im);
		}
		public Vector.Mdf4LibDotNet.ErrorCode ReadComplexValueDouble(Vector.Mdf4LibDotNet.IChannel channel, ref double valueRe, ref double valueIm)
		{
			bool isValid = false;
			// The validity flag is dropped in this overload; only the error code and the two parts
			// reach the caller.
			return ReadComplexValueDouble(channel, ref valueRe, ref valueIm, ref isValid);
		}
		public Vector.Mdf4LibDotNet.ErrorCode ReadComplexValueDouble(Vector.Mdf4LibDotNet.IChannel channel, ref double valueRe, ref double valueIm, ref bool isValid)
		{
			// Uses eGetCurrent before forwarding to the full read that returns the two parts.
			return ReadComplexValueDouble(channel, ref valueRe, ref valueIm, ref isValid, Vector.Mdf4LibDotNet.ValueAccessMode.eGetCurrent);
		}
		

		public sealed override unsafe System.IntPtr GetPtr()
		{
			
			return ( new System.IntPtr(m_pInterface) ) ;
		}
		protected sealed override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			// Release runs regardless of the disposing flag.
			Release();
		}
	}
}
