namespace Vector.Mdf4LibDotNet
{
	using System;
	using System.Runtime.InteropServices;

	using System.Numerics;

	/// <summary>
	/// Interface for data writing
	/// </summary>
	public interface IDataWriter : IDisposable, IBase
	{
		/// <summary>
		/// <para>
		/// Attaches an DataWriter to the current thread.
		/// It must be attached to the thread before the IDataWriter interface is used.
		/// </para>
		/// <para>
		/// You MUST detach the DataWriter from the thread before you release the IDataWriter interface reference, otherwise a memory leak occurs!
		/// </para>
		/// </summary>
		ErrorCode AttachToCurrentThread ();

		/// <summary>
		/// Returns the record count of the data group.
		/// </summary>
		ulong GetRecordCount ();
		/// <summary>
		/// Overload that also reports through errorCode; the count covers the records written so
		/// far.
		/// </summary>
		ulong GetRecordCount (ref ErrorCode errorCode);

		/// <summary>
		/// Current write mode.
		/// </summary>
		DataWriteMode GetWriteMode ();

		/// <summary>
		/// Set the write mode before writing values.
		/// </summary>
		ErrorCode SetWriteMode (DataWriteMode mode);

		/// <summary>
		/// Makes a fresh record internally and fills it with the default invalid bits.
		/// </summary>
		ErrorCode FlushRecord ();

		/// <summary>
		/// Write a complete record with one function call
		/// </summary>
		ErrorCode WriteRecord (byte [] dataBytes, byte [] invalBytes);

		/// <summary>
		/// A time value in ns which corresponds to a record and its embedded values.
		/// </summary>
		ErrorCode SetTimeNs (Int64 timeStampNs);

		/// <summary>
		/// A time value in seconds which corresponds to a record and its embedded values.
		/// </summary>
		ErrorCode SetTimeSec (Double timeStampSec);

		/// <summary>
		/// Write value as string representing the raw value.
		/// </summary>
		ErrorCode WriteRawValue (IChannel channel, string value, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Write value as a byte array representing the raw value.
		/// </summary>
		ErrorCode WriteRawValue (IChannel channel, byte [] byteArray, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Write value as int64 number representing the raw value.
		/// </summary>
		ErrorCode WriteRawValue (IChannel channel, Int64 value, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Write value as double number representing the raw value.
		/// </summary>
		ErrorCode WriteRawValue (IChannel channel, double value, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Write value as string representing the physical value.
		/// </summary>
		ErrorCode WritePhysValue (IChannel channel, string value, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Write value as double number representing the physical value.
		/// </summary>
		ErrorCode WritePhysValue (IChannel channel, double value, [MarshalAs (UnmanagedType.U1)] bool isValid);
		
		/// <summary>
		/// Current time check mode for the written timestamps.
		/// </summary>
		TimeCheckMode GetTimeCheckMode ();

		/// <summary>
		/// Set the time check mode before writing so it applies to every record.
		/// </summary>
		ErrorCode SetTimeCheckMode (TimeCheckMode mode);

		/// <summary>
		/// Current flush check mode.
		/// </summary>
		FlushCheckMode GetFlushCheckMode ();

		/// <summary>
		/// Set the flush check mode before writing records.
		/// </summary>
		ErrorCode SetFlushCheckMode (FlushCheckMode mode);

		/// <summary>
		/// Overwrites dataBytes into the current record starting at offsetDataBytes.
		/// </summary>
		ErrorCode WritePartsOfRecord (UInt32 offsetDataBytes, byte [] dataBytes);
		/// <summary>
		/// Only bits set in maskDataBytes are taken over from dataBytes.
		/// </summary>
		ErrorCode WritePartsOfRecord (UInt32 offsetDataBytes, byte [] dataBytes, byte [] maskDataBytes);
		/// <summary>
		/// Also writes invalid bytes at their own offset.
		/// </summary>
		ErrorCode WritePartsOfRecord (UInt32 offsetDataBytes, byte [] dataBytes, UInt32 offsetInvalBytes, byte [] invalBytes);
		/// <summary>
		/// Data and invalid bytes each have their own mask, so the other bits of the record stay
		/// unchanged.
		/// </summary>
		ErrorCode WritePartsOfRecord (UInt32 offsetDataBytes, byte [] dataBytes, byte [] maskDataBytes, UInt32 offsetInvalBytes, byte [] invalBytes, byte [] maskInvalBytes);

		/// <summary>
		/// Write value as a system complex number.
		/// </summary>
		ErrorCode WriteComplexValueDouble (IChannel channel, Complex value, [MarshalAs (UnmanagedType.U1)] bool isValid);

		/// <summary>
		/// Write value as double complex number representing the raw value.
		/// </summary>
		ErrorCode WriteComplexValueDouble (IChannel channel, double re, double im, [MarshalAs (UnmanagedType.U1)] bool isValid);
	}

} // namespace Vector.Mdf4LibDotNet
