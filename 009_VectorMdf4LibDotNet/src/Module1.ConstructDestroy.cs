/*
 * Supplies the construct, initialize, copy, allocate and destroy helpers that Module1's other
 * parts call on raw unmanaged memory. Each structure is addressed by fixed byte offsets that
 * assume 4-byte pointers. Construct and Initialize overloads zero or fill fields in place, while
 * CopyMemmove and UninitializedCopy move whole ranges with memmove and return the end of the
 * written range. Allocate and Deallocate form a matched pair in which blocks of 4096 bytes or more
 * get 32-byte alignment and a hidden back pointer. The string helpers read a small-buffer layout
 * with the char count at offset 16 and capacity at offset 20, switching from inline to heap
 * storage at capacity 8.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Numerics;

internal partial class Module1
{
    /// <summary>
    /// Identity overload: returns the given pointer unchanged, so callers can take an element's
    /// address with no further work.
    /// </summary>
    internal static unsafe std.du* AddressOf(std.du* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe std.dz* AddressOf(std.dz* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Stores the pointed-to byte pointer into the first word of the pair and returns the pair; the
    /// tag argument only selects this overload and is never read.
    /// </summary>
    internal static unsafe std.gf* ConstructCompressedPair(std.gf* pair, std._Zero_then_variadic_args_t tag, byte** value)
    {
        *(byte**)pair = *value;
        return pair;
    }

    internal static unsafe std.ge* ConstructCompressedPair(std.ge* pair, std._Zero_then_variadic_args_t tag, uint** value)
    {
        *(uint**)pair = *value;
        return pair;
    }

    /// <summary>
    /// Zeroes the 8-byte bitmask at offset 0 and the conversion pointer at offset 8. The
    /// constructed flag stays false only if a write throws, and then the finally block calls the
    /// two-pointer delete overload, whose body is empty, so nothing is freed.
    /// </summary>
    internal static unsafe void Construct(std.cg* allocator, MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(long*)_Ptr = 0L;
            *(int*)((byte*)_Ptr + 8) = 0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Clears min and max at offsets 0 and 8, then the embedded text-or-conversion part at offset
    /// 16: its flag byte at +4 and its pointer word at +0. The allocator argument is never read.
    /// </summary>
    internal static unsafe void Construct(std.ci* allocator, MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.TextOrConversion_t* textOrConversion;
        MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(double*)_Ptr = 0.0;
            *(double*)((byte*)_Ptr + 8) = 0.0;
            textOrConversion = (MDF4Lib.IMDF4LibStructs.TextOrConversion_t*)((byte*)_Ptr + 16);
            *(sbyte*)((byte*)textOrConversion + 4) = 0;
            *(int*)textOrConversion = 0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Same pattern as the range form, with a single key at offset 0 and the text-or-conversion
    /// part starting at offset 8 instead of 16.
    /// </summary>
    internal static unsafe void Construct(std.ck* allocator, MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.TextOrConversion_t* textOrConversion;
        MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(double*)_Ptr = 0.0;
            textOrConversion = (MDF4Lib.IMDF4LibStructs.TextOrConversion_t*)((byte*)_Ptr + 8);
            *(sbyte*)((byte*)textOrConversion + 4) = 0;
            *(int*)textOrConversion = 0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Clears min, max and the 4-byte result pointer at offset 16.
    /// </summary>
    internal static unsafe void Construct(std.cm* allocator, MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(double*)_Ptr = 0.0;
            *(double*)((byte*)_Ptr + 8) = 0.0;
            *(int*)((byte*)_Ptr + 16) = 0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Clears three doubles at offsets 0, 8 and 16: min, max and result.
    /// </summary>
    internal static unsafe void Construct(std.co* allocator, MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(double*)_Ptr = 0.0;
            *(double*)((byte*)_Ptr + 8) = 0.0;
            *(double*)((byte*)_Ptr + 16) = 0.0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Clears the two 4-byte text pointers at offsets 0 and 4.
    /// </summary>
    internal static unsafe void Construct(std.cq* allocator, MDF4Lib.IMDF4LibStructs.Text2Text_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.Text2Text_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(int*)_Ptr = 0;
            *(int*)((byte*)_Ptr + 4) = 0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Clears the key pointer at offset 0 and the double result at offset 8; bytes 4 to 7 are not
    /// written.
    /// </summary>
    internal static unsafe void Construct(std.cs* allocator, MDF4Lib.IMDF4LibStructs.Text2Value_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.Text2Value_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(int*)_Ptr = 0;
            *(double*)((byte*)_Ptr + 8) = 0.0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Clears the double key at offset 0 and the text pointer at offset 8.
    /// </summary>
    internal static unsafe void Construct(std.cu* allocator, MDF4Lib.IMDF4LibStructs.Value2Text_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.Value2Text_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(double*)_Ptr = 0.0;
            *(int*)((byte*)_Ptr + 8) = 0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    internal static unsafe void Construct(std.cw* allocator, MDF4Lib.IMDF4LibStructs.Value2Value_t* _Ptr)
    {
        MDF4Lib.IMDF4LibStructs.Value2Value_t* target = _Ptr;
        bool constructed = false;
        try
        {
            *(double*)_Ptr = 0.0;
            *(double*)((byte*)_Ptr + 8) = 0.0;
            constructed = true;
        }

        finally
        {
            if (!constructed)
            {
                delete((void*)target, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Sets the single 4-byte word to zero; the matching Destroy and ScalarDeletingDestructor
    /// overloads pass that word to bug only when it is nonzero.
    /// </summary>
    internal static unsafe void Construct(std.dg* allocator, std.df* _Ptr)
    {
        *(int*)_Ptr = 0;
    }

    internal static unsafe void Construct(std.dj* allocator, std.di* _Ptr)
    {
        *(int*)_Ptr = 0;
    }

    /// <summary>
    /// Zeroes three 4-byte words, the same empty layout that Initialize(std.dl*) writes.
    /// </summary>
    internal static unsafe void Construct(std.dm* allocator, std.dl* _Ptr)
    {
        *(int*)_Ptr = 0;
        *(int*)((byte*)_Ptr + 4) = 0;
        *(int*)((byte*)_Ptr + 8) = 0;
    }

    /// <summary>
    /// Copies the pointed-to double into place; the allocator is not used.
    /// </summary>
    internal static unsafe void Construct(std.dn* allocator, double* _Ptr, double* value)
    {
        *_Ptr = *value;
    }

    /// <summary>
    /// Copies the channel pointer range [_First, _Last) to _Dest with memmove, so overlapping
    /// ranges are handled, and returns one past the last written slot. The count is in bytes: three
    /// 4-byte pointers give 12 bytes and a result of _Dest plus 12 bytes. An empty range copies
    /// nothing and returns _Dest.
    /// </summary>
    internal static unsafe MDF4Lib.IChannel** CopyMemmove(MDF4Lib.IChannel** _First, MDF4Lib.IChannel** _Last, MDF4Lib.IChannel** _Dest)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (MDF4Lib.IChannel**)((byte*)_Dest + count);
    }

    internal static unsafe void Construct(std.dv* allocator, std.du* _Ptr)
    {
        *(int*)_Ptr = 0;
        *(int*)((byte*)_Ptr + 4) = 0;
        *(int*)((byte*)_Ptr + 8) = 0;
    }

    /// <summary>
    /// Same byte-count memmove copy as the IChannel** overload, applied to a range of byte
    /// pointers.
    /// </summary>
    internal static unsafe byte** CopyMemmove(byte** _First, byte** _Last, byte** _Dest)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (byte**)((byte*)_Dest + count);
    }

    internal static unsafe void Construct(std.ea* allocator, std.dz* _Ptr)
    {
        *(int*)_Ptr = 0;
        *(int*)((byte*)_Ptr + 4) = 0;
        *(int*)((byte*)_Ptr + 8) = 0;
    }

    internal static unsafe void Construct(std.ed* allocator, char* _Ptr, char* value)
    {
        *_Ptr = *value;
    }

    /// <summary>
    /// Here the elements are uint values, so copying 5 of them moves 20 bytes and returns _Dest +
    /// 5.
    /// </summary>
    internal static unsafe uint* CopyMemmove(uint* _First, uint* _Last, uint* _Dest)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (uint*)((byte*)_Dest + count);
    }

    /// <summary>
    /// Reads the first word; zero leaves nothing to do, and any other value is passed to bug.
    /// </summary>
    internal static unsafe void Destroy(std.dg* allocator, std.df* _Ptr)
    {
        int state = *(int*)_Ptr;
        if (state != 0)
        {
            bug(state);
        }
    }

    internal static unsafe void Destroy(std.dj* allocator, std.di* _Ptr)
    {
        int state = *(int*)_Ptr;
        if (state != 0)
        {
            bug(state);
        }
    }

    /// <summary>
    /// Hands all cleanup to aij with the object pointer; the allocator is not read.
    /// </summary>
    internal static unsafe void Destroy(std.dm* allocator, std.dl* _Ptr)
    {
        aij(_Ptr);
    }

    /// <summary>
    /// Releases the buffer through Tidy, which leaves all three words zero.
    /// </summary>
    internal static unsafe void Destroy(std.dv* allocator, std.du* _Ptr)
    {
        Tidy(_Ptr);
    }

    internal static unsafe void Destroy(std.ea* allocator, std.dz* _Ptr)
    {
        akn(_Ptr);
    }

    /// <summary>
    /// The body is empty, so calling it on any byte range, including an empty one, has no effect.
    /// </summary>
    internal static unsafe void DestroyRange(byte* first, byte* last, std.go* allocator, std.ab tag)
    {
    }

    internal static unsafe uint** Unwrap(uint** _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Returns the tag object it was given; the first and last arguments only select the overload.
    /// </summary>
    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetIteratorCategory(std._Really_trivial_ptr_iterator_tag* category, uint*** first, uint*** last)
    {
        return category;
    }

    /// <summary>
    /// Copies into uninitialized storage with the same memmove as CopyMemmove and returns the end
    /// of the written range; the allocator, category and tag arguments are not read.
    /// </summary>
    internal static unsafe uint** UninitializedCopy(uint** _First, uint** _Last, uint** _Dest, std.gh* allocator, std._Really_trivial_ptr_iterator_tag category, std.ab tag)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (uint**)((byte*)_Dest + count);
    }

    /// <summary>
    /// Writes the raw end pointer back into the caller's iterator slot and returns that slot.
    /// </summary>
    internal static unsafe uint*** SeekWrapped(uint*** _Dest, uint** _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe double* Unwrap(double* _Src)
    {
        return _Src;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetIteratorCategory(std._Really_trivial_ptr_iterator_tag* category, double** first, double** last)
    {
        return category;
    }

    /// <summary>
    /// Double version: 4 doubles move 32 bytes, and the result is _Dest + 4.
    /// </summary>
    internal static unsafe double* UninitializedCopy(double* _First, double* _Last, double* _Dest, std.dn* allocator, std._Really_trivial_ptr_iterator_tag category, std.ab tag)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (double*)((byte*)_Dest + count);
    }

    internal static unsafe double** SeekWrapped(double** _Dest, double* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe byte* Unwrap(byte* _Src)
    {
        return _Src;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetIteratorCategory(std._Really_trivial_ptr_iterator_tag* category, byte** first, byte** last)
    {
        return category;
    }

    internal static unsafe byte* UninitializedCopy(byte* _First, byte* _Last, byte* _Dest, std.go* allocator, std._Really_trivial_ptr_iterator_tag category, std.ab tag)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (byte*)((byte*)_Dest + count);
    }

    internal static unsafe byte** SeekWrapped(byte** _Dest, byte* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* GetIteratorCategory(std._Really_trivial_ptr_iterator_tag* category, char** first, char** last)
    {
        return category;
    }

    /// <summary>
    /// For 2-byte chars the byte count is twice the element count; for example, 6 chars move 12
    /// bytes.
    /// </summary>
    internal static unsafe char* UninitializedCopy(char* _First, char* _Last, char* _Dest, std.ed* allocator, std._Really_trivial_ptr_iterator_tag category, std.ab tag)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (char*)((byte*)_Dest + count);
    }

    internal static unsafe char** SeekWrapped(char** _Dest, char* _Src)
    {
        *_Dest = _Src;
        return _Dest;
    }

    /// <summary>
    /// Passes a nonzero first word to bug, then frees the 4-byte object only when bit 0 of flags is
    /// set. With flags 0 only the cleanup runs and the memory stays allocated; self is returned
    /// either way.
    /// </summary>
    internal static unsafe void* ScalarDeletingDestructor(std.df* self, uint flags)
    {
        int state = *(int*)self;
        if (state != 0)
        {
            bug(state);
        }

        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 4u);
        }

        return (void*)self;
    }

    internal static unsafe void* ScalarDeletingDestructor(std.di* self, uint flags)
    {
        int state = *(int*)self;
        if (state != 0)
        {
            bug(state);
        }

        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 4u);
        }

        return (void*)self;
    }

    /// <summary>
    /// Same flag rule for a 12-byte object, with cleanup done by aij before any freeing.
    /// </summary>
    internal static unsafe void* ScalarDeletingDestructor(std.dl* self, uint flags)
    {
        aij(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 12u);
        }

        return (void*)self;
    }

    /// <summary>
    /// Tidy releases the buffer first; bit 0 of flags then decides whether the 12-byte object
    /// itself is freed.
    /// </summary>
    internal static unsafe void* ScalarDeletingDestructor(std.du* self, uint flags)
    {
        Tidy(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 12u);
        }

        return (void*)self;
    }

    /// <summary>
    /// Cleanup is done by akn; the object size passed to delete is 12 bytes.
    /// </summary>
    internal static unsafe void* ScalarDeletingDestructor(std.dz* self, uint flags)
    {
        akn(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 12u);
        }

        return (void*)self;
    }

    /// <summary>
    /// Sets all three words to zero, the state with no buffer, and returns self for chaining.
    /// </summary>
    internal static unsafe std.dl* Initialize(std.dl* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe void DestroyVector(std.du* self)
    {
        Tidy(self);
    }

    internal static unsafe std.du* Initialize(std.du* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe std.dz* Initialize(std.dz* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe std.fa* Initialize(std.fa* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe std.fg* Initialize(std.fg* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Treats the object as three pointers, with first at offset 0 and end of storage at offset 8.
    /// A null first means nothing is held, and the words are left as they are. Otherwise the whole
    /// capacity end - first is freed in bytes, e.g. first 0x1000 and end 0x1040 free 64 bytes. All
    /// three words are then zeroed, so a second Tidy does nothing.
    /// </summary>
    internal static unsafe void Tidy(std.du* self)
    {
        byte* first = *(byte**)self;
        if (first != null)
        {
            byte* end = *(byte**)((byte*)self + 8);
            Deallocate((void*)first, (uint)(end - first), 1u, 1u);
            *(int*)self = 0;
            *(int*)((byte*)self + 4) = 0;
            *(int*)((byte*)self + 8) = 0;
        }
    }

    internal static unsafe std.fn* Initialize(std.fn* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Forward overloads return their argument unchanged.
    /// </summary>
    internal static unsafe byte** Forward(byte** _Arg)
    {
        return _Arg;
    }

    internal static unsafe uint** Forward(uint** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// One-word form of the empty state.
    /// </summary>
    internal static unsafe std.df* Initialize(std.df* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe std.di* Initialize(std.di* self)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe double* Forward(double* _Arg)
    {
        return _Arg;
    }

    internal static unsafe char* Forward(char* _Arg)
    {
        return _Arg;
    }

    internal static unsafe uint** CopyMemmove(uint** _First, uint** _Last, uint** _Dest)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (uint**)((byte*)_Dest + count);
    }

    internal static unsafe double* CopyMemmove(double* _First, double* _Last, double* _Dest)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (double*)((byte*)_Dest + count);
    }

    internal static unsafe byte* CopyMemmove(byte* _First, byte* _Last, byte* _Dest)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (byte*)((byte*)_Dest + count);
    }

    internal static unsafe char* CopyMemmove(char* _First, char* _Last, char* _Dest)
    {
        uint count = (uint)((byte*)_Last - (byte*)_First);
        memmove((void*)_Dest, (void*)_First, count);
        return (char*)((byte*)_Dest + count);
    }

    /// <summary>
    /// The tag only selects this overload; the object is set to three zero words.
    /// </summary>
    internal static unsafe std.hs* Initialize(std.hs* self, std._Zero_then_variadic_args_t tag)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe std.hy* Initialize(std.hy* self, std._Zero_then_variadic_args_t tag)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe std.ih* Initialize(std.ih* self, std._Zero_then_variadic_args_t tag)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    internal static unsafe std.gn* Initialize(std.gn* self)
    {
        *(int*)self = 0;
        *(int*)((byte*)self + 4) = 0;
        *(int*)((byte*)self + 8) = 0;
        return self;
    }

    /// <summary>
    /// Leaves the object untouched and returns it.
    /// </summary>
    internal static unsafe std.go* Initialize(std.go* self)
    {
        return self;
    }

    internal static unsafe char* Unwrap(char* _Src)
    {
        return _Src;
    }

    internal static unsafe std.ed* Forward(std.ed* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Placement-delete counterpart with an empty body, so the failure path in the Construct
    /// overloads frees no memory.
    /// </summary>
    internal static unsafe void delete(void* pointer, void* place)
    {
    }

    /// <summary>
    /// Walks forward to the first null char and returns the distance in chars, not bytes. An empty
    /// string returns 0; for "ab" the scan stops at index 2 and the result is 2. The input must be
    /// null-terminated.
    /// </summary>
    internal static unsafe uint StringLength(char* _First)
    {
        char* end = _First;
        if (*_First != '\0')
        {
            do
            {
                end++;
            }
            while (*end != '\0');
        }

        return (uint)(end - _First);
    }

    internal static uint ToSize(uint _Len)
    {
        return _Len;
    }

    /// <summary>
    /// Stores six 4-byte string pointers at offsets 0 to 20, then valueCount at 24, type at 28 and
    /// ro at 30. Separator is written at offset 20, right after lang, although it is the last
    /// parameter, so field order differs from parameter order.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.FieldProperties_t* Initialize(MDF4Lib.IMDF4LibStructs.FieldProperties_t* self, char* name, char* value, char* unit, char* desc, char* lang, short type, [MarshalAs(UnmanagedType.U1)] bool ro, int valueCount, char* separator)
    {
        *(char**)self = name;
        *(char**)((byte*)self + 4) = value;
        *(char**)((byte*)self + 8) = unit;
        *(char**)((byte*)self + 12) = desc;
        *(char**)((byte*)self + 16) = lang;
        *(char**)((byte*)self + 20) = separator;
        *(int*)((byte*)self + 24) = valueCount;
        *(short*)((byte*)self + 28) = type;
        *(bool*)((byte*)self + 30) = ro;
        return self;
    }

    /// <summary>
    /// Applies the small-buffer rule: with the capacity at offset 20 below 8 the chars sit inline
    /// from offset 0, otherwise offset 0 holds a heap pointer. The offset is then added in chars,
    /// so _Off 3 lands 6 bytes in. No bounds check is made against the count at offset 16.
    /// </summary>
    internal static unsafe char* ElementAt(std.cz* self, uint _Off)
    {
        char* buffer = (char*)self;
        if (*(uint*)((byte*)self + 20) >= 8u)
        {
            buffer = *(char**)self;
        }

        return buffer + _Off;
    }

    /// <summary>
    /// Reads the char count stored at offset 16.
    /// </summary>
    internal static unsafe uint Size(std.cz* self)
    {
        return *(uint*)((byte*)self + 16);
    }

    /// <summary>
    /// Makes the same inline-or-heap choice as ElementAt, with offset zero.
    /// </summary>
    internal static unsafe char* GetPointer(std.ix* self)
    {
        char* buffer = (char*)self;
        if (*(uint*)((byte*)self + 20) >= 8u)
        {
            buffer = *(char**)self;
        }

        return buffer;
    }

    internal static unsafe char* GetPointer(std.cz* self)
    {
        char* buffer = (char*)self;
        if (*(uint*)((byte*)self + 20) >= 8u)
        {
            buffer = *(char**)self;
        }

        return buffer;
    }

    internal static unsafe char* GetConstPointer(std.ix* self)
    {
        char* buffer = (char*)self;
        if (*(uint*)((byte*)self + 20) >= 8u)
        {
            buffer = *(char**)self;
        }

        return buffer;
    }

    /// <summary>
    /// The shift doubles the count because each char is 2 bytes, so _N 10 moves 20 bytes; memmove's
    /// return value is passed back as a char pointer.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N)
    {
        return (char*)memmove((void*)_S1, (void*)_S2, _N << 1);
    }

    internal static unsafe char* MoveChars(char* _First1, char* _First2, uint _Count)
    {
        return (char*)memmove((void*)_First1, (void*)_First2, _Count << 1);
    }

    /// <summary>
    /// Returns a fixed maximum element count; the allocator itself is not read.
    /// </summary>
    internal static unsafe uint MaxSize(std.ed* allocator)
    {
        return 2147483647u;
    }

    /// <summary>
    /// The allocator lives at the object's own address, so the cast alone yields it.
    /// </summary>
    internal static unsafe std.ed* GetAllocator(std.iy* self)
    {
        return (std.ed*)self;
    }

    internal static unsafe std.ed* GetAllocator(std.iz* self)
    {
        return (std.ed*)self;
    }

    /// <summary>
    /// Returns a pointer to the smaller value, not a copy of it. On a tie the left pointer is
    /// returned, so 5 and 5 give _Left.
    /// </summary>
    internal static unsafe uint* Min(uint* _Left, uint* _Right)
    {
        uint* result;
        if (*_Right >= *_Left)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }

        return result;
    }

    internal static int IntMax()
    {
        return int.MaxValue;
    }

    /// <summary>
    /// This limit is one less than the value MaxSize(std.ed*) returns.
    /// </summary>
    internal static unsafe uint MaxSize(std.cz* self)
    {
        return 2147483646u;
    }

    internal static unsafe std.ix* GetValue(std.iy* self)
    {
        return (std.ix*)self;
    }

    internal static unsafe std.ix* GetValue(std.iz* self)
    {
        return (std.ix*)self;
    }

    /// <summary>
    /// Also returns _Left on a tie, because the test is &gt;=.
    /// </summary>
    internal static unsafe uint* Max(uint* _Left, uint* _Right)
    {
        uint* result;
        if (*_Left >= *_Right)
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }

        return result;
    }

    internal static void RaiseBadArrayNewLength()
    {
        bui();
    }

    internal static unsafe void* AllocateBytes(uint _Bytes, uint _Align)
    {
        void* result = @new(_Bytes);
        if (result == null)
        {
            _invalid_parameter_noinfo_noreturn();
        }

        return result;
    }

    internal static unsafe void* Allocate(uint _Count, uint _Sz, uint _Align)
    {
        if (_Count == 0u)
        {
            return null;
        }

        if (uint.MaxValue / _Sz < _Count)
        {
            RaiseBadArrayNewLength();
        }

        uint bytes = _Count * _Sz;
        // Large blocks get 35 extra bytes: up to 31 to reach a 32-byte boundary, plus 4 for the
        // saved block pointer.
        if (bytes >= 4096u)
        {
            uint padded = bytes + 35u;
            // Catches bytes + 35 wrapping past uint.MaxValue, since the wrapped sum comes out no
            // larger than bytes.
            if (padded <= bytes)
            {
                RaiseBadArrayNewLength();
            }

            byte* block = (byte*)@new(padded);
            if (block == null)
            {
                _invalid_parameter_noinfo_noreturn();
            }

            // Rounds block + 35 down to a multiple of 32 by clearing the low five bits, so the
            // result is always 4 to 35 bytes past block. For example, block 0x1004 gives 0x1027,
            // rounded to 0x1020, 28 bytes in. The original block pointer goes into the 4 bytes
            // just before it, where Deallocate finds it.
            byte* aligned = (byte*)(((uint)block + 35u) & 4294967264u);
            *((byte**)aligned - 1) = block;
            return aligned;
        }

        void* result = @new(bytes);
        if (result == null)
        {
            _invalid_parameter_noinfo_noreturn();
        }

        return result;
    }

    /// <summary>
    /// Counts are in chars, so each element is 2 bytes; 3000 chars make 6000 bytes and take the
    /// aligned large-block path.
    /// </summary>
    internal static unsafe char* Allocate(std.ed* allocator, uint _Count)
    {
        return (char*)Allocate(_Count, 2u, 2u);
    }

    internal static unsafe char* ToAddress(char* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Placement form: returns the given address without allocating.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where)
    {
        return _Where;
    }

    internal static unsafe char** Forward(char** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void Construct(std.ed* allocator, char** _Ptr, char** value)
    {
        *_Ptr = *value;
    }

    internal static unsafe std.ed* Move(std.ed* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.cz* Move(std.cz* _Val)
    {
        return _Val;
    }

    internal static unsafe std.ed* AsConst(std.ed* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void CopyAllocator(std.ed* _Left, std.ed* _Right, std.ab tag)
    {
    }

    internal static unsafe void CopyAllocator(std.ed* _Left, std.ed* _Right)
    {
    }

    internal static unsafe void ConstructStorage(std.iz* self, std.ed* _Al)
    {
    }

    internal static unsafe std.ix* Move(std.ix* _Val)
    {
        return _Val;
    }

    internal static unsafe std.cz* Forward(std.cz* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void OrphanAll(std._Container_base0* self)
    {
    }

    internal static unsafe void OrphanAll(std.iz* self)
    {
    }

    /// <summary>
    /// Capacity 8 or more means the text lives on the heap; the same threshold is used in
    /// ElementAt, GetPointer and Tidy.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLarge(std.ix* self)
    {
        return *(uint*)((byte*)self + 20) >= 8u;
    }

    internal static unsafe std.ed* GetConstAllocator(std.iy* self)
    {
        return (std.ed*)self;
    }

    internal static unsafe std.ed* GetConstAllocator(std.iz* self)
    {
        return (std.ed*)self;
    }

    internal static unsafe void Destroy(std.ed* allocator, char** _Ptr)
    {
    }

    internal static unsafe char** Move(char** _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Reverses Allocate. Blocks under 4096 bytes go straight to delete. For larger blocks the size
    /// is recomputed with the same 35-byte padding, and the pointer must be 32-byte aligned. The
    /// saved pointer just before it must also lie below it by 4 to 35 bytes; with 0x1020 and saved
    /// 0x1004 the distance is 28, so 0x1004 is freed. A failed check or an overflowing size reaches
    /// _invalid_parameter_noinfo_noreturn.
    /// </summary>
    internal static unsafe void Deallocate(void* _Ptr, uint _Count, uint _Sz, uint _Align)
    {
        uint bytes = 0u;
        byte* block = null;
        if (_Count <= uint.MaxValue / _Sz)
        {
            bytes = _Count * _Sz;
            if (bytes < 4096u)
            {
                delete(_Ptr, bytes);
                return;
            }

            uint padded = bytes + 35u;
            if (padded > bytes)
            {
                bytes = padded;
                if (((uint)_Ptr & 31u) == 0u)
                {
                    block = *((byte**)_Ptr - 1);
                    if (block < (byte*)_Ptr)
                    {
                        uint offset = (uint)((byte*)_Ptr - block);
                        if (4u <= offset && offset <= 35u)
                        {
                            delete((void*)block, bytes);
                            return;
                        }
                    }
                }
            }
        }

        _invalid_parameter_noinfo_noreturn();
        delete((void*)block, bytes);
    }

    /// <summary>
    /// Frees a char buffer. _Count is in chars and is doubled to bytes, so it must match the count
    /// given to Allocate or the size class chosen may differ.
    /// </summary>
    internal static unsafe void Deallocate(std.ed* allocator, char* _Ptr, uint _Count)
    {
        Deallocate((void*)_Ptr, _Count, 2u, 2u);
    }

    /// <summary>
    /// Frees the heap buffer only when the capacity is 8 or more, passing capacity + 1 chars;
    /// capacity 15 frees 16 chars, or 32 bytes. It then writes the empty inline state, with count
    /// 0, capacity 7 and a null first char, the same state InitializeEmpty sets.
    /// </summary>
    internal static unsafe void Tidy(std.cz* self)
    {
        uint capacity = *(uint*)((byte*)self + 20);
        if (capacity >= 8u)
        {
            Deallocate(*(void**)self, capacity + 1u, 2u, 2u);
        }

        *(int*)((byte*)self + 16) = 0;
        *(int*)((byte*)self + 20) = 7;
        *(short*)self = 0;
    }

    internal static unsafe std.ix._Bxty* AddressOf(std.ix._Bxty* self)
    {
        return self;
    }

    /// <summary>
    /// The body is empty, so calling it changes nothing.
    /// </summary>
    internal static unsafe void Destroy(std.ix._Bxty* self)
    {
    }

    internal static unsafe void Destroy(std.ix* self)
    {
    }

    internal static unsafe void Destroy(std.iy* self)
    {
    }

    internal static unsafe void Destroy(std.iz* self)
    {
    }

    internal static unsafe std.ix* GetConstValue(std.iy* self)
    {
        return (std.ix*)self;
    }

    internal static unsafe std.ix* GetConstValue(std.iz* self)
    {
        return (std.ix*)self;
    }

    internal static unsafe void AssignChar(char* _Left, char* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Sets up the empty inline form without freeing anything, so it should only be applied to
    /// storage that holds no heap buffer.
    /// </summary>
    internal static unsafe void InitializeEmpty(std.cz* self)
    {
        *(int*)((byte*)self + 16) = 0;
        *(int*)((byte*)self + 20) = 7;
        *(short*)self = 0;
    }

    internal static unsafe std.ed* AddressOf(std.ed* self)
    {
        return self;
    }

    /// <summary>
    /// Writes the 64-bit bitmask at offset 0 and the conversion pointer at offset 8.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* Initialize(MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* self, ulong bitmask, MDF4Lib.IConversion* conversion)
    {
        *(ulong*)self = bitmask;
        *(MDF4Lib.IConversion**)((byte*)self + 8) = conversion;
        return self;
    }

    /// <summary>
    /// The text-or-conversion part starts at offset 16. Its flag byte at 16 + 4 is cleared and its
    /// first word takes the conversion pointer, matching Initialize(TextOrConversion_t*).
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* Initialize(MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* self, double min, double max, MDF4Lib.IConversion* pConversion)
    {
        *(double*)self = min;
        *(double*)((byte*)self + 8) = max;
        *(sbyte*)((byte*)self + 16 + 4) = 0;
        *(MDF4Lib.IConversion**)((byte*)self + 16) = pConversion;
        return self;
    }

    /// <summary>
    /// Same embedded layout as the range form, moved to offset 8 after the single key.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* Initialize(MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* self, double key, MDF4Lib.IConversion* pConversion)
    {
        *(double*)self = key;
        *(sbyte*)((byte*)self + 8 + 4) = 0;
        *(MDF4Lib.IConversion**)((byte*)self + 8) = pConversion;
        return self;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* Initialize(MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* self, double min, double max, char* result)
    {
        *(double*)self = min;
        *(double*)((byte*)self + 8) = max;
        *(char**)((byte*)self + 16) = result;
        return self;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Text_t* Initialize(MDF4Lib.IMDF4LibStructs.Value2Text_t* self, double key, char* result)
    {
        *(double*)self = key;
        *(char**)((byte*)self + 8) = result;
        return self;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Text_t* Initialize(MDF4Lib.IMDF4LibStructs.Text2Text_t* self, char* key, char* result)
    {
        *(char**)self = key;
        *(char**)((byte*)self + 4) = result;
        return self;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Value_t* Initialize(MDF4Lib.IMDF4LibStructs.Text2Value_t* self, char* key, double result)
    {
        *(char**)self = key;
        *(double*)((byte*)self + 8) = result;
        return self;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange_t* Initialize(MDF4Lib.IMDF4LibStructs.ValueRange_t* self, double min, double max)
    {
        *(double*)self = min;
        *(double*)((byte*)self + 8) = max;
        return self;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* Initialize(MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* self, double min, double max, double result)
    {
        *(double*)self = min;
        *(double*)((byte*)self + 8) = max;
        *(double*)((byte*)self + 16) = result;
        return self;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Value_t* Initialize(MDF4Lib.IMDF4LibStructs.Value2Value_t* self, double key, double result)
    {
        *(double*)self = key;
        *(double*)((byte*)self + 8) = result;
        return self;
    }

    /// <summary>
    /// Clears the flag byte at offset 4 and stores the conversion pointer at offset 0; the range
    /// and value initializers make the same two writes inline.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.TextOrConversion_t* Initialize(MDF4Lib.IMDF4LibStructs.TextOrConversion_t* self, MDF4Lib.IConversion* pConversion)
    {
        *(sbyte*)((byte*)self + 4) = 0;
        *(MDF4Lib.IConversion**)self = pConversion;
        return self;
    }

    /// <summary>
    /// Hands the object to the runtime's exception-pointer destroy routine.
    /// </summary>
    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* self)
    {
        __ExceptionPtrDestroy((void*)self);
    }

    /// <summary>
    /// Copies _Rhs into self through the runtime copy routine and returns self for chained
    /// assignment.
    /// </summary>
    [SpecialName]
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy((void*)self, (void*)_Rhs);
        return self;
    }

    internal static unsafe void AssignByte(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Ignores other and sets self's first word to zero, so the assigned container keeps no link
    /// from the source.
    /// </summary>
    [SpecialName]
    internal static unsafe std._Container_base12* AssignContainer(std._Container_base12* self, std._Container_base12* other)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// A null parent leaves the iterator unchanged; otherwise the iterator takes the parent's first
    /// word.
    /// </summary>
    internal static unsafe void Adopt(std._Iterator_base12* self, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(int*)self = *(int*)_Parent;
        }
    }

    /// <summary>
    /// Returns the held pointer and clears the slot, so the object no longer refers to it and the
    /// caller holds the only copy.
    /// </summary>
    internal static unsafe sbyte* ReleasePointer(msclr.interop.details.kg* self)
    {
        sbyte* pointer = *(sbyte**)self;
        *(sbyte**)self = null;
        return pointer;
    }

    internal static unsafe sbyte* GetPointer(msclr.interop.details.kg* self)
    {
        return *(sbyte**)self;
    }

    /// <summary>
    /// Passes the first word to bug without clearing it.
    /// </summary>
    internal static unsafe void FreePointer(msclr.interop.details.kg* self)
    {
        bug(*(int*)self);
    }
}
