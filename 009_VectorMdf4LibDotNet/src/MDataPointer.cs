/*
 * Wraps a native MDF4Lib data pointer behind the managed IDataPointer interface, so callers can
 * read channel values, invalidation bits, raw record bytes and events. Nearly every public method
 * here is a convenience overload: it fills in default arguments (an interval of 1, a readSize or
 * stringSize of 0, null output arrays, discarded counters) and forwards to a fuller overload of
 * this partial class. Where the forwarded call reports a status or validity flag, the short
 * overloads either drop it or turn it into a null, zero or Complex.Zero result. The only state is
 * the native pointer, which GetPtr exposes and Dispose releases through InternalDispose.
 */
namespace Vector.Mdf4LibDotNet
{
    using System;
    using System.Numerics;
    using System.Runtime.ExceptionServices;
    unsafe internal sealed partial class MDataPointer : MBase, IDataPointer
    {
        /// <summary>
        /// Native interface pointer that the rest of the class reads through. It starts as null, so
        /// GetPtr returns IntPtr.Zero until something assigns it.
        /// </summary>
        private MDF4Lib.IDataPointer* m_pInterface = null;
    
        /// <summary>
        /// Single release path for native resources. Both Dispose overloads funnel into it, and it
        /// forwards to InternalDisposeInd.
        /// </summary>
        private void InternalDispose()
        {
            InternalDisposeInd();
        }
    
        #region System functions
            
        /// <summary>
        /// Hands the raw native pointer to managed callers as an IntPtr, for example when another
        /// wrapper must pass this object back to native code. The IntPtr is only a copy of the
        /// address and does not keep the native object alive.
        /// </summary>
        public override System.IntPtr GetPtr()
        {
            System.IntPtr managedPtr = new System.IntPtr(this.m_pInterface);
            return managedPtr;
        }
    
        #endregion
    
        #region IDataPointer implementation
    
        /// <summary>
        /// The status this overload passes is discarded, so a failed read cannot be told apart from
        /// a cleared bit. Use the overload that takes a ref ErrorCode when that difference matters.
        /// </summary>
        public bool GetInvalBitState(IChannel channel)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return this.GetInvalBitState(channel, ref eStatus);
        }
    
        /// <summary>
        /// Reads with an interval of 1 and discards the element count and status. The array the
        /// forwarded call places in stateArray is returned, and it stays null if that call never
        /// assigns it.
        /// </summary>
        public bool[] MultiReadInvalBitState(IChannel channel, UInt32 arrayElements)
        {
            bool[] stateArray = null;
            UInt32 elementsRead = 0;
            this.MultiReadInvalBitState(channel, ref stateArray, arrayElements, ref elementsRead, 1);
            return stateArray;
        }
    
        /// <summary>
        /// Lets the caller supply or receive the array and see the status, while the element count
        /// is dropped and the interval is fixed at 1.
        /// </summary>
        public ErrorCode MultiReadInvalBitState(IChannel channel, ref bool[] stateArray, UInt32 arrayElements)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadInvalBitState(channel, ref stateArray, arrayElements, ref elementsRead, 1);
        }
    
        /// <summary>
        /// Returns the compression type and ignores the status the forwarded overload writes back.
        /// </summary>
        public ZipType GetZipType()
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return this.GetZipType(ref eStatus);
        }
    
        /// <summary>
        /// Both the validity flag and the status are ignored. The result is whatever the forwarded
        /// call left in value, starting from 0, so an invalid sample can show up as 0 or as a
        /// stale-looking number.
        /// </summary>
        public Double ReadPhysValueDouble(IChannel channel)
        {
            Double value = 0;
            Boolean isValid = false;
            this.ReadPhysValueDouble(channel, ref value, ref isValid);
            return value;
        }
    
        /// <summary>
        /// Same pattern as ReadPhysValueDouble, but it asks for the unconverted raw value.
        /// </summary>
        public Double ReadRawValueDouble(IChannel channel)
        {
            Double value = 0;
            Boolean isValid = false;
            this.ReadRawValueDouble(channel, ref value, ref isValid);
            return value;
        }
    
        /// <summary>
        /// Shared worker behind the simple string readers, where phys selects the physical or the
        /// raw representation. It returns a string only when the sample is valid and the status is
        /// eOK or eInputBufferTooSmall. Any other status, or an invalid sample, gives null.
        /// </summary>
        public string ReadValueString(IChannel channel, UInt32 readSize, bool phys)
        {
            string ret;
            bool isValid = false;
            UInt32 dataSize = 0;
            string valueStr = null;
    
            ErrorCode res = this.ReadValueString(channel, ref valueStr, readSize, ref dataSize, ref isValid, phys);
                    
            // An invalid sample gives null whatever the status was, so the caller never receives a
            // string for a value whose invalidation bit is set.
            if (isValid)
            {
                // eInputBufferTooSmall is accepted on purpose. A string shortened to readSize is
                // still returned, and the caller cannot see that it was shortened because dataSize
                // is not passed back.
                if (res == ErrorCode.eOK || res == ErrorCode.eInputBufferTooSmall)
                {
                    ret = valueStr;
                }
                else
                {
                    ret = null;
                }
            }
            else
            {
                ret = null;
            }
                
            return ret;
        }
    
        /// <summary>
        /// Forwards with phys set to true and keeps all out-parameters visible, so the caller can
        /// compare actualSize with readSize to detect shortening.
        /// </summary>
        public ErrorCode ReadPhysValueString(IChannel channel, ref string stringBuffer, UInt32 readSize, ref UInt32 actualSize, ref bool isValid)
        {
            return this.ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, true);
        }
    
        /// <summary>
        /// Passes a readSize of 0 to the shared worker.
        /// </summary>
        public string ReadPhysValueString(IChannel channel)
        {
            return ReadValueString(channel, 0, true);
        }
    
        /// <summary>
        /// Lets the caller cap the read at readSize. A result the native side reports as too large
        /// still comes back, shortened, rather than as null.
        /// </summary>
        public string ReadPhysValueString(IChannel channel, UInt32 readSize)
        {
            return ReadValueString(channel, readSize, true);
        }
    
        /// <summary>
        /// Raw counterpart of the five-argument ReadPhysValueString: phys is false and every
        /// out-parameter stays visible.
        /// </summary>
        public ErrorCode ReadRawValueString(IChannel channel, ref string stringBuffer, UInt32 readSize, ref UInt32 actualSize, ref bool isValid)
        {
            return this.ReadValueString(channel, ref stringBuffer, readSize, ref actualSize, ref isValid, false);
        }
    
        /// <summary>
        /// Passes a readSize of 0 to the shared worker with phys set to false.
        /// </summary>
        public string ReadRawValueString(IChannel channel)
        {
            return ReadValueString(channel, 0, false);
        }
    
        /// <summary>
        /// Raw counterpart of the readSize overload, with the same rules for truncation and null.
        /// </summary>
        public string ReadRawValueString(IChannel channel, UInt32 readSize)
        {
            return ReadValueString(channel, readSize, false);
        }
    
        /// <summary>
        /// Ignores the validity flag and the status, so 0 or a value left by the forwarded call
        /// comes back even for an invalid sample.
        /// </summary>
        public Int64 ReadRawValueInt64(IChannel channel)
        {
            Int64 value = 0;
            Boolean isValid = false;
            this.ReadRawValueInt64(channel, ref value, ref isValid);
            return value;
        }
    
        /// <summary>
        /// Forwards with a readSize of 0.
        /// </summary>
        public byte[] ReadRawValueByteArray(IChannel channel)
        {
            return ReadRawValueByteArray(channel, 0); 
        }
    
        /// <summary>
        /// Mirrors ReadValueString for byte arrays. The buffer is returned only for a valid sample
        /// whose status is eOK or eInputBufferTooSmall, so a shortened buffer can come back, and
        /// any other outcome yields null.
        /// </summary>
        public byte[] ReadRawValueByteArray(IChannel channel, UInt32 readSize)
        {
            byte[] ret;
            bool isValid = false;
            UInt32 dataSize = 0;
            byte[] byteArrayBuffer = null;
    
            ErrorCode res = this.ReadRawValueByteArray(channel, ref byteArrayBuffer, readSize, ref dataSize, ref isValid);
                    
            if (isValid)
            {
                if (res == ErrorCode.eOK || res == ErrorCode.eInputBufferTooSmall)
                {
                    ret = byteArrayBuffer;
                }
                else
                {
                    ret = null;
                }
            }
            else
            {
                ret = null;
            }
                
            return ret;
        }
    
        /// <summary>
        /// Physical-value bulk read that keeps the caller's interval and element counter. It
        /// forwards to MultiReadValueDouble with the phys flag set to true.
        /// </summary>
        public ErrorCode MultiReadPhysValueDouble(IChannel channel, ref Double[] valueArray, UInt32 arrayElements, ref UInt32 elementsRead, UInt32 interval)
        {
            return this.MultiReadValueDouble(channel, ref valueArray, arrayElements, ref elementsRead, interval, true);
        }
    
        /// <summary>
        /// Uses an interval of 1 and discards elementsRead. The caller therefore cannot tell how
        /// many leading entries of valueArray were filled.
        /// </summary>
        public ErrorCode MultiReadPhysValueDouble(IChannel channel, ref Double[] valueArray, UInt32 arrayElements)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadValueDouble(channel, ref valueArray, arrayElements, ref elementsRead, 1, true);
        }
    
        /// <summary>
        /// Array-returning form: it starts from a null array and returns what the forwarded call
        /// stored, ignoring the status. A failure can show up as null or as a partly filled array.
        /// </summary>
        public Double[] MultiReadPhysValueDouble(IChannel channel, UInt32 arrayElements)
        {
            Double[] valueArray = null;
            UInt32 elementsRead = 0;
            this.MultiReadValueDouble(channel, ref valueArray, arrayElements, ref elementsRead, 1, true);
            return valueArray;
        }
    
        /// <summary>
        /// Raw-value bulk read: identical forwarding to the physical version, but with the phys
        /// flag set to false.
        /// </summary>
        public ErrorCode MultiReadRawValueDouble(IChannel channel, ref Double[] valueArray, UInt32 arrayElements, ref UInt32 elementsRead, UInt32 interval)
        {
            return this.MultiReadValueDouble(channel, ref valueArray, arrayElements, ref elementsRead, interval, false);
        }
    
        /// <summary>
        /// Raw counterpart of the array-returning physical reader, with the same null-or-partial
        /// outcome on failure.
        /// </summary>
        public Double[] MultiReadRawValueDouble(IChannel channel, UInt32 arrayElements)
        {
            Double[] valueArray = null;
            UInt32 elementsRead = 0;
            this.MultiReadValueDouble(channel, ref valueArray, arrayElements, ref elementsRead, 1, false);
            return valueArray;
        }
    
        /// <summary>
        /// Raw counterpart that keeps the status but drops elementsRead.
        /// </summary>
        public ErrorCode MultiReadRawValueDouble(IChannel channel, ref Double[] valueArray, UInt32 arrayElements)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadValueDouble(channel, ref valueArray, arrayElements, ref elementsRead, 1, false);
        }
    
        /// <summary>
        /// Full-control physical string bulk read. stringSize, dataSizeArray and elementsRead let
        /// the caller find out how long each string was and how many were read.
        /// </summary>
        public ErrorCode MultiReadPhysValueString(IChannel channel, ref string[] stringArray, UInt32 arrayElements, UInt32 stringSize, ref UInt32[] dataSizeArray, ref UInt32 elementsRead, UInt32 interval) 
        {
            return this.MultiReadValueStringIntern(channel, ref stringArray, arrayElements, stringSize, ref dataSizeArray, ref elementsRead, interval, true);
        }

        /// <summary>
        /// Passes 0 as stringSize and 1 as interval, and throws away the per-element sizes and the
        /// count.
        /// </summary>
        public ErrorCode MultiReadPhysValueString(IChannel channel, ref String[] stringArray, UInt32 arrayElements) 
        {
            UInt32[] dataSizeArray_ = null;
            UInt32 elementsRead_ = 0;
            return this.MultiReadValueStringIntern(channel, ref stringArray, arrayElements, 0, ref dataSizeArray_, ref elementsRead_, 1, true);
        }

        /// <summary>
        /// Array-returning form; the status is discarded, so callers should check the result for
        /// null.
        /// </summary>
        public String[] MultiReadPhysValueString(IChannel channel, UInt32 arrayElements)
        {
            string[] stringArray = null;
            UInt32[] dataSizeArray_ = null;
            UInt32 elementsRead_ = 0;
            this.MultiReadValueStringIntern(channel, ref stringArray, arrayElements, 0, ref dataSizeArray_, ref elementsRead_, 1, true);
            return stringArray;
        }

        /// <summary>
        /// Raw counterpart of the full-control string reader, forwarding with the phys flag set to
        /// false.
        /// </summary>
        public ErrorCode MultiReadRawValueString(IChannel channel, ref string[] stringArray, UInt32 arrayElements, UInt32 stringSize, ref UInt32[] dataSizeArray, ref UInt32 elementsRead, UInt32 interval) 
        {
            return this.MultiReadValueStringIntern(channel, ref stringArray, arrayElements, stringSize, ref dataSizeArray, ref elementsRead, interval, false);
        }

        /// <summary>
        /// Raw array-returning form with the same defaults (stringSize 0, interval 1) and the
        /// status discarded.
        /// </summary>
        public String[] MultiReadRawValueString(IChannel channel, UInt32 arrayElements)
        {
            string[] stringArray = null;
            UInt32[] dataSizeArray_ = null;
            UInt32 elementsRead_ = 0;
            this.MultiReadValueStringIntern(channel, ref stringArray, arrayElements, 0, ref dataSizeArray_, ref elementsRead_, 1, false);
            return stringArray;
        }

        /// <summary>
        /// Raw form that returns the status but discards the sizes and the count.
        /// </summary>
        public ErrorCode MultiReadRawValueString(IChannel channel, ref String[] stringArray, UInt32 arrayElements)
        {
            UInt32[] dataSize_ = null;
            UInt32 elementsRead_ = 0;
            return this.MultiReadValueStringIntern(channel, ref stringArray, arrayElements, 0, ref dataSize_, ref elementsRead_, 1, false);
        }

        /// <summary>
        /// Returns the array the forwarded call assigns. It stays null if nothing is assigned, and
        /// the status is ignored.
        /// </summary>
        public long[] MultiReadRawValueInt64(IChannel channel, uint arrayElements)
        {
            Int64[] valueArray = null;
            UInt32 elementsRead = 0;
            this.MultiReadRawValueInt64(channel, ref valueArray, arrayElements, ref elementsRead, 1);
            return valueArray;
        }

        /// <summary>
        /// Keeps the status, fixes the interval at 1 and drops elementsRead.
        /// </summary>
        public ErrorCode MultiReadRawValueInt64(IChannel channel, ref long[] valueArray, uint arrayElements)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadRawValueInt64(channel, ref valueArray, arrayElements, ref elementsRead, 1);
        }

        /// <summary>
        /// Each element becomes its own byte[] in the jagged result. The per-element sizes and the
        /// count are dropped, and the per-element size argument is 0.
        /// </summary>
        public byte[][] MultiReadRawValueByteArray(IChannel channel, uint arrayElements) 
        {
            UInt32[] dataSizeArray = null;
            byte[][] byteArrayBufferArray = null;
            UInt32 elementsRead = 0;
            this.MultiReadRawValueByteArray(channel, ref byteArrayBufferArray,arrayElements, 0, ref dataSizeArray, ref elementsRead, 1);
            return byteArrayBufferArray;
        }

        /// <summary>
        /// Same as the array-returning form, but the caller owns the reference and sees the status.
        /// </summary>
        public ErrorCode MultiReadRawValueByteArray(IChannel channel, ref byte[][] bufferArray, uint arrayElements) 
        {
            UInt32[] dataSizeArray = null;
            UInt32 elementsRead = 0;
            return this.MultiReadRawValueByteArray(channel, ref bufferArray, arrayElements, 0, ref dataSizeArray, ref elementsRead, 1);
        }

        /// <summary>
        /// Packs consecutive elements into one caller-provided byte stream of streamLength bytes.
        /// The per-element sizes and the count are discarded, and the trailing argument is 0, so
        /// the caller cannot split the stream back into elements from this call alone.
        /// </summary>
        public ErrorCode MultiReadRawValueByteArrayIntoStream(IChannel channel, ref byte[] byteStream, UInt32 streamLength, UInt32 maxElementsToRead)
        {
            UInt32[] dataSizeArray = null;
            UInt32 elementsRead = 0;
            return MultiReadRawValueByteArrayIntoStream(channel, ref byteStream, streamLength, maxElementsToRead, ref dataSizeArray, ref elementsRead, 0);
        }
    
        /// <summary>
        /// Reads timestamps in nanoseconds alongside physical values into two parallel arrays.
        /// Index i of timeStampArrayNs belongs to index i of valueArray.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndPhysValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref Double[] valueArray, UInt32 arrayElements, ref UInt32 elementsRead, UInt32 interval) 
        {
            return this.MultiReadTimeNsAndValueDouble(channel, ref timeStampArrayNs, ref valueArray, arrayElements, ref elementsRead, interval, true);
        }
    
        /// <summary>
        /// Uses an interval of 1 and drops elementsRead.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndPhysValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref Double[] valueArray, UInt32 arrayElements) 
        {
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndValueDouble(channel, ref timeStampArrayNs, ref valueArray, arrayElements, ref elementsRead, 1, true);
        }
    
        /// <summary>
        /// Raw counterpart of the timestamped double reader, forwarding with the phys flag set to
        /// false.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndRawValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref Double[] valueArray, UInt32 arrayElements, ref UInt32 elementsRead, UInt32 interval) 
        {
            return this.MultiReadTimeNsAndValueDouble(channel, ref timeStampArrayNs, ref valueArray, arrayElements, ref elementsRead, interval, false);
        }
    
        /// <summary>
        /// Raw counterpart with an interval of 1 and no element count.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndRawValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref Double[] valueArray, UInt32 arrayElements) 
        {
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndValueDouble(channel, ref timeStampArrayNs, ref valueArray, arrayElements, ref elementsRead, 1, false);
        }

        /// <summary>
        /// Interval 1, element count discarded; the timestamps and raw integers fill the two ref
        /// arrays in parallel.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndRawValueInt64(IChannel channel, ref Int64[] timeStampArrayNs, ref Int64[] valueArray, UInt32 arrayElements)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndRawValueInt64(channel, ref timeStampArrayNs, ref valueArray, arrayElements, ref elementsRead, 1);
        }

        /// <summary>
        /// Timestamped physical string read that keeps every out-parameter. This lets the caller
        /// match sizes to strings and bound the loop by elementsRead.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndPhysValueString(IChannel channel, ref Int64[] timeStampArrayNs, ref string[] stringArray, UInt32 arrayElements, UInt32 stringSize, ref UInt32[] dataSizeArray, ref UInt32 elementsRead, UInt32 interval) 
        {
            return this.MultiReadTimeNsAndValueString(channel, ref timeStampArrayNs, ref stringArray, arrayElements, stringSize, ref dataSizeArray, ref elementsRead, interval, true);
        }
    
        /// <summary>
        /// Passes 0 as stringSize and 1 as interval, and discards the sizes and the count.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndPhysValueString(IChannel channel, ref Int64[] timeStampArrayNs, ref String[] stringArray, UInt32 arrayElements) 
        {
            UInt32[] dataSizeArray = null;
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndValueString(channel, ref timeStampArrayNs, ref stringArray, arrayElements, 0, ref dataSizeArray, ref elementsRead, 1, true);
        }
    
        /// <summary>
        /// Raw counterpart of the full timestamped string reader, forwarding with the phys flag set
        /// to false.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndRawValueString(IChannel channel, ref Int64[] timeStampArrayNs, ref string[] stringArray, UInt32 arrayElements, UInt32 stringSize, ref UInt32[] dataSizeArray, ref UInt32 elementsRead, UInt32 interval) 
        {
            return this.MultiReadTimeNsAndValueString(channel, ref timeStampArrayNs, ref stringArray, arrayElements, stringSize, ref dataSizeArray, ref elementsRead, interval, false);
        }
    
        /// <summary>
        /// Raw counterpart with the same defaults as the short physical version.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndRawValueString(IChannel channel, ref Int64[] timeStampArrayNs, ref string[] stringArray, UInt32 arrayElements) 
        {
            UInt32[] dataSizeArray = null;
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndValueString(channel, ref timeStampArrayNs, ref stringArray, arrayElements, 0, ref dataSizeArray, ref elementsRead, 1, false);
        }
    
        /// <summary>
        /// Uses 0 as the per-element size and 1 as the interval, and discards the sizes and the
        /// count.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndRawValueByteArray(IChannel channel, ref Int64[] timeStampArrayNs, ref byte[][] bufferArray, UInt32 arrayElements) 
        {
            UInt32[] dataSizeArray = null;
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndRawValueByteArray(channel, ref timeStampArrayNs, ref bufferArray, arrayElements, 0, ref dataSizeArray, ref elementsRead, 1);
        }
        
        /// <summary>
        /// Discards the status. Since the inner overload returns null for most failures, a null
        /// result is the only sign that something went wrong.
        /// </summary>
        public Double[][] MultiReadPhysValueDoubleOfMultipleChannels(IChannel[] channels, UInt32 maxElementsToRead)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return MultiReadPhysValueDoubleOfMultipleChannels(channels, maxElementsToRead, ref eStatus);
        }
    
        /// <summary>
        /// Reads several channels in one pass and discards the shared timestamps. The arrays are
        /// returned for eOK and also for eReachedEndOfData, so a read that hits the end of the data
        /// still delivers whatever was read. Every other status yields null, and the status itself
        /// is written to errorCode in all cases.
        /// </summary>
        public Double[][] MultiReadPhysValueDoubleOfMultipleChannels(IChannel[] channels, UInt32 maxElementsToRead, ref ErrorCode errorCode)
        {
            Double[][] valueArrays = null;
            ErrorCode eStatus;
            UInt32 elementsRead = 0;
            Int64[] timeStampArrayNs = null;

            eStatus = this.MultiReadPhysValueDoubleOfMultipleChannels(channels, ref timeStampArrayNs, ref valueArrays, maxElementsToRead, ref elementsRead, 1);

            errorCode = eStatus;

            // eReachedEndOfData counts as success here. A final short batch is therefore not
            // thrown away, but callers must stop looping on that code instead of treating it as an
            // error.
            if (eStatus != ErrorCode.eOK && eStatus != ErrorCode.eReachedEndOfData)
                return null;

            return valueArrays;
        }
    
        /// <summary>
        /// Keeps the shared timestamp array and the per-channel value arrays, while fixing the
        /// interval at 1 and dropping elementsRead.
        /// </summary>
        public ErrorCode MultiReadPhysValueDoubleOfMultipleChannels(IChannel[] channels, ref Int64[] timeStampArrayNs, ref Double[][] valueArrays, UInt32 arrayElements) 
        {
            UInt32 elementsRead = 0;
            return this.MultiReadPhysValueDoubleOfMultipleChannels(channels, ref timeStampArrayNs, ref valueArrays, arrayElements, ref elementsRead, 1);
        }
    
        /// <summary>
        /// Raw counterpart of the two-argument multi-channel reader; null is the only sign of
        /// failure.
        /// </summary>
        public Double[][] MultiReadRawValueDoubleOfMultipleChannels(IChannel[] channels, UInt32 maxElementsToRead)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return MultiReadRawValueDoubleOfMultipleChannels(channels, maxElementsToRead, ref eStatus);
        }
    
        /// <summary>
        /// Same rules as the physical multi-channel reader: arrays come back on eOK or
        /// eReachedEndOfData, null otherwise, and the status always lands in errorCode.
        /// </summary>
        public Double[][] MultiReadRawValueDoubleOfMultipleChannels(IChannel[] channels, UInt32 maxElementsToRead, ref ErrorCode errorCode)
        {
            Double[][] valueArrays = null;
            ErrorCode eStatus;
            UInt32 elementsRead = 0;
            Int64[] timeStampArrayNs = null;

            eStatus = this.MultiReadRawValueDoubleOfMultipleChannels(channels, ref timeStampArrayNs, ref valueArrays, maxElementsToRead, ref elementsRead, 1);

            errorCode = eStatus;

            if (eStatus != ErrorCode.eOK && eStatus != ErrorCode.eReachedEndOfData)
                return null;

            return valueArrays;
        }
    
        /// <summary>
        /// Raw counterpart that keeps timestamps and arrays, with an interval of 1.
        /// </summary>
        public ErrorCode MultiReadRawValueDoubleOfMultipleChannels(IChannel[] channels, ref Int64[] timeStampArrayNs, ref Double[][] valueArrays, UInt32 arrayElements) 
        {
            UInt32 elementsRead = 0;
            return this.MultiReadRawValueDoubleOfMultipleChannels(channels, ref timeStampArrayNs, ref valueArrays, arrayElements, ref elementsRead, 1);
        }

        /// <summary>
        /// The flags enum is cast to uint so the overload that takes the numeric option mask can be
        /// called. Combined flags pass through as their bitwise OR.
        /// </summary>
        public ErrorCode CanReadChannelValueAsPhysDouble(IChannel channel, CanReadChannelValueFlags options)
        {
            return this.CanReadChannelValueAsPhysDouble(channel, (uint)options);
        }

        /// <summary>
        /// Status discarded; see the three-argument overload for how the result is produced.
        /// </summary>
        public byte[] ReadDataBytesOfRecord(uint offset, uint count)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return ReadDataBytesOfRecord(offset, count, ref eStatus);
        }

        /// <summary>
        /// The status goes to errorCode, and the buffer is returned whatever that status is. It
        /// stays null if the forwarded call never assigns it.
        /// </summary>
        public byte[] ReadDataBytesOfRecord(uint offset, uint count, ref ErrorCode errorCode)
        {
            byte[] value = null;
            errorCode = this.ReadDataBytesOfRecord(offset, count, ref value);

            return value;
        }

        /// <summary>
        /// Invalidation-byte counterpart of ReadDataBytesOfRecord, with the status discarded.
        /// </summary>
        public byte[] ReadInvalBytesOfRecord(uint offset, uint count)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return ReadInvalBytesOfRecord(offset, count, ref eStatus);
        }

        /// <summary>
        /// Returns the invalidation bytes and reports the status separately. The buffer is not
        /// nulled on failure.
        /// </summary>
        public byte[] ReadInvalBytesOfRecord(uint offset, uint count, ref ErrorCode errorCode)
        {
            byte[] value = null;
            errorCode = this.ReadInvalBytesOfRecord(offset, count, ref value);

            return value;
        }

        /// <summary>
        /// Fills one stream per channel. The jagged result is whatever the forwarded call assigns,
        /// and errorCode carries the status.
        /// </summary>
        public byte[][] MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(IChannel[] channels, uint[] streamLengths, uint maxElementsToRead, ref ErrorCode errorCode)
        {
            byte[][] bufferArrays = null;
            errorCode = this.MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(channels, ref bufferArrays, streamLengths, maxElementsToRead);
            return bufferArrays;
        }

        /// <summary>
        /// Drops the timestamps, the per-element sizes and the count, keeping only the per-channel
        /// streams and the status.
        /// </summary>
        public ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(IChannel[] channels, ref byte[][] bufferArrays, uint[] streamLengths, uint maxElementsToRead)
        {
            UInt32 elementsRead = 0;
            UInt32[][] dataSizeArrays = null;
            Int64[] timestampArrayNs = null;

            return this.MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(channels, ref timestampArrayNs, ref bufferArrays, streamLengths, maxElementsToRead, ref elementsRead, ref dataSizeArrays);
        }

        /// <summary>
        /// Adds two trailing null arguments to the full overload. The caller therefore gets
        /// timestamps, counts and sizes but cannot set those last two parameters.
        /// </summary>
        public ErrorCode MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(IChannel[] channels, ref Int64[] timeStampArrayNs, ref byte[][] bufferArrays, uint[] streamLengths, uint maxElementsToRead, ref UInt32 elementsRead, ref UInt32[][] dataSizeArrays)
        {
            return this.MultiReadRawValueByteArrayOfMultipleChannelsIntoStreams(channels, ref timeStampArrayNs, ref bufferArrays, streamLengths, maxElementsToRead, ref elementsRead, ref dataSizeArrays, null, null);
        }

        /// <summary>
        /// Status discarded; the returned array always has count times maxElementsToRead bytes.
        /// </summary>
        public byte[] MultiReadDataBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return this.MultiReadDataBytesOfRecordIntoStream(start, count, maxElementsToRead, ref eStatus);
        }

        /// <summary>
        /// Allocates room for maxElementsToRead records of count bytes each; for example, count 8
        /// and maxElementsToRead 100 give 800 bytes. elementsRead is not passed back, so the
        /// full-size array is returned no matter how many records were filled, and the caller must
        /// rely on errorCode.
        /// </summary>
        public byte[] MultiReadDataBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead, ref ErrorCode errorCode)
        {
            // The product is calculated in uint arithmetic. A zero for either factor gives an
            // empty array.
            byte[] byteStream = new byte[count * maxElementsToRead];
            errorCode = this.MultiReadDataBytesOfRecordIntoStream(start, count, ref byteStream, (uint)byteStream.Length, maxElementsToRead);
            return byteStream;
        }

        /// <summary>
        /// Discards elementsRead and passes 0 as the trailing argument.
        /// </summary>
        public ErrorCode MultiReadDataBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadDataBytesOfRecordIntoStream(start, count, ref byteStream, streamLength, maxElementsToRead, ref elementsRead, 0);
        }

        /// <summary>
        /// Same as the five-argument form, but exposes elementsRead so the caller knows how much of
        /// the stream is valid.
        /// </summary>
        public ErrorCode MultiReadDataBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead, ref uint elementsRead)
        {
            return this.MultiReadDataBytesOfRecordIntoStream(start, count, ref byteStream, streamLength, maxElementsToRead, ref elementsRead, 0);
        }

        /// <summary>
        /// Invalidation-byte counterpart of the three-argument data-byte stream reader.
        /// </summary>
        public byte[] MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return this.MultiReadInvalBytesOfRecordIntoStream(start, count, maxElementsToRead, ref eStatus);
        }

        /// <summary>
        /// Same sizing rule as the data-byte version: count times maxElementsToRead bytes are
        /// allocated and returned whatever the status.
        /// </summary>
        public byte[] MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, uint maxElementsToRead, ref ErrorCode errorCode)
        {
            byte[] byteStream = new byte[count * maxElementsToRead];
            errorCode = this.MultiReadInvalBytesOfRecordIntoStream(start, count, ref byteStream, (uint)byteStream.Length, maxElementsToRead);
            return byteStream;
        }

        /// <summary>
        /// Drops elementsRead and passes 0 as the trailing argument.
        /// </summary>
        public ErrorCode MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadInvalBytesOfRecordIntoStream(start, count, ref byteStream, streamLength, maxElementsToRead, ref elementsRead, 0);
        }

        /// <summary>
        /// Exposes elementsRead; otherwise identical to the five-argument form.
        /// </summary>
        public ErrorCode MultiReadInvalBytesOfRecordIntoStream(uint start, uint count, ref byte[] byteStream, uint streamLength, uint maxElementsToRead, ref uint elementsRead)
        {
            return this.MultiReadInvalBytesOfRecordIntoStream(start, count, ref byteStream, streamLength, maxElementsToRead, ref elementsRead, 0);
        }

        /// <summary>
        /// Status discarded, so a failed read cannot be told apart from a genuine zero value.
        /// </summary>
        public Complex ReadComplexValueDouble(IChannel channel)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return this.ReadComplexValueDouble(channel, ref eStatus);
        }

        /// <summary>
        /// Builds a Complex from the real and imaginary parts only when the status is eOK. Any
        /// other status returns Complex.Zero, with the real status in errorCode.
        /// </summary>
        public Complex ReadComplexValueDouble(IChannel channel, ref ErrorCode errorCode)
        {
            Complex value;
            
            double valueRe = 0;
            double valueIm = 0;
            ErrorCode eStatus = ReadComplexValueDouble(channel, ref valueRe, ref valueIm);

            errorCode = eStatus;

            // Unlike the multi-channel readers, no other status is accepted here, so
            // eReachedEndOfData also produces Complex.Zero.
            if (eStatus != ErrorCode.eOK)
                return Complex.Zero;

            value = new Complex(valueRe, valueIm);
            return value;
        }

        /// <summary>
        /// The validity flag from the four-argument overload is dropped, so only the status tells
        /// the caller whether valueRe and valueIm are meaningful.
        /// </summary>
        public ErrorCode ReadComplexValueDouble(IChannel channel, ref double valueRe, ref double valueIm)
        {
            bool isValid = false;
            return this.ReadComplexValueDouble(channel, ref valueRe, ref valueIm, ref isValid);
        }

        /// <summary>
        /// Discards elementsRead and reads into an array of Complex values.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref Complex[] valueArray, uint arrayElements)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndComplexValueDouble(channel, ref timeStampArrayNs, ref valueArray, arrayElements, ref elementsRead);
        }

        /// <summary>
        /// Adds an interval of 1 and keeps elementsRead, so the caller can tell how many entries of
        /// valueArray are filled.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref Complex[] valueArray, uint arrayElements, ref uint elementsRead)
        {
            return this.MultiReadTimeNsAndComplexValueDouble(channel, ref timeStampArrayNs, ref valueArray, arrayElements, ref elementsRead, 1);
        }

        /// <summary>
        /// Split form that returns the real and imaginary parts in two parallel double arrays;
        /// elementsRead is discarded.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref double[] valueArrayRe, ref double[] valueArrayIm, uint arrayElements)
        {
            UInt32 elementsRead = 0;
            return this.MultiReadTimeNsAndComplexValueDouble(channel, ref timeStampArrayNs, ref valueArrayRe, ref valueArrayIm, arrayElements, ref elementsRead);
        }

        /// <summary>
        /// Split form with an interval of 1 that exposes elementsRead.
        /// </summary>
        public ErrorCode MultiReadTimeNsAndComplexValueDouble(IChannel channel, ref Int64[] timeStampArrayNs, ref double[] valueArrayRe, ref double[] valueArrayIm, uint arrayElements, ref uint elementsRead)
        {
            return this.MultiReadTimeNsAndComplexValueDouble(channel, ref timeStampArrayNs, ref valueArrayRe, ref valueArrayIm, arrayElements, ref elementsRead, 1);
        }

        /// <summary>
        /// Uses eReadEventReadComment as the default option and ignores both validity and status.
        /// </summary>
        public IEvent ReadEvent(IChannel channel)
        {
            bool isValid = false;
            ErrorCode eStatus = ErrorCode.eOK;
            return ReadEvent(channel, ref isValid, ReadEventOptionsFlags.eReadEventReadComment, ref eStatus);
        }

        /// <summary>
        /// Exposes validity but still defaults to eReadEventReadComment and drops the status.
        /// </summary>
        public IEvent ReadEvent(IChannel channel, ref bool isValid)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return ReadEvent(channel, ref isValid, ReadEventOptionsFlags.eReadEventReadComment, ref eStatus);
        }

        /// <summary>
        /// The caller picks the options; only the status is discarded.
        /// </summary>
        public IEvent ReadEvent(IChannel channel, ref bool isValid, ReadEventOptionsFlags options)
        {
            ErrorCode eStatus = ErrorCode.eOK;
            return ReadEvent(channel, ref isValid, options, ref eStatus);
        }

        #endregion
    
        #region additional public functionality
    
        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets catch blocks reached from this method observe
        /// process-corrupted-state exceptions under .NET Framework. The disposing flag is not
        /// consulted, so both paths run the same release.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            this.InternalDispose();
        }
        /// <summary>
        /// Releases the native side, then tells the runtime not to finalize this object, so the
        /// release is not attempted a second time during finalization.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    
        #endregion
    }
}
