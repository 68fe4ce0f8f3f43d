/*
 * Lets managed code and a native library talk to each other through raw 32-bit pointers. It
 * declares native entry points, and keeps static fields at fixed addresses so native code can hold
 * their addresses. Callback thunks receive a native object, read a GCHandle stored at a fixed
 * offset inside it, and forward the call to the managed interface that handle targets. Init
 * helpers zero fixed-layout structs, and vector helpers read a native vector as three 32-bit
 * words: begin, end and capacity, at offsets 0, 4 and 8. Every pointer is stored and read as an
 * int, so all layouts assume 32-bit addresses.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using Vector.Mdf4LibDotNet;

internal partial class Module1
{
	/// <summary>
	/// A value produced by EncodePointer has to go back through DecodePointer before it can be
	/// dereferenced, so the two are used as a pair.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public static unsafe extern void* DecodePointer(void* _Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	public static unsafe extern void* EncodePointer(void* _Ptr);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void buf(sbyte* p0);

	/// <summary>
	/// Has no DllImport, so the binding comes from the Unmanaged implementation flag rather than
	/// from a named DLL. The same holds for the other declarations that carry only MethodImpl.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bug(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void buh(sbyte* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void bui();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	/// <summary>
	/// Uses StdCall, unlike the Cdecl imports from the same DLL. The declared convention has to
	/// match the native export, or the stack is left unbalanced.
	/// </summary>
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bug(void* p0, uint p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* buj(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void delete(void* p0, uint p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(uint p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void delete(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint GetLastError();

	/// <summary>
	/// Takes a pointer to a NUL-terminated UTF-16 path and returns the module handle, or null if
	/// loading fails.
	/// </summary>
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HINSTANCE__* LoadLibraryW(char* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern unsafe void OutputDebugStringW(char* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void _cexit();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	internal static extern void Sleep(uint p0);

	[DllImport("msvcr90.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[DllImport("sccbc.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	internal static extern void terminate();
	/// <summary>
	/// FixedAddressValueType keeps this static at one address for the life of the domain, so a
	/// native pointer to it stays valid across garbage collections. Every static below carries the
	/// same attribute for the same reason.
	/// </summary>
	[FixedAddressValueType]
	internal static b.Progress progress1;

	[FixedAddressValueType]
	internal static int progressValue1;

	[FixedAddressValueType]
	internal static b.Progress progress2;

	[FixedAddressValueType]
	internal static int progressValue2;

	[FixedAddressValueType]
	internal static b.Progress progress3;

	[FixedAddressValueType]
	internal static bool progressFlag3;

	[FixedAddressValueType]
	internal static b.Progress progress4;

	/// <summary>
	/// Together with __onexitbegin_app_domain, delimits an array of parameterless function
	/// pointers; __exit_list_size_app_domain is kept alongside them.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal static unsafe void* modulePointer;

	[FixedAddressValueType]
	internal static int moduleState;

	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// The managed callback's GCHandle sits 4 bytes past the start of the native object, so the
	/// thunk skips the first 32-bit word. If adx gives null, nothing is forwarded.
	/// </summary>
	internal unsafe static void ProgressCallbackOnInitialize(MProgressCallback* s, char* message)
	{
		MProgressCallback* handle = (MProgressCallback*)((long)(ulong)s + 4L);
		if (adx((ee*)handle) != null)
		{
			string text;
			// new string(char*) copies characters up to the first NUL; a null native message
			// becomes a null managed string rather than an empty one.
			if (message != null)
			{
				text = new string(message);
			}
			else
			{
				text = null;
			}
			adw((ee*)handle).OnInitialize(text);
		}
	}

	internal unsafe static void ProgressCallbackOnFinish(MProgressCallback* s, int result, char* message)
	{
		MProgressCallback* handle = (MProgressCallback*)((long)(ulong)s + 4L);
		if (adx((ee*)handle) != null)
		{
			string text;
			if (message != null)
			{
				text = new string(message);
			}
			else
			{
				text = null;
			}
			// The native int is cast straight to ErrorCode with no range check, so codes the enum
			// does not name pass through unchanged.
			adw((ee*)handle).OnFinish((ErrorCode)result, text);
		}
	}

	/// <summary>
	/// U1 marshals the bool as one byte, 0 or 1, which is what the native caller reads. When no
	/// target is attached the answer is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ProgressCallbackOnProgress(MProgressCallback* s, byte percentage)
	{
		MProgressCallback* handle = (MProgressCallback*)((long)(ulong)s + 4L);
		if (adx((ee*)handle) != null)
		{
			return adw((ee*)handle).OnProgress(percentage);
		}
		return false;
	}

	/// <summary>
	/// Returns false when no target is attached, so a missing callback reports no cancellation.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ProgressCallbackOnCheckCancel(MProgressCallback* s)
	{
		MProgressCallback* handle = (MProgressCallback*)((long)(ulong)s + 4L);
		if (adx((ee*)handle) != null)
		{
			return adw((ee*)handle).OnCheckCancel();
		}
		return false;
	}

	/// <summary>
	/// Always releases the handle slot at offset 4. It frees the object's memory only when bit 0 of
	/// flags is set, passing the block to delete with size 8. For example, flags 1 releases the
	/// handle and frees the block, while flags 0 releases only the handle. Either way it returns s.
	/// </summary>
	internal unsafe static void* ProgressCallbackDelete(MProgressCallback* s, uint flags)
	{
		ady((ee*)((long)(ulong)s + 4L));
		if ((flags & 1) != 0)
		{
			delete((void*)s, 8u);
		}
		return s;
	}

	/// <summary>
	/// Releases only the handle slot; the object's storage stays with whoever owns it.
	/// </summary>
	internal unsafe static void ProgressCallbackDestroy(MProgressCallback* s)
	{
		ady((ee*)((long)(ulong)s + 4L));
	}

	/// <summary>
	/// Zeros two doubles at offsets 0 and 8, a 16-byte element that matches the 16-byte stride in
	/// Value2ValueVectorAt.
	/// </summary>
	internal unsafe static void InitValue2Value(MDF4Lib.IMDF4LibStructs.Value2Value_t* s)
	{
		*(double*)s = 0.0;
		*(double*)((long)(ulong)s + 8L) = 0.0;
	}

	/// <summary>
	/// Three doubles at 0, 8 and 16 make a 24-byte element, matching the stride in
	/// ValueRange2ValueVectorAt.
	/// </summary>
	internal unsafe static void InitValueRange2Value(MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* s)
	{
		*(double*)s = 0.0;
		*(double*)((long)(ulong)s + 8L) = 0.0;
		*(double*)((long)(ulong)s + 16L) = 0.0;
	}

	/// <summary>
	/// The int at 0 is followed by a double at offset 8, not 4, so bytes 4 to 7 are padding that
	/// keeps the double 8-byte aligned. The element is 16 bytes.
	/// </summary>
	internal unsafe static void InitText2Value(MDF4Lib.IMDF4LibStructs.Text2Value_t* s)
	{
		*(int*)s = 0;
		*(double*)((long)(ulong)s + 8L) = 0.0;
	}

	/// <summary>
	/// Two ints make an 8-byte element, matching the 8-byte stride in Text2TextVectorAt.
	/// </summary>
	internal unsafe static void InitText2Text(MDF4Lib.IMDF4LibStructs.Text2Text_t* s)
	{
		*(int*)s = 0;
		*(int*)((long)(ulong)s + 4L) = 0;
	}

	internal unsafe static void InitValue2Text(MDF4Lib.IMDF4LibStructs.Value2Text_t* s)
	{
		*(double*)s = 0.0;
		*(int*)((long)(ulong)s + 8L) = 0;
	}

	internal unsafe static void InitValueRange2Text(MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* s)
	{
		*(double*)s = 0.0;
		*(double*)((long)(ulong)s + 8L) = 0.0;
		*(int*)((long)(ulong)s + 16L) = 0;
	}

	/// <summary>
	/// Layout: a double at 0, an int at 8 and a byte at 12, padded to the 16-byte stride used by
	/// Value2TextOrConversionVectorAt.
	/// </summary>
	internal unsafe static void InitValue2TextOrConversion(MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* s)
	{
		*(double*)s = 0.0;
		*(sbyte*)((long)(ulong)s + 12L) = 0;
		*(int*)((long)(ulong)s + 8L) = 0;
	}

	/// <summary>
	/// Layout: doubles at 0 and 8, an int at 16 and a byte at 20, padded to the 24-byte stride of
	/// the matching vector.
	/// </summary>
	internal unsafe static void InitValueRange2TextOrConversion(MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* s)
	{
		*(double*)s = 0.0;
		*(double*)((long)(ulong)s + 8L) = 0.0;
		*(sbyte*)((long)(ulong)s + 20L) = 0;
		*(int*)((long)(ulong)s + 16L) = 0;
	}

	/// <summary>
	/// A 64-bit value at 0 and an int at 8 make up the 16-byte element that Bitmask2TextVectorAt
	/// indexes.
	/// </summary>
	internal unsafe static void InitBitmask2TextConversion(MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* s)
	{
		*(long*)s = 0L;
		*(int*)((long)(ulong)s + 8L) = 0;
	}

	/// <summary>
	/// The log sink's GCHandle sits 28 bytes into the native object, unlike the progress callback's
	/// offset of 4. The short level is cast to LogSinkLevel unchecked.
	/// </summary>
	internal unsafe static void LogSinkOnLogEntry(MLogSink* s, short level, char* msg)
	{
		MLogSink* handle = (MLogSink*)(28L + (long)(ulong)s);
		if (LogSinkHandleValue((dc*)handle) != null)
		{
			string message;
			if (msg != null)
			{
				message = new string(msg);
			}
			else
			{
				message = null;
			}
			LogSinkHandleTarget((dc*)handle).OnLogEntry((LogSinkLevel)level, message);
		}
	}

	/// <summary>
	/// A size of 0 reserves nothing. The cast treats the StringConverter's start as its entry
	/// vector, so that vector sits at offset 0.
	/// </summary>
	internal unsafe static void StringConverterReserve(StringConverter* s, uint size)
	{
		if (size > 0)
		{
			StringEntryVectorReserve((std.cy*)s, size);
		}
	}

	/// <summary>
	/// Fills t in the same layout that InitFieldProperties zeros. A multi-value field passes the
	/// whole array to xn, which can set the count. Any other field type uses a value only when the
	/// array holds exactly one entry. For example, a plain field with two values gets a null value
	/// pointer and a count of -1.
	/// </summary>
	internal unsafe static MDF4Lib.IMDF4LibStructs.FieldProperties_t* ConvertFieldProperties(StringConverter* s, MDF4Lib.IMDF4LibStructs.FieldProperties_t* t, ref FieldProperties props)
	{
		string[] values = props.values;
		char* valueText = null;
		int valueCount = -1;
		if (values != null)
		{
			if (props.fieldType == CommentFieldType.eMultiValueField)
			{
				valueText = xn(s, values, ref valueCount);
			}
			else if (values.Length == 1)
			{
				valueText = xn(s, values[0]);
			}
		}
		int count = valueCount;
		bool ro = props.ro;
		short type = (short)props.type;
		char* lang = xn(s, props.lang);
		char* desc = xn(s, props.desc);
		char* unit = xn(s, props.unit);
		*(int*)t = (int)xn(s, props.name);
		*(int*)((long)(ulong)t + 4L) = (int)valueText;
		*(int*)((long)(ulong)t + 8L) = (int)unit;
		*(int*)((long)(ulong)t + 12L) = (int)desc;
		*(int*)((long)(ulong)t + 16L) = (int)lang;
		*(int*)((long)(ulong)t + 20L) = 0;
		*(int*)((long)(ulong)t + 24L) = count;
		*(short*)((long)(ulong)t + 28L) = type;
		*(byte*)((long)(ulong)t + 30L) = (ro ? ((byte)1) : ((byte)0));
		return t;
	}

	/// <summary>
	/// Calls the same agp as StringEntryVectorDestroy on the same address, which tears down the
	/// entry vector at offset 0.
	/// </summary>
	internal unsafe static void StringConverterDestroy(StringConverter* s)
	{
		agp((std.cy*)s);
	}

	/// <summary>
	/// Count starts at -1, the same value ConvertFieldProperties keeps when there are no values.
	/// Every other field is zero.
	/// </summary>
	internal unsafe static void InitFieldProperties(MDF4Lib.IMDF4LibStructs.FieldProperties_t* s)
	{
		*(int*)s = 0;
		*(int*)((long)(ulong)s + 4L) = 0;
		*(int*)((long)(ulong)s + 8L) = 0;
		*(int*)((long)(ulong)s + 12L) = 0;
		*(int*)((long)(ulong)s + 16L) = 0;
		*(int*)((long)(ulong)s + 20L) = 0;
		*(int*)((long)(ulong)s + 24L) = -1;
		*(short*)((long)(ulong)s + 28L) = 0;
		*(sbyte*)((long)(ulong)s + 30L) = 0;
	}

	/// <summary>
	/// Adds 16 times _Pos to the begin pointer held in the vector's first word, with no bounds
	/// check, so the caller must pass _Pos below the size. For example, begin 0x1000 and _Pos 3
	/// give 0x1030.
	/// </summary>
	internal unsafe static MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* Bitmask2TextVectorAt(std.cf* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t*)(16u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void Bitmask2TextVectorDestroy(std.cf* s)
	{
		aed(s);
	}

	/// <summary>
	/// The allocator holds no state, so constructing it only returns the same pointer. The other
	/// AllocatorConstruct helpers work the same way.
	/// </summary>
	internal unsafe static std.cg* Bitmask2TextAllocatorConstruct(std.cg* s)
	{
		return s;
	}

	/// <summary>
	/// Element stride is 24 bytes, the size zeroed by InitValueRange2TextOrConversion.
	/// </summary>
	internal unsafe static MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* ValueRange2TextOrConversionVectorAt(std.ch* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t*)(24u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void ValueRange2TextOrConversionVectorDestroy(std.ch* s)
	{
		aei(s);
	}

	internal unsafe static std.ci* ValueRange2TextOrConversionAllocatorConstruct(std.ci* s)
	{
		return s;
	}

	internal unsafe static MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* Value2TextOrConversionVectorAt(std.cj* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t*)(16u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void Value2TextOrConversionVectorDestroy(std.cj* s)
	{
		aen(s);
	}

	internal unsafe static std.ck* Value2TextOrConversionAllocatorConstruct(std.ck* s)
	{
		return s;
	}

	internal unsafe static MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* ValueRange2TextVectorAt(std.cl* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.ValueRange2Text_t*)(24u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void ValueRange2TextVectorDestroy(std.cl* s)
	{
		aes(s);
	}

	internal unsafe static std.cm* ValueRange2TextAllocatorConstruct(std.cm* s)
	{
		return s;
	}

	internal unsafe static MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* ValueRange2ValueVectorAt(std.cn* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.ValueRange2Value_t*)(24u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void ValueRange2ValueVectorDestroy(std.cn* s)
	{
		aex(s);
	}

	internal unsafe static std.co* ValueRange2ValueAllocatorConstruct(std.co* s)
	{
		return s;
	}

	/// <summary>
	/// Uses an 8-byte stride, the smallest element indexed here.
	/// </summary>
	internal unsafe static MDF4Lib.IMDF4LibStructs.Text2Text_t* Text2TextVectorAt(std.cp* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.Text2Text_t*)(8u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void Text2TextVectorDestroy(std.cp* s)
	{
		afc(s);
	}

	internal unsafe static std.cq* Text2TextAllocatorConstruct(std.cq* s)
	{
		return s;
	}

	internal unsafe static MDF4Lib.IMDF4LibStructs.Text2Value_t* Text2ValueVectorAt(std.cr* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.Text2Value_t*)(16u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void Text2ValueVectorDestroy(std.cr* s)
	{
		afh(s);
	}

	internal unsafe static std.cs* Text2ValueAllocatorConstruct(std.cs* s)
	{
		return s;
	}

	internal unsafe static MDF4Lib.IMDF4LibStructs.Value2Text_t* Value2TextVectorAt(std.ct* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.Value2Text_t*)(16u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void Value2TextVectorDestroy(std.ct* s)
	{
		afm(s);
	}

	internal unsafe static std.cu* Value2TextAllocatorConstruct(std.cu* s)
	{
		return s;
	}

	internal unsafe static MDF4Lib.IMDF4LibStructs.Value2Value_t* Value2ValueVectorAt(std.cv* s, uint _Pos)
	{
		return (MDF4Lib.IMDF4LibStructs.Value2Value_t*)(16u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void Value2ValueVectorDestroy(std.cv* s)
	{
		afr(s);
	}

	internal unsafe static std.cw* Value2ValueAllocatorConstruct(std.cw* s)
	{
		return s;
	}

	internal unsafe static uint* UIntVectorAt(std.cx* s, uint _Pos)
	{
		return (uint*)(4u * _Pos + (ulong)(*(int*)s));
	}

	/// <summary>
	/// Capacity in elements is (capacity word minus begin) divided by 4; if that already covers the
	/// request, nothing happens. Above 1073741823, which is 2^30 - 1 and the most 4-byte elements a
	/// 32-bit address space holds, afy is called before agh.
	/// </summary>
	internal unsafe static void UIntVectorReserve(std.cx* s, uint _Newcapacity)
	{
		if (_Newcapacity <= (uint)((*(int*)((long)(ulong)s + 8L) - *(int*)s) >> 2))
		{
			return;
		}
		if (_Newcapacity > 1073741823)
		{
			afy();
		}
		agh(s, _Newcapacity);
	}

	internal unsafe static void UIntVectorPushBack(std.cx* s, uint* _Val)
	{
		zh(s, _Val);
	}

	internal unsafe static void UIntVectorDestroy(std.cx* s)
	{
		afz(s);
	}

	/// <summary>
	/// Three zero words make an empty vector: begin, end and capacity all null.
	/// </summary>
	internal unsafe static std.cx* UIntVectorConstruct(std.cx* s)
	{
		*(int*)s = 0;
		*(int*)((long)(ulong)s + 4L) = 0;
		*(int*)((long)(ulong)s + 8L) = 0;
		return s;
	}

	/// <summary>
	/// Steps 24 bytes back from the end pointer to reach the last element. The vector must not be
	/// empty, or the result points before begin.
	/// </summary>
	internal unsafe static std.cz* StringEntryVectorBack(std.cy* s)
	{
		return (std.cz*)(*(int*)((long)(ulong)s + 4L) - 24);
	}

	internal unsafe static void StringEntryVectorReserve(std.cy* s, uint _Newcapacity)
	{
		// Uses a 24-byte element size. 178956970 is 4294967295 divided by 24, rounded down, the
		// largest element count that fits in 32 bits.
		if (_Newcapacity <= (uint)((*(int*)((long)(ulong)s + 8L) - *(int*)s) / 24))
		{
			return;
		}
		if (_Newcapacity > 178956970)
		{
			ago();
		}
		agx(s, _Newcapacity);
	}

	internal unsafe static void StringEntryVectorPushBack(std.cy* s, std.cz* _Val)
	{
		zn(s, _Val);
	}

	internal unsafe static void StringEntryVectorEmplaceBack(std.cy* s, std.cz* _Val)
	{
		zo(s, _Val);
	}

	internal unsafe static void StringEntryVectorDestroy(std.cy* s)
	{
		agp(s);
	}

	internal unsafe static std.cy* StringEntryVectorConstruct(std.cy* s)
	{
		*(int*)s = 0;
		*(int*)((long)(ulong)s + 4L) = 0;
		*(int*)((long)(ulong)s + 8L) = 0;
		return s;
	}

	internal unsafe static MDF4Lib.IChannelGroup** ChannelGroupVectorAt(std.da* s, uint _Pos)
	{
		return (MDF4Lib.IChannelGroup**)(4u * _Pos + (ulong)(*(int*)s));
	}

	/// <summary>
	/// Minus binds tighter than &gt;&gt;, so this computes (end - begin) &gt;&gt; 2. For example,
	/// 12 bytes gives 3 elements.
	/// </summary>
	internal unsafe static uint ChannelGroupVectorSize(std.da* s)
	{
		return (uint)(*(int*)((long)(ulong)s + 4L) - *(int*)s >> 2);
	}

	internal unsafe static void ChannelGroupVectorDestroy(std.da* s)
	{
		ahc(s);
	}

	internal unsafe static std.db* ChannelGroupAllocatorConstruct(std.db* s)
	{
		return s;
	}

	/// <summary>
	/// Reads the 32-bit handle slot and returns its target. The result is null only if a null sink
	/// was stored, and LogSinkHandleValue below does exactly the same.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static ILogSink LogSinkHandleTarget(dc* s)
	{
		IntPtr pointer = new IntPtr(*(int*)s);
		GCHandle handle = (GCHandle)pointer;
		return (ILogSink)handle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static ILogSink LogSinkHandleValue(dc* s)
	{
		IntPtr pointer = new IntPtr(*(int*)s);
		GCHandle handle = (GCHandle)pointer;
		return (ILogSink)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void LogSinkHandleFree(dc* s)
	{
		IntPtr pointer = new IntPtr(*(int*)s);
		GCHandle handle = (GCHandle)pointer;
		handle.Free();
		*(int*)s = 0;
	}

	/// <summary>
	/// GCHandle.Alloc creates a normal handle, which keeps t alive until LogSinkHandleFree runs.
	/// The handle is stored as a 32-bit int in the slot.
	/// </summary>
	internal unsafe static dc* LogSinkHandleConstruct(dc* s, ILogSink t)
	{
		GCHandle handle = GCHandle.Alloc((object)t);
		IntPtr pointer = (IntPtr)handle;
		*(int*)s = (int)pointer.ToPointer();
		return s;
	}

	internal unsafe static uint** UIntPointerVectorAt(std.dd* s, uint _Pos)
	{
		return (uint**)(4u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static uint** UIntPointerVectorData(std.dd* s)
	{
		return (uint**)(*(int*)s);
	}

	/// <summary>
	/// The guard records only the vector's address, in its first word.
	/// </summary>
	internal unsafe static std.v.__l2.bw* UIntPointerVectorGuardConstruct(std.v.__l2.bw* s, std.dd* _This)
	{
		*(int*)s = (int)_This;
		return s;
	}

	internal unsafe static void UIntPointerVectorDestroy(std.dd* s)
	{
		ahl(s);
	}

	internal unsafe static std.dd* UIntPointerVectorConstruct(std.dd* s)
	{
		*(int*)s = 0;
		*(int*)((long)(ulong)s + 4L) = 0;
		*(int*)((long)(ulong)s + 8L) = 0;
		return s;
	}

	internal unsafe static std.df* UIntArrayPointerVectorAt(std.de* s, uint _Pos)
	{
		return (std.df*)(4u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void UIntArrayPointerVectorDestroy(std.de* s)
	{
		ahp(s);
	}

	internal unsafe static std.dg* UIntArrayPointerAllocatorConstruct(std.dg* s)
	{
		return s;
	}

	internal unsafe static uint* UIntArrayPointerGet(std.df* s)
	{
		return (uint*)(*(int*)s);
	}

	/// <summary>
	/// A null pointer is skipped; any other pointer is passed to bug.
	/// </summary>
	internal unsafe static void UIntArrayPointerDestroy(std.df* s)
	{
		uint* pointer = (uint*)(*(int*)s);
		if (pointer != null)
		{
			bug(pointer);
		}
	}

	/// <summary>
	/// Self-assignment does nothing. Otherwise _Right's pointer moves into s, _Right is zeroed, and
	/// s's old pointer, if any, goes to bug. For example, with s holding A and _Right holding B,
	/// afterwards s holds B, _Right holds 0, and A is passed to bug.
	/// </summary>
	internal unsafe static std.df* UIntArrayPointerMoveAssign(std.df* s, std.df* _Right)
	{
		if (s != _Right)
		{
			uint* moved = (uint*)(*(int*)_Right);
			*(int*)_Right = 0;
			uint* previous = (uint*)(*(int*)s);
			*(int*)s = (int)moved;
			if (previous != null)
			{
				bug((void*)previous);
			}
		}
		return s;
	}

	internal unsafe static std.di* ByteArrayPointerVectorAt(std.dh* s, uint _Pos)
	{
		return (std.di*)(4u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void ByteArrayPointerVectorDestroy(std.dh* s)
	{
		ahw(s);
	}

	internal unsafe static std.dj* ByteArrayPointerAllocatorConstruct(std.dj* s)
	{
		return s;
	}

	internal unsafe static byte* ByteArrayPointerGet(std.di* s)
	{
		return (byte*)(*(int*)s);
	}

	/// <summary>
	/// Same as UIntArrayPointerDestroy, for byte buffers: null is skipped.
	/// </summary>
	internal unsafe static void ByteArrayPointerDestroy(std.di* s)
	{
		byte* pointer = (byte*)(*(int*)s);
		if (pointer != null)
		{
			bug(pointer);
		}
	}

	/// <summary>
	/// Same move as UIntArrayPointerMoveAssign. _Right is emptied before the old buffer is
	/// released, so only s ends up holding the moved pointer.
	/// </summary>
	internal unsafe static std.di* ByteArrayPointerMoveAssign(std.di* s, std.di* _Right)
	{
		if (s != _Right)
		{
			byte* moved = (byte*)(*(int*)_Right);
			*(int*)_Right = 0;
			byte* previous = (byte*)(*(int*)s);
			*(int*)s = (int)moved;
			if (previous != null)
			{
				bug((void*)previous);
			}
		}
		return s;
	}

	/// <summary>
	/// Elements are 12 bytes apart, so _Pos 2 sits 24 bytes past begin.
	/// </summary>
	internal unsafe static std.dl* ElementVectorAt(std.dk* s, uint _Pos)
	{
		return (std.dl*)(12u * _Pos + (ulong)(*(int*)s));
	}

	internal unsafe static void ElementVectorDestroy(std.dk* s)
	{
		aif(s);
	}

	internal unsafe static std.dm* ElementAllocatorConstruct(std.dm* s)
	{
		return s;
	}
}
