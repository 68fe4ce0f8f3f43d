namespace Vector.Mdf4LibDotNet
{
	using System;
	using System.Runtime.InteropServices;

	using System.Numerics;

	/// <summary>
	/// Interface for data reading and access
	/// </summary>
	public interface IDataPointer : IDisposable, IBase
	{
		/// <summary>
		/// <para>
		/// Attaches a DataPointer to the current thread.
		/// It must be attached to the thread before the IDataPointer interface is used.
		/// </para>
		/// <para>
		/// You MUST detach the DataPointer from the thread before you release the IDataPointer interface reference, otherwise a memory leak occurs!
		/// </para>
		/// </summary>
		ErrorCode AttachToCurrentThread ();

		/// <summary>
		/// Returns whether a DataPointer points to sorted data. 
		/// </summary>
		/// <returns>False if data were sorted without making a copy. This is the case if the MDF is unfinalized and only one data block exists. </returns>
		[return: MarshalAs (UnmanagedType.U1)]
		bool IsDataSorted ();

		/// <summary>
		/// Returns the record count of the data group.
		/// </summary>
		ulong GetRecordCount ();
		/// <summary>
		/// Overload that also reports through errorCode why the record count could not be read.
		/// </summary>
		ulong GetRecordCount (ref ErrorCode errorCode);

		/// <summary>
		/// The read mode affects string reads; the comments below give Decoded as the default.
		/// </summary>
		DataReadMode GetReadMode ();

		/// <summary>
		/// Set this before multi string reads, since the read mode decides the buffer size they
		/// need.
		/// </summary>
		ErrorCode SetReadMode (DataReadMode mode);

		/// <summary>
		/// Returns the current index position.
		/// </summary>
		long GetPos ();
		/// <summary>
		/// Overload that also reports through errorCode; a negative position cannot be told apart
		/// from a failure without it.
		/// </summary>
		long GetPos (ref ErrorCode errorCode);

		/// <summary>
		/// Set the index position
		/// </summary>
		ErrorCode SeekPos (ulong pos, SeekPosMode mode);

		/// <summary>
		/// Set the index position based on a time value in ns. By default the index
		/// position is positioned to the next best match which timestamp is less or equal the given timestamp.
		/// </summary>
		ErrorCode SeekTimeNs (long time, SeekTimeMode mode);

		/// <summary>
		/// Set the index position based on a time value in seconds. By default the index
		/// position is positioned to the next best match which timestamp is less or equal the given timestamp.
		/// </summary>
		ErrorCode SeekTimeSec (double time, SeekTimeMode mode);

		/// <summary>
		/// Returns the current time depending on the current index position in ns.
		/// </summary>
		long GetTimeNs ();
		/// <summary>
		/// The value is for the record at the current position; seek first to read another record.
		/// </summary>
		long GetTimeNs (ref ErrorCode errorCode);

		/// <summary>
		/// Returns the current time depending on the current index position in seconds.
		/// </summary>
		double GetTimeSec ();
		/// <summary>
		/// Seconds form of GetTimeNs, for the same record at the current position.
		/// </summary>
		double GetTimeSec (ref ErrorCode errorCode);

		/// <summary>
		/// Read single physical value
		/// </summary>
		double ReadPhysValueDouble (IChannel channel);
		/// <summary>
		/// isValid reports the record's invalid bit; the value may be meaningless when it is false.
		/// </summary>
		ErrorCode ReadPhysValueDouble (IChannel channel, ref double value, ref bool isValid);

		/// <summary>
		/// Read single physical value
		/// </summary>
		string ReadPhysValueString (IChannel channel);
		/// <summary>
		/// readSize caps the number of bytes read, which truncates long strings.
		/// </summary>
		string ReadPhysValueString (IChannel channel, uint readSize);
		/// <summary>
		/// actualSize receives the real length, so truncation can be detected by comparing it with
		/// readSize.
		/// </summary>
		ErrorCode ReadPhysValueString (IChannel channel, ref string stringBuffer, uint readSize, ref uint actualSize, ref bool isValid);

		/// <summary>
		/// Read value as double representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule.
		/// </summary>
		double ReadRawValueDouble (IChannel channel);
		/// <summary>
		/// isValid carries the invalid bit state, which the plain overload cannot report.
		/// </summary>
		ErrorCode ReadRawValueDouble (IChannel channel, ref double value, ref bool isValid);

		/// <summary>
		/// Read as 64-bit signed integer representing the raw value. The raw value is the source value stored in the MDF and NOT the physical value which may result from a conversion rule.
		/// </summary>
		Int64 ReadRawValueInt64 (IChannel channel);
		/// <summary>
		/// Int64 keeps integer raw values exact beyond the 2^53 limit of double.
		/// </summary>
		ErrorCode ReadRawValueInt64 (IChannel channel, ref Int64 value, ref bool isValid);

		/// <summary>
		/// Read as BYTE array representing the raw value. The raw value is the source value stored in the MDF and NOT the physical value which may result from a conversion rule.
		/// ReadSize is the byte size of the read value. It can be used to truncate strings and byte arrays. Default is no truncation.
		/// The Buffer size must be large enough to hold the complete raw value.
		/// </summary>
		byte [] ReadRawValueByteArray (IChannel channel);
		/// <summary>
		/// readSize truncates the byte array to that many bytes.
		/// </summary>
		byte [] ReadRawValueByteArray (IChannel channel, uint readSize);
		/// <summary>
		/// byteArray must hold the full raw value; actualSize receives the bytes actually written.
		/// </summary>
		ErrorCode ReadRawValueByteArray (IChannel channel, ref byte [] byteArray, uint readSize, ref uint actualSize, ref bool isValid);

		/// <summary>
		/// Read as string representing the raw value. The raw value is the source value stored in the MDF and NOT the physical value which may result from a conversion rule.
		/// ReadSize is the byte size of the read value. It can be used to truncate the string. Default is no truncation.
		/// The Buffer size must be large enough to hold the complete raw value.
		/// </summary>
		string ReadRawValueString (IChannel channel);
		/// <summary>
		/// readSize truncates the raw string to that many bytes.
		/// </summary>
		string ReadRawValueString (IChannel channel, uint readSize);
		/// <summary>
		/// stringBuffer must hold the full raw value; actualSize receives the length actually read.
		/// </summary>
		ErrorCode ReadRawValueString (IChannel channel, ref string stringBuffer, uint readSize, ref uint actualSize, ref bool isValid);

		/// <summary>
		/// Read multiple physical values. If DataReadMode is Decoded the string length must be large enough to hold the complete string.
		/// Default DataReadMode is Decoded. 
		/// </summary>
		double [] MultiReadPhysValueDouble (IChannel channel, uint arrayElements);
		/// <summary>
		/// Reads up to arrayElements values starting at the current position.
		/// </summary>
		ErrorCode MultiReadPhysValueDouble (IChannel channel, ref double [] valueArray, uint arrayElements);
		/// <summary>
		/// With interval 2, every second record is read; elementsRead can be below arrayElements
		/// near the end of the data.
		/// </summary>
		ErrorCode MultiReadPhysValueDouble (IChannel channel, ref double [] valueArray, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read multiple physical values. Each element of stringArray must have an element size in byte of stringSize. The element size includes the terminating \0.
		/// Therefore stringSize is required as input parameter in order to access each element within the stringArray.
		/// If DataReadMode is Decoded each element size must be large enough to hold the complete string.
		/// Default DataReadMode is Decoded. 
		/// </summary>
		string [] MultiReadPhysValueString (IChannel channel, uint arrayElements);
		/// <summary>
		/// Reads strings with the default element size.
		/// </summary>
		ErrorCode MultiReadPhysValueString (IChannel channel, ref string [] stringArray, uint arrayElements);
		/// <summary>
		/// stringSize is the per-element byte size including the terminating \0; dataSizeArray
		/// receives each element's real length.
		/// </summary>
		ErrorCode MultiReadPhysValueString (IChannel channel, ref string [] stringArray, uint arrayElements, uint stringSize, ref uint [] dataSizeArray, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read value as double representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		double [] MultiReadRawValueDouble (IChannel channel, uint arrayElements);
		/// <summary>
		/// Fills the caller's array starting at the current position.
		/// </summary>
		ErrorCode MultiReadRawValueDouble (IChannel channel, ref double [] valueArray, uint arrayElements);
		/// <summary>
		/// interval skips records between reads; elementsRead reports how many were filled.
		/// </summary>
		ErrorCode MultiReadRawValueDouble (IChannel channel, ref double [] valueArray, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read value as 64-bit signed integer representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		Int64 [] MultiReadRawValueInt64 (IChannel channel, uint arrayElements);
		/// <summary>
		/// Fills the caller's array starting at the current position.
		/// </summary>
		ErrorCode MultiReadRawValueInt64 (IChannel channel, ref Int64 [] valueArray, uint arrayElements);
		/// <summary>
		/// interval skips records between reads; elementsRead reports how many were filled.
		/// </summary>
		ErrorCode MultiReadRawValueInt64 (IChannel channel, ref Int64 [] valueArray, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read value as String representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		string [] MultiReadRawValueString (IChannel channel, uint arrayElements);
		/// <summary>
		/// Raw strings are read with the default element size.
		/// </summary>
		ErrorCode MultiReadRawValueString (IChannel channel, ref string [] stringArray, uint arrayElements);
		/// <summary>
		/// Same sizing rule as the physical string read: stringSize includes \0, and dataSizeArray
		/// receives the real lengths.
		/// </summary>
		ErrorCode MultiReadRawValueString (IChannel channel, ref string [] stringArray, uint arrayElements, uint stringSize, ref uint [] dataSizeArray, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read value as BYTE array representing the raw value. The raw value is the source value stored in the MDF and NOT
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		byte [][] MultiReadRawValueByteArray (IChannel channel, uint arrayElements);
		/// <summary>
		/// Each element of bufferArray receives one raw value.
		/// </summary>
		ErrorCode MultiReadRawValueByteArray (IChannel channel, ref byte [][] bufferArray, uint arrayElements);
		/// <summary>
		/// elementBufferSize is the size of each element buffer; dataSizeArray receives the used
		/// bytes per element.
		/// </summary>
		ErrorCode MultiReadRawValueByteArray (IChannel channel, ref byte [][] bufferArray, uint arrayElements, uint elementBufferSize, ref uint [] dataSizeArray, ref uint elementsRead, uint interval);

		/// <summary>
		/// Packs several raw byte values back to back into one stream of streamLength bytes.
		/// </summary>
		ErrorCode MultiReadRawValueByteArrayIntoStream (IChannel channel, ref byte [] byteStream, uint streamLength, uint maxElementsToRead);
		/// <summary>
		/// dataSizeArray gives each value's length so the packed stream can be split again; offset
		/// is where writing into byteStream starts.
		/// </summary>
		ErrorCode MultiReadRawValueByteArrayIntoStream (IChannel channel, ref byte [] byteStream, uint streamLength, uint maxElementsToRead, ref uint [] dataSizeArray, ref uint elementsRead, uint offset);

		/// <summary>
		/// Returns the invalid bit state of the passed channel
		/// </summary>
		/// <param name="channel">Pointer to a previously gotten DigitalChannel interface</param>
		[return: MarshalAs (UnmanagedType.U1)]
		bool GetInvalBitState (IChannel channel);
		/// <summary>
		/// Overload that also reports through errorCode, since false alone cannot tell a clear bit
		/// from a failed read.
		/// </summary>
		[return: MarshalAs (UnmanagedType.U1)]
		bool GetInvalBitState (IChannel channel, ref ErrorCode errorCode);

		/// <summary>
		/// Returns the invalidbit state of a given channel for multiple records. Elements can be skipped by specifying a value for interval.
		/// </summary>
		/// <param name="channel">Pointer to a previously gotten DigitalChannel interface</param>
		bool [] MultiReadInvalBitState (IChannel channel, uint arrayElements);
		/// <summary>
		/// stateArray must hold arrayElements entries.
		/// </summary>
		ErrorCode MultiReadInvalBitState (IChannel channel, ref bool [] stateArray, uint arrayElements);
		/// <summary>
		/// With interval, one bit state is read per skipped step; elementsRead reports the count.
		/// </summary>
		ErrorCode MultiReadInvalBitState (IChannel channel, ref bool [] stateArray, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Resets the read position to the first record.
		/// </summary>
		ErrorCode SeekFirst ();

		/// <summary>
		/// Increase Index position with step steps
		/// </summary>
		ErrorCode Inc (ulong steps);

		/// <summary>
		/// Compression type of the data being read.
		/// </summary>
		ZipType GetZipType ();
		/// <summary>
		/// Overload that also reports through errorCode why the compression type could not be read.
		/// </summary>
		ZipType GetZipType (ref ErrorCode errorCode);

		/// <summary>
		/// Read multiple time stamps and physical values. Elements can be skipped by specifying a value for interval.
		/// </summary>
		ErrorCode MultiReadTimeNsAndPhysValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref double [] valueArray, uint arrayElements);
		/// <summary>
		/// Both arrays receive the same number of entries, so index i is one time and value pair.
		/// </summary>
		ErrorCode MultiReadTimeNsAndPhysValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref double [] valueArray, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read multiple time stamps and physical values as strings. Each element of stringArray must have an element size in byte of stringSize. The element size includes the terminating \0.
		/// Elements can be skipped by specifying a value for interval.
		/// </summary>
		ErrorCode MultiReadTimeNsAndPhysValueString (IChannel channel, ref Int64 [] timeStampArrayNs, ref string [] stringArray, uint arrayElements);
		/// <summary>
		/// stringSize per element includes \0; timestamps and strings stay aligned by index.
		/// </summary>
		ErrorCode MultiReadTimeNsAndPhysValueString (IChannel channel, ref Int64 [] timeStampArrayNs, ref string [] stringArray, uint arrayElements, uint stringSize, ref uint [] dataSizeArray, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read multiple time stamps and value as double representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref double [] valueArray, uint arrayElements);
		/// <summary>
		/// Timestamps and values stay aligned by index.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref double [] valueArray, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read multiple time stamps and value as 64-bit signed integer representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueInt64 (IChannel channel, ref Int64 [] timeStampArrayNs, ref Int64 [] valueArray, uint arrayElements);
		/// <summary>
		/// Int64 variant keeps large integer raw values exact.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueInt64 (IChannel channel, ref Int64 [] timeStampArrayNs, ref Int64 [] valueArray, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read multiple time stamps and value as String representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueString (IChannel channel, ref Int64 [] timeStampArrayNs, ref string [] stringArray, uint arrayElements);
		/// <summary>
		/// Raw string variant follows the same stringSize rule.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueString (IChannel channel, ref Int64 [] timeStampArrayNs, ref string [] stringArray, uint arrayElements, uint stringSize, ref uint [] dataSizeArray, ref uint elementsRead, uint interval);

		/// <summary>
		/// Read multiple time stamps and value as BYTE array representing the raw value. The raw value is the source value stored in the MDF and NOT
		/// the physical value which may result from a conversion rule. Elements can be skipped by specifying a value for interval.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueByteArray (IChannel channel, ref Int64 [] timeStampArrayNs, ref byte [][] bufferArray, uint arrayElements);
		/// <summary>
		/// dataSizeArray receives the used bytes of each buffer.
		/// </summary>
		ErrorCode MultiReadTimeNsAndRawValueByteArray (IChannel channel, ref Int64 [] timeStampArrayNs, ref byte [][] bufferArray, uint arrayElements, uint elementBufferSize, ref uint [] dataSizeArray, ref uint elementsRead, uint interval);

		/// <summary>
		///  Read multiple physical values as double from multiple channels.
		/// </summary>
		double [][] MultiReadPhysValueDoubleOfMultipleChannels (IChannel [] channels, uint maxElementsToRead);
		/// <summary>
		/// Overload that also reports through errorCode; the outer array has one inner array per
		/// channel.
		/// </summary>
		double [][] MultiReadPhysValueDoubleOfMultipleChannels (IChannel [] channels, uint maxElementsToRead, ref ErrorCode errorCode);

		/// <summary>
		/// valueArrays has one inner array per channel, all sharing the single timestamp array.
		/// </summary>
		ErrorCode MultiReadPhysValueDoubleOfMultipleChannels (IChannel [] channels, ref Int64 [] timeStampArrayNs, ref double [][] valueArrays, uint arrayElements);
		/// <summary>
		/// interval skips records for all channels at once, so the channels stay aligned.
		/// </summary>
		ErrorCode MultiReadPhysValueDoubleOfMultipleChannels (IChannel [] channels, ref Int64 [] timeStampArrayNs, ref double [][] valueArrays, uint arrayElements, ref uint elementsRead, uint interval);
		/// <summary>
		///  Read multiple raw values as double from multiple channels.
		/// </summary>
		double [][] MultiReadRawValueDoubleOfMultipleChannels (IChannel [] channels, uint maxElementsToRead);
		/// <summary>
		/// Overload that also reports through errorCode; the outer array has one inner array per
		/// channel.
		/// </summary>
		double [][] MultiReadRawValueDoubleOfMultipleChannels (IChannel [] channels, uint maxElementsToRead, ref ErrorCode errorCode);

		/// <summary>
		/// Shared timestamps, one value array per channel.
		/// </summary>
		ErrorCode MultiReadRawValueDoubleOfMultipleChannels (IChannel [] channels, ref Int64 [] timeStampArrayNs, ref double [][] valueArrays, uint arrayElements);
		/// <summary>
		/// elementsRead is the same for all channels because they read the same records.
		/// </summary>
		ErrorCode MultiReadRawValueDoubleOfMultipleChannels (IChannel [] channels, ref Int64 [] timeStampArrayNs, ref double [][] valueArrays, uint arrayElements, ref uint elementsRead, uint interval);

		/// <summary>
		/// Verification method
		/// </summary>
		ErrorCode CanReadChannelValueAsPhysDouble (IChannel channel, UInt32 options);
		/// <summary>
		/// Typed flags form of the UInt32 options above.
		/// </summary>
		ErrorCode CanReadChannelValueAsPhysDouble (IChannel channel, CanReadChannelValueFlags options);

		/// <summary>
		/// Read a specific range of bytes of a record
		/// </summary>
		byte [] ReadDataBytesOfRecord (UInt32 offset, UInt32 count, ref ErrorCode errorCode);
		/// <summary>
		/// byteArray receives count bytes starting at offset of the current record.
		/// </summary>
		ErrorCode ReadDataBytesOfRecord (UInt32 offset, UInt32 count, ref byte [] byteArray);

		/// <summary>
		/// Read a specific range of bytes of a record
		/// </summary>
		byte [] ReadInvalBytesOfRecord (UInt32 offset, UInt32 count);
		/// <summary>
		/// Reads invalid bit bytes instead of data bytes.
		/// </summary>
		byte [] ReadInvalBytesOfRecord (UInt32 offset, UInt32 count, ref ErrorCode errorCode);
		/// <summary>
		/// Fills a caller-provided array instead of returning a new one.
		/// </summary>
		ErrorCode ReadInvalBytesOfRecord (UInt32 offset, UInt32 count, ref byte [] byteArray);

		/// <summary>
		/// Read multiple byte arrays intoStreams from multiple channels.
		/// </summary>
		byte [][] MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams (IChannel [] channels, UInt32 [] streamLengths, UInt32 maxElementsToRead, ref ErrorCode errorCode);
		/// <summary>
		/// streamLengths gives the size of each channel's stream, indexed like channels.
		/// </summary>
		ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams (IChannel [] channels, ref byte [][] bufferArrays, UInt32 [] streamLengths, UInt32 maxElementsToRead);
		/// <summary>
		/// dataSizeArrays gives per-channel, per-value lengths, so each stream can be split again.
		/// </summary>
		ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams (IChannel [] channels, ref long [] timeStampArrayNs, ref byte [][] bufferArrays, UInt32 [] streamLengths, UInt32 maxElementsToRead, ref UInt32 elementsRead, ref uint [][] dataSizeArrays);
		/// <summary>
		/// restrictBytesPerValue and offsetPerValue cut each value down to a byte window, indexed
		/// per channel.
		/// </summary>
		ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams (IChannel [] channels, ref long [] timeStampArrayNs, ref byte [][] bufferArrays, UInt32 [] streamLengths, UInt32 maxElementsToRead, ref UInt32 elementsRead, ref uint [][] dataSizeArrays, UInt32 [] restrictBytesPerValue, UInt32 [] offsetPerValue);

		/// <summary>
		/// Read a a specific range of bytes of a record for multiple records
		/// </summary>
		byte [] MultiReadDataBytesOfRecordIntoStream (UInt32 start, UInt32 count, UInt32 maxElementsToRead);
		/// <summary>
		/// Overload that also reports through errorCode; it returns count bytes per record for up
		/// to maxElementsToRead records.
		/// </summary>
		byte [] MultiReadDataBytesOfRecordIntoStream (UInt32 start, UInt32 count, UInt32 maxElementsToRead, ref ErrorCode errorCode);

		/// <summary>
		/// The stream holds count bytes per record back to back; streamLength must cover count
		/// times maxElementsToRead, e.g. 8 bytes for 100 records needs 800.
		/// </summary>
		ErrorCode MultiReadDataBytesOfRecordIntoStream (UInt32 start, UInt32 count, ref byte [] byteStream, UInt32 streamLength, UInt32 maxElementsToRead);
		/// <summary>
		/// elementsRead tells how many records were actually copied.
		/// </summary>
		ErrorCode MultiReadDataBytesOfRecordIntoStream (UInt32 start, UInt32 count, ref byte [] byteStream, UInt32 streamLength, UInt32 maxElementsToRead, ref UInt32 elementsRead);
		/// <summary>
		/// offset is the write position inside byteStream, so several calls can append into one
		/// buffer.
		/// </summary>
		ErrorCode MultiReadDataBytesOfRecordIntoStream (UInt32 start, UInt32 count, ref byte [] byteStream, UInt32 streamLength, UInt32 maxElementsToRead, ref UInt32 elementsRead, UInt32 offset);

		/// <summary>
		/// Read a a specific range of bytes of a record for multiple records
		/// </summary>
		byte [] MultiReadInvalBytesOfRecordIntoStream (UInt32 start, UInt32 count, UInt32 maxElementsToRead);
		/// <summary>
		/// Invalid-bit variant of the data bytes stream read above, plus an error code.
		/// </summary>
		byte [] MultiReadInvalBytesOfRecordIntoStream (UInt32 start, UInt32 count, UInt32 maxElementsToRead, ref ErrorCode errorCode);

		/// <summary>
		/// Same layout as the data stream: count bytes per record back to back.
		/// </summary>
		ErrorCode MultiReadInvalBytesOfRecordIntoStream (UInt32 start, UInt32 count, ref byte [] byteStream, UInt32 streamLength, UInt32 maxElementsToRead);
		/// <summary>
		/// elementsRead tells how many records were copied.
		/// </summary>
		ErrorCode MultiReadInvalBytesOfRecordIntoStream (UInt32 start, UInt32 count, ref byte [] byteStream, UInt32 streamLength, UInt32 maxElementsToRead, ref UInt32 elementsRead);
		/// <summary>
		/// offset is the write position inside byteStream.
		/// </summary>
		ErrorCode MultiReadInvalBytesOfRecordIntoStream (UInt32 start, UInt32 count, ref byte [] byteStream, UInt32 streamLength, UInt32 maxElementsToRead, ref UInt32 elementsRead, UInt32 offset);

		/// <summary>
		/// Read complex value as double representing the raw value. The raw value is the source value stored in the MDF and NOT
		/// the physical value which may result from a conversion rule.
		/// </summary>
		Complex ReadComplexValueDouble (IChannel channel);
		/// <summary>
		/// Overload that also reports through errorCode why the complex value could not be read.
		/// </summary>
		Complex ReadComplexValueDouble (IChannel channel, ref ErrorCode errorCode);

		/// <summary>
		/// Real and imaginary parts are returned separately, without System.Numerics.Complex.
		/// </summary>
		ErrorCode ReadComplexValueDouble (IChannel channel, ref double valueRe, ref double valueIm);
		/// <summary>
		/// isValid additionally receives the invalid bit state.
		/// </summary>
		ErrorCode ReadComplexValueDouble (IChannel channel, ref double valueRe, ref double valueIm, ref bool isValid);

		/// <summary>
		/// Read multiple time stamps and complex value as double representing the raw value. The raw value is the source value stored in the MDF and NOT 
		/// the physical value which may result from a conversion rule. Redoces the 
		/// value of elementsRead to the number of elements read.
		/// Elements can be skipped by specifying a value for interval.
		/// </summary>
		ErrorCode MultiReadTimeNsAndComplexValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref Complex [] valueArray, UInt32 arrayElements);
		/// <summary>
		/// elementsRead receives the number of elements actually read.
		/// </summary>
		ErrorCode MultiReadTimeNsAndComplexValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref Complex [] valueArray, UInt32 arrayElements, ref UInt32 elementsRead);
		/// <summary>
		/// interval skips records between reads.
		/// </summary>
		ErrorCode MultiReadTimeNsAndComplexValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref Complex [] valueArray, UInt32 arrayElements, ref UInt32 elementsRead, UInt32 interval);

		/// <summary>
		/// Split arrays for real and imaginary parts, aligned by index with the timestamps.
		/// </summary>
		ErrorCode MultiReadTimeNsAndComplexValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref double [] valueArrayRe, ref double [] valueArrayIm, UInt32 arrayElements);
		/// <summary>
		/// elementsRead receives the number of elements actually read.
		/// </summary>
		ErrorCode MultiReadTimeNsAndComplexValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref double [] valueArrayRe, ref double [] valueArrayIm, UInt32 arrayElements, ref UInt32 elementsRead);
		/// <summary>
		/// interval skips records between reads.
		/// </summary>
		ErrorCode MultiReadTimeNsAndComplexValueDouble (IChannel channel, ref Int64 [] timeStampArrayNs, ref double [] valueArrayRe, ref double [] valueArrayIm, UInt32 arrayElements, ref UInt32 elementsRead, UInt32 interval);

		/// <summary>
		/// Read event
		/// </summary>
		IEvent ReadEvent (IChannel channel);
		/// <summary>
		/// isValid receives the invalid bit state of the event value.
		/// </summary>
		IEvent ReadEvent (IChannel channel, ref bool isValid);
		/// <summary>
		/// options adjust how the event is read.
		/// </summary>
		IEvent ReadEvent (IChannel channel, ref bool isValid, ReadEventOptionsFlags options);
		/// <summary>
		/// Overload that also reports through errorCode why the event could not be read.
		/// </summary>
		IEvent ReadEvent (IChannel channel, ref bool isValid, ReadEventOptionsFlags options, ref ErrorCode errorCode);
	}
} // namespace Vector.Mdf4LibDotNet
