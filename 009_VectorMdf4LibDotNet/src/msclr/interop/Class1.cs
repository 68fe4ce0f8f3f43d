using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

[assembly: AssemblyVersion("1.9.0.0")]

#if MDF4LIB_NATIVE_GLUE // native glue: needs the native MDF4 library and the CRT helpers of Module1 (see README)
internal partial class Module1
{
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void* GetFunctionPointerFromToken(void* methodToken)
    {
        ModuleHandle moduleHandle = bud();
        // The token arrives packed in a pointer and is narrowed to int. Only the low 32 bits are
        // used as the metadata token, and they are resolved against the module handle obtained
        // above.
        RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
        IntPtr functionPointer = methodHandle.GetFunctionPointer();
        // The returned pointer is a native entry point for the resolved method, suitable for
        // unmanaged callers.
        return functionPointer.ToPointer();
    }
}
#endif

namespace msclr.interop
{
    // Base type for the marshaling context nodes
    internal class context_node_base
    {
        /// <summary>
        /// This is a static flag shared by all node types, not per instance.
        /// </summary>
        public static bool _Needs_Context = true;
    }

    /// <summary>
    /// Collects marshaling nodes whose memory must outlive a single conversion. Anything handed out
    /// through it stays valid until this context is disposed.
    /// </summary>
    internal class marshal_context : IDisposable
    {
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        private void _cleanup_managed_pvt()
        {
            // Every entry is visited in insertion order. Entries that are not IDisposable are
            // skipped, so non-disposable objects can sit in the list without effect.
            LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
            while (enumerator.MoveNext())
            {
                IDisposable node = enumerator.Current as IDisposable;
                if (node != null)
                {
                    node.Dispose();
                }
            }
            _clean_up_list.Clear();
        }

        // Layered Dispose/Finalize:Dispose operation
        protected virtual void Dispose(bool disposing)
        {
            // This class has no finalizer, so the nodes in the list are released only by an
            // explicit Dispose. Otherwise they are left to their own finalizers.
            if (disposing)
            {
                this._cleanup_managed_pvt();
            }
        }

        // Dispose/finalization operation
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

#if MDF4LIB_NATIVE_GLUE
    internal class context_node_char : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void _cleanup_unmanaged_pvt()
        {
            Module1.bug((void*)this._ptr);
            this._ptr = null;
        }

        // Dispose/finalization operation
        private void _cleanup_unmanaged_pvt_x()
        {
            _cleanup_unmanaged_pvt();
        }

        // Layered Dispose/Finalize:Dispose operation
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both paths free the same native buffer. The finalizer goes through the _x wrapper,
            // but the effect is the same.
            if (disposing)
            {
                _cleanup_unmanaged_pvt();
            }
            else
            {
                _cleanup_unmanaged_pvt_x();
            }
        }

        ~context_node_char()
        {
            this.Dispose(false);
        }

        // Dispose/finalization operation
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class context_node_wchar : context_node_base, IDisposable
    {
        private IntPtr _ip;

        public unsafe context_node_wchar(char** _to_object, string _from_object)
        {
            // Marshal.StringToHGlobalUni returns IntPtr.Zero for a null string. In that case the
            // caller receives a null char pointer and cleanup skips the free.
            IntPtr ip = Marshal.StringToHGlobalUni(_from_object);
            this._ip = ip;
            *_to_object = (char*)this._ip.ToPointer();
        }

        // Dispose/finalization operation
        private void _cleanup_managed_pvt_y()
        {
            _cleanup_managed_pvt();
        }

        private void _cleanup_managed_pvt()
        {
            // The zero check covers a null source string, for which nothing was allocated.
            if (this._ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this._ip);
                this._ip = IntPtr.Zero;
            }
        }

        // Layered Dispose/Finalize:Dispose operation
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _cleanup_managed_pvt();
            }
            else
            {
                _cleanup_managed_pvt();
            }
        }

        ~context_node_wchar()
        {
            this.Dispose(false);
        }

        // Dispose/finalization operation
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
#endif
}

namespace Vector.Mdf4LibDotNet
{
    public struct Value2Value
    {
        // Fields
        public double key;
        public double result;

        // Construction
        public Value2Value(double key, double result)
        {
            this.key = key;
            this.result = result;
        }
    }

    public struct Value2Text
    {
        // Fields
        public double key;
        public string result;

        // Construction
        public Value2Text(double key, string result)
        {
            this.key = key;
            this.result = result;
        }
    }

    public struct Text2Value
    {
        // Fields
        public string key;
        public double result;

        // Construction
        public Text2Value(string key, double result)
        {
            this.key = key;
            this.result = result;
        }
    }

    public struct Text2Text
    {
        // Fields
        public string key;
        public string result;

        // Construction
        public Text2Text(string key, string result)
        {
            this.key = key;
            this.result = result;
        }
    }

    public struct ValueRange
    {
        // Fields
        public double min;
        public double max;

        // Construction
        public ValueRange(double min, double max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public struct ValueRange2Value
    {
        // Fields
        public ValueRange keyRange;
        public double result;

        // Construction
        public ValueRange2Value(double min, double max, double result)
        {
            // keyRange is filled field by field. No check is made that min is not greater than
            // max.
            keyRange.min = min;
            keyRange.max = max;
            this.result = result;
        }

        public ValueRange2Value(ValueRange keyRange, double result)
        {
            this.keyRange = keyRange;
            this.result = result;
        }
    }

    public struct ValueRange2Text
    {
        // Fields
        public ValueRange keyRange;
        public string result;

        // Construction
        public ValueRange2Text(double min, double max, string result)
        {
            keyRange.min = min;
            keyRange.max = max;
            this.result = result;
        }

        public ValueRange2Text(ValueRange keyRange, string result)
        {
            this.keyRange = keyRange;
            this.result = result;
        }
    }

    public struct TextOrConversion
    {
        // Fields
        public string text;
        public IConversion conversion;

        // Construction
        public TextOrConversion(IConversion conversion)
        {
            text = null;
            this.conversion = conversion;
        }

        public TextOrConversion(string text)
        {
            this.text = text;
            conversion = null;
        }
    }

    public struct Value2TextOrConversion
    {
        // Fields
        public double key;
        public TextOrConversion result;

        // Construction
        public Value2TextOrConversion(double key, IConversion result)
        {
            this.key = key;
            // The two result fields are assigned one by one because the struct must be fully
            // assigned before the constructor ends.
            this.result.text = null;
            this.result.conversion = result;
        }

        public Value2TextOrConversion(double key, string result)
        {
            this.key = key;
            this.result.text = result;
            this.result.conversion = null;
        }

        public Value2TextOrConversion(double key, TextOrConversion result)
        {
            this.key = key;
            this.result = result;
        }
    }

    public struct ValueRange2TextOrConversion
    {
        // Fields
        public ValueRange keyRange;
        public TextOrConversion result;

        // Construction
        public ValueRange2TextOrConversion(double min, double max, IConversion result)
        {
            keyRange.min = min;
            keyRange.max = max;
            this.result.text = null;
            this.result.conversion = result;
        }

        public ValueRange2TextOrConversion(double min, double max, string result)
        {
            keyRange.min = min;
            keyRange.max = max;
            this.result.text = result;
            this.result.conversion = null;
        }

        public ValueRange2TextOrConversion(double min, double max, TextOrConversion result)
        {
            keyRange.min = min;
            keyRange.max = max;
            this.result = result;
        }

        public ValueRange2TextOrConversion(ValueRange keyRange, IConversion result)
        {
            this.keyRange = keyRange;
            this.result.text = null;
            this.result.conversion = result;
        }

        public ValueRange2TextOrConversion(ValueRange keyRange, string result)
        {
            this.keyRange = keyRange;
            this.result.text = result;
            this.result.conversion = null;
        }

        public ValueRange2TextOrConversion(ValueRange keyRange, TextOrConversion result)
        {
            this.keyRange = keyRange;
            this.result = result;
        }
    }

    public struct Bitmask2TextConversion
    {
        // Construction
        public Bitmask2TextConversion(ulong bitmask, IConversion conversion)
        {
            this.bitmask = bitmask;
            this.conversion = conversion;
        }

        // Fields
        public ulong bitmask;
        public IConversion conversion;
    }

    public struct FieldProperties
    {
        // Fields
        public string name;
        public string[] values;
        public string unit;
        public string desc;
        public string lang;
        public FieldDataType type;
        public CommentFieldType fieldType;
        public bool ro;

        // Construction
        public FieldProperties(string name, string[] values, string unit, string desc, string lang, FieldDataType type)
        {
            this.name = name;
            // The caller's array is stored by reference, not copied. Later changes to it are
            // visible through this struct.
            this.values = values;
            this.unit = unit;
            this.desc = desc;
            this.lang = lang;
            this.type = type;
            // An array always marks the field as multi-valued, even when it holds a single
            // element.
            fieldType = CommentFieldType.eMultiValueField;
            ro = false;
        }

        public FieldProperties(string name, string value, string unit, string desc, string lang, FieldDataType type)
        {
            this.name = name;
            values = null;
            this.unit = unit;
            this.desc = desc;
            this.lang = lang;
            this.type = type;
            fieldType = CommentFieldType.eSingleValueField;
            ro = false;

            // A null value leaves values null rather than producing a one-element array holding
            // null.
            if (value != null)
            {
                this.values = new string[1];
                this.values[0] = value;
            }
        }

        public FieldProperties(string name, string value)
        {
            this.name = name;
            values = null;
            unit = null;
            desc = null;
            lang = null;
            // This short form always describes a read-write, single-valued string field with no
            // unit, description or language.
            type = FieldDataType.eFieldDataTypeString;
            fieldType = CommentFieldType.eSingleValueField;
            ro = false;

            if (value != null)
            {
                this.values = new string[1];
                this.values[0] = value;
            }
        }
    }

    public partial class VMdf4Lib : IDisposable
    {
#if MDF4LIB_NATIVE_GLUE
        private unsafe VMdf4LibData* m_pData;
#endif

        public unsafe VMdf4Lib()
        {
            // The object holds no native data until an Init overload succeeds. ReleaseData treats
            // null as nothing to free.
#if MDF4LIB_NATIVE_GLUE
            m_pData = null;
#endif
        }

        private void DisposeData()
        {
            ReleaseData();
        }

        private unsafe void ReleaseData()
        {
#if MDF4LIB_NATIVE_GLUE
            VMdf4LibData* pData = m_pData;
            // m_pData is cleared after the delete so that a second call, from Dispose followed by
            // the finalizer or from repeated Dispose, finds null and does nothing.
            if (pData != null)
            {
                // This must run before the delete below, while pData still points at live memory.
                Module1.bqs(pData);
                // The size argument must match the native allocation size of VMdf4LibData.
                Module1.@delete((void*)pData, 80u);
                m_pData = null;
            }
#else
            m_FileManagerType = null;
#endif
        }

        public ErrorCode Init(string customerName, string serialNo, string regKey, IAssertCallback assertCallback, bool initCOM, bool multithreadedCOM, IDictionary<string, string> renameMap)
        {
            // These overloads fill omitted arguments with fixed defaults. The DLL path, assert
            // callback and rename map default to null, and both COM flags default to true.
            return Init(customerName, serialNo, regKey, null, assertCallback, initCOM, multithreadedCOM, renameMap);
        }

        public ErrorCode Init(string customerName, string serialNo, string regKey, string mdf4LibDllPath, IAssertCallback assertCallback, bool initCOM, bool multithreadedCOM)
        {
            return Init(customerName, serialNo, regKey, mdf4LibDllPath, assertCallback, initCOM, multithreadedCOM, null);
        }

        public ErrorCode Init(string customerName, string serialNo, string regKey, IAssertCallback assertCallback, bool initCOM, bool multithreadedCOM)
        {
            return Init(customerName, serialNo, regKey, null, assertCallback, initCOM, multithreadedCOM, null);
        }

        public ErrorCode Init(string customerName, string serialNo, string regKey, string mdf4LibDllPath)
        {
            // Both COM flags default to true here, so a caller that needs no COM initialization
            // must use an overload that takes the flags explicitly.
            return Init(customerName, serialNo, regKey, mdf4LibDllPath, null, true, true, null);
        }

        public ErrorCode Init(string customerName, string serialNo, string regKey)
        {
            return Init(customerName, serialNo, regKey, null, null, true, true, null);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches end in ReleaseData, which is safe to repeat because it clears m_pData.
            if (disposing)
            {
                DisposeData();
            }
            else
            {
                ReleaseData();
            }
        }

        ~VMdf4Lib()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            // SuppressFinalize follows the explicit release so the finalizer does not run
            // Dispose(false) on data already freed.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public abstract class MBase : IBase
    {
        /// <summary>
        /// Equals and GetHashCode both depend on this value, so it must stay stable for the
        /// lifetime of the wrapper.
        /// </summary>
        public abstract IntPtr GetPtr();

        public override bool Equals(object obj)
        {
            try
            {
                // A null obj casts to a null IBase and reaches the null check below. A non-IBase
                // object throws InvalidCastException, which is turned into false here so
                // Equals(object) never throws for a foreign type.
                return Equals((IBase)obj);
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        public virtual bool Equals(IBase other)
        {
            // A wrapper is never equal to null, even if its own GetPtr returns IntPtr.Zero.
            if (other == null)
            {
                return false;
            }
            IntPtr otherPtr = other.GetPtr();
            // Identity is the address of the native object, not the wrapper. Two separate wrapper
            // instances around the same native interface compare equal, and the same holds across
            // different wrapper types.
            return GetPtr() == otherPtr;
        }

        public override int GetHashCode()
        {
            IntPtr ptr = GetPtr();
            // The 64-bit pointer is truncated to its low 32 bits, so on 64-bit processes different
            // objects can share a hash code. For example, 0x100000010 and 0x000000010 both give
            // 0x10. Equal pointers still always hash alike, which keeps this consistent with
            // Equals.
            return (int)ptr.ToInt64();
        }
    }

#if MDF4LIB_NATIVE_GLUE
    internal sealed partial class MComment : MBase, IComment
    {
        private unsafe MDF4Lib.IComment* m_pInterface;

        private void DisposeInterface()
        {
            bus();
        }

        public override unsafe IntPtr GetPtr()
        {
            IntPtr ptr = new IntPtr((void*)m_pInterface);
            return ptr;
        }

        public string GetText()
        {
            // The error code is discarded. On failure the caller sees only the returned value, and
            // cannot tell an error from a genuinely empty result.
            ErrorCode dummy = ErrorCode.eOK;
            return GetText(ref dummy);
        }

        public string GetXml()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetXml(ref dummy);
        }

        public string GetPlainText()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetPlainText(ref dummy);
        }

        public CommentParentType GetParentType()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetParentType(ref dummy);
        }

        public ICommentFieldSet GetCommentFieldSet()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // The parameterless form requests every field type.
            return GetCommentFieldSet(CommentFieldFilterFlags.eIncludeAllFieldTypes, ref errorCode);
        }

        public ICommentFieldSet GetCommentFieldSet(CommentFieldFilterFlags filterFlags)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetCommentFieldSet(filterFlags, ref errorCode);
        }

        [HandleProcessCorruptedStateExceptions]
        private void Dispose(bool disposing)
        {
            // Both branches do the same release, so it runs the same way from Dispose and from the
            // finalizer.
            if (disposing)
            {
                bus();
            }
            else
            {
                bus();
            }
        }

        ~MComment()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class MSourceInfo : MBase, ISourceInfo
    {
        private unsafe MDF4Lib.ISourceInfo* m_pSourceInfo;

        private void DisposeSourceInfo()
        {
            buu();
        }

        public override unsafe IntPtr GetPtr()
        {
            IntPtr ptr = new IntPtr((void*)m_pSourceInfo);
            return ptr;
        }

        public string GetName()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetName(ref dummy);
        }

        public string GetPath()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetPath(ref dummy);
        }

        public IComment GetComment()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetComment(ref dummy);
        }

        public uint GetBusChannelNumber()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetBusChannelNumber(ref dummy);
        }

        [HandleProcessCorruptedStateExceptions]
        private void Dispose(bool disposing)
        {
            // Both branches do the same release, so it runs the same way from Dispose and from the
            // finalizer.
            if (disposing)
            {
                buu();
            }
            else
            {
                buu();
            }
        }

        ~MSourceInfo()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class MUnit : MBase, IUnit
    {
        private unsafe MDF4Lib.IUnit* m_pInterface;

        private void DisposeInterface()
        {
            buw();
        }

        public override unsafe IntPtr GetPtr()
        {
            IntPtr ptr = new IntPtr((void*)m_pInterface);
            return ptr;
        }

        public string GetName()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetName(ref dummy);
        }

        public string GetXml()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetXml(ref dummy);
        }

        [HandleProcessCorruptedStateExceptions]
        private void Dispose(bool disposing)
        {
            // Both branches do the same release, so it runs the same way from Dispose and from the
            // finalizer.
            if (disposing)
            {
                buw();
            }
            else
            {
                buw();
            }
        }

        ~MUnit()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class MTimeStamp : MBase, ITimeStamp
    {
        private unsafe MDF4Lib.ITimeStamp* m_pTimeStamp;

        private void DisposeTimeStamp()
        {
            buy();
        }

        public override unsafe IntPtr GetPtr()
        {
            IntPtr ptr = new IntPtr((void*)m_pTimeStamp);
            return ptr;
        }

        public ulong GetTimeStampNs(bool localTime)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // As with the other short forms, failures are silent and only the returned number
            // reaches the caller.
            return GetTimeStampNs(localTime, ref errorCode);
        }

        public string GetTimeString()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            // The defaults are local time with the date, no time zone, and a precision of 0 for
            // the nanosecond part.
            return GetTimeString(true, true, false, (byte)0, ref errorCode);
        }

        public string GetTimeString(bool localTime, bool addDate, bool addTimeZone, byte precisionForNs)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetTimeString(localTime, addDate, addTimeZone, precisionForNs, ref errorCode);
        }

        public int GetTimeZoneOffset()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetTimeZoneOffset(ref errorCode);
        }

        public int GetDaylightSavingTimeOffset()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetDaylightSavingTimeOffset(ref errorCode);
        }

        public string GetTimeStringForRelativeTimeNs(long offsetNs)
        {
            ErrorCode errorCode = ErrorCode.eOK;

            // The same defaults as GetTimeString apply, here applied to a point offset from this
            // timestamp.
            return GetTimeStringForRelativeTimeNs(offsetNs, true, true, false, (byte)0, ref errorCode);
        }

        public string GetTimeStringForRelativeTimeNs(long offsetNs, bool localTime, bool addDate, bool addTimeZone, byte precisionForNs)
        {
            ErrorCode errorCode = ErrorCode.eOK;

            return GetTimeStringForRelativeTimeNs(offsetNs, localTime, addDate, addTimeZone, precisionForNs, ref errorCode);
        }

        public string GetTimeStringForRelativeTimeSec(double offsetSec)
        {
            ErrorCode errorCode = ErrorCode.eOK;

            return GetTimeStringForRelativeTimeSec(offsetSec, true, true, false, (byte)0, ref errorCode);
        }

        public string GetTimeStringForRelativeTimeSec(double offsetSec, bool localTime, bool addDate, bool addTimeZone, byte precisionForNs)
        {
            ErrorCode errorCode = ErrorCode.eOK;

            return GetTimeStringForRelativeTimeSec(offsetSec, localTime, addDate, addTimeZone, precisionForNs, ref errorCode);
        }

        [HandleProcessCorruptedStateExceptions]
        private void Dispose(bool disposing)
        {
            // Both branches do the same release, so it runs the same way from Dispose and from the
            // finalizer.
            if (disposing)
            {
                buy();
            }
            else
            {
                buy();
            }
        }

        ~MTimeStamp()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class MCreatorInfo : MBase, ICreatorInfo
    {
        private unsafe MDF4Lib.ICreatorInfo* m_pInterface;

        private void DisposeInterface()
        {
            bva();
        }

        public IComment GetComment()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetComment(ref dummy);
        }

        public ITimeStamp GetTimeStamp()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetTimeStamp(ref dummy);
        }

        public string GetToolName()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetToolName(ref dummy);
        }

        public string GetVendorName()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetVendorName(ref dummy);
        }

        public string GetToolVersion()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetToolVersion(ref dummy);
        }

        public string GetUserName()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetUserName(ref dummy);
        }

        public override unsafe IntPtr GetPtr()
        {
            IntPtr ptr = new IntPtr((void*)m_pInterface);
            return ptr;
        }

        [HandleProcessCorruptedStateExceptions]
        private void Dispose(bool disposing)
        {
            // Both branches do the same release, so it runs the same way from Dispose and from the
            // finalizer.
            if (disposing)
            {
                bva();
            }
            else
            {
                bva();
            }
        }

        ~MCreatorInfo()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal sealed partial class MAttachment : MBase, IAttachment
    {
        private unsafe MDF4Lib.IAttachment* m_pAttachment;

        private void DisposeAttachment()
        {
            bvc();
        }

        public override unsafe IntPtr GetPtr()
        {
            IntPtr ptr = new IntPtr((void*)m_pAttachment);
            return ptr;
        }

        public string GetFileName()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetFileName(ref dummy);
        }

        public IComment GetComment()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetComment(ref dummy);
        }

        public string GetMimeType()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetMimeType(ref dummy);
        }

        /// <summary>
        /// The new modifier hides Object.GetType. A call through an object or MBase reference still
        /// returns the System.Type instead of the attachment type.
        /// </summary>
        public new AttachmentType GetType()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetType(ref dummy);
        }

        public byte[] ReadCheckSumMD5()
        {
            byte[] checksum = null;
            // checksum stays null if the read does not assign it. Callers should check for null
            // before using the result.
            ReadCheckSumMD5(ref checksum);
            return checksum;
        }

        public ICreatorInfo GetCreatorInfo()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetCreatorInfo(ref dummy);
        }

        public ulong GetEmbeddedSize()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetEmbeddedSize(ref dummy);
        }

        public byte[] ReadData(uint numberOfBytesToRead, ulong offset)
        {
            byte[] data = null;
            // The count of bytes actually read is dropped. The length of the returned array is the
            // only indication of a short read near the end of the data.
            uint numberOfBytesRead = 0u;

            ReadData(ref data, numberOfBytesToRead, ref numberOfBytesRead, offset);
            return data;
        }

        public byte[] CalculateCheckSumMD5(IProgressCallback progressCallback)
        {
            byte[] checksum = null;
            // The progress callback is passed straight through and may be null.
            CalculateCheckSumMD5(ref checksum, progressCallback);
            return checksum;
        }

        public string GetFilePath()
        {
            ErrorCode dummy = ErrorCode.eOK;
            return GetFilePath(ref dummy);
        }

        public ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType)
        {
            // Shorter overloads pass 0 for fileSize and null for checksum, comment and progress
            // callback. Whatever meaning those values carry is decided by the full overload.
            return ReplaceWith(filePath, options, compressionLevel, mimeType, 0ul, (byte[])null, (IComment)null, (IProgressCallback)null);
        }

        public ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType, ulong fileSize)
        {
            return ReplaceWith(filePath, options, compressionLevel, mimeType, fileSize, (byte[])null, (IComment)null, (IProgressCallback)null);
        }

        public ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType, ulong fileSize, byte[] checksum)
        {
            return ReplaceWith(filePath, options, compressionLevel, mimeType, fileSize, checksum, (IComment)null, (IProgressCallback)null);
        }

        public ErrorCode ReplaceWith(string filePath, ReplaceAttachmentFlags options, int compressionLevel, string mimeType, ulong fileSize, byte[] checksum, IComment comment)
        {
            return ReplaceWith(filePath, options, compressionLevel, mimeType, fileSize, checksum, comment, (IProgressCallback)null);
        }

        [HandleProcessCorruptedStateExceptions]
        private void Dispose(bool disposing)
        {
            // Both branches do the same release, so it runs the same way from Dispose and from the
            // finalizer.
            if (disposing)
            {
                bvc();
            }
            else
            {
                bvc();
            }
        }

        ~MAttachment()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after an explicit Dispose keeps the finalizer from
            // releasing the native attachment a second time.
            GC.SuppressFinalize(this);
        }
    }
#endif
}
