internal partial class Module1
{
    /// <summary>
    /// Computes a new element count when growing the buffer behind s, whose elements are 4 bytes.
    /// It reads the words at offsets 8 and 0 as addresses and shifts their byte distance right by 2
    /// to get the current capacity. It then proposes capacity plus half of it and returns the
    /// larger of that proposal and _Newsize. With capacity 10 the proposal is 15, so a request of
    /// 12 yields 15 and a request of 20 yields 20. With capacity 0 the proposal is 0 and _Newsize
    /// comes back unchanged.
    /// </summary>
    internal static unsafe uint bao(global::std.dd* s, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((nint)s + 8) - *(int*)s) >> 2);
        uint geometric;
        uint growth = capacity >> 1;
        // The test is written as capacity > limit - growth so that capacity + growth is never
        // formed when it would pass the limit that baq reports. In that case _Newsize is returned
        // as is. For capacity 800000000, growth is 400000000 and the bound is 673741823, so this
        // branch is taken.
        if (capacity > 1073741823u - growth)
        {
            return _Newsize;
        }
        // Only reached when the sum stays within the limit, so this addition cannot wrap.
        geometric = growth + capacity;
        uint result;
        if (geometric >= _Newsize)
        {
            result = geometric;
        }
        else
        {
            result = _Newsize;
        }
        return result;
    }

    /// <summary>
    /// Copies the bytes from _First up to _Last into _Dest with memmove, so the source and
    /// destination ranges may overlap. The count is the raw byte distance between the two
    /// addresses, not an element count.
    /// </summary>
    internal static unsafe void bap(global::std.dd* s, uint** _First, uint** _Last, uint** _Dest)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Element limit for the 4-byte buffer kind; bao uses the same constant as its growth ceiling.
    /// </summary>
    internal static unsafe uint baq(global::std.dd* s)
    {
        return 1073741823u;
    }

    /// <summary>
    /// Number of used 4-byte elements: the byte distance from the word at offset 0 to the word at
    /// offset 4, shifted right by 2, so 40 bytes give 10. Capacity, as measured in bao, goes to
    /// offset 8 instead.
    /// </summary>
    internal static unsafe uint bar(global::std.dd* s)
    {
        return (uint)((*(int*)((nint)s + 4) - *(int*)s) >> 2);
    }

    /// <summary>
    /// Obtains storage for _Count 4-byte elements through blo, passing 4 for both size arguments.
    /// The byte-sized bbi passes 1 and 1 the same way, and the bmp release calls in bav, bbc and
    /// bbn use the matching pair for their element width.
    /// </summary>
    internal static unsafe uint** bas(global::std.gh* s, uint _Count)
    {
        return (uint**)blo(_Count, 4u, 4u);
    }

    /// <summary>
    /// Returns s itself as the result.
    /// </summary>
    internal static unsafe global::std.gh* bat(global::std.gh* s)
    {
        return s;
    }

    internal static unsafe void bau(global::std.dl* s, double* __unnamed000, double* __unnamed001)
    {
    }

    /// <summary>
    /// Swaps in a new buffer of 8-byte elements. If the word at offset 0 is non-zero, the old
    /// buffer is released through bmp first. Then the three words are rewritten as the new start,
    /// start plus _Newsize times 8, and start plus _Newcapacity times 8. The release must come
    /// first because it reads the old words before they are overwritten. Example: _Newvec at 1000
    /// with size 3 and capacity 6 gives 1000, 1024 and 1048.
    /// </summary>
    internal static unsafe void bav(global::std.dl* s, double* _Newvec, uint _Newsize, uint _Newcapacity)
    {
        uint oldVec = (uint)(*(int*)s);
        // A zero start word means no buffer is installed, so there is nothing to hand to bmp.
        if (oldVec != 0u)
        {
            // The byte distance from start to capacity end is shifted right by 3 to give a count
            // of doubles. That count goes to bmp together with the size pair 8 and 8.
            bmp((void*)oldVec, (uint)((int)((uint)(*(int*)((nint)s + 8)) - oldVec) >> 3), 8u, 8u);
        }
        *(int*)s = (int)_Newvec;
        *(int*)((nint)s + 4) = (int)((nint)_Newvec + (int)_Newsize * 8);
        *(int*)((nint)s + 8) = (int)((nint)_Newvec + (int)_Newcapacity * 8);
    }

    /// <summary>
    /// Same growth rule as bao, for 8-byte elements. Current capacity is the distance from offset 0
    /// to offset 8 shifted right by 3, the proposal is one and a half times that, and the result is
    /// the larger of the proposal and _Newsize. Capacity 4 gives growth 2 and proposal 6, so a
    /// request for 5 returns 6 and a request for 9 returns 9.
    /// </summary>
    internal static unsafe uint baw(global::std.dl* s, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((nint)s + 8) - *(int*)s) >> 3);
        uint geometric;
        uint growth = capacity >> 1;
        // Ceiling check against 536870911, the 8-byte element limit, done by subtraction so the
        // sum is never computed when it would exceed it; past it, _Newsize is returned unchanged.
        if (capacity > 536870911u - growth)
        {
            return _Newsize;
        }
        geometric = growth + capacity;
        uint result;
        if (geometric >= _Newsize)
        {
            result = geometric;
        }
        else
        {
            result = _Newsize;
        }
        return result;
    }

    /// <summary>
    /// Overlap-tolerant memmove of the double range from _First up to _Last into _Dest, counted in
    /// bytes.
    /// </summary>
    internal static unsafe void bax(global::std.dl* s, double* _First, double* _Last, double* _Dest)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Zeroes the 32-bit words at offsets 0, 4 and 8 of s and returns s, so any size or capacity
    /// later derived as a difference of these words starts at zero.
    /// </summary>
    internal static unsafe global::std.ff* bay(global::std.ff* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe void baz(global::std.cd* s, global::MDF4Lib.IChannel** __unnamed000, global::MDF4Lib.IChannel** __unnamed001)
    {
    }

    /// <summary>
    /// Returns the address of the word at offset 4 inside s, typed as a byte-pointer slot, so a
    /// caller can read or overwrite that word in place.
    /// </summary>
    internal static unsafe byte** cav(global::std.fg* s)
    {
        return (byte**)((nint)s + 4);
    }

    internal static unsafe void bba(global::std.du* s, byte* __unnamed000, byte* __unnamed001)
    {
    }

    /// <summary>
    /// Byte-element counterpart of bav. An old buffer with a non-zero start word is released
    /// through bmp using the byte distance from offset 0 to offset 8 and size arguments 1 and 1.
    /// The start, used end and capacity end are then set to _Newvec, _Newvec plus _Newsize, and
    /// _Newvec plus _Newcapacity, with no scaling since each element is one byte.
    /// </summary>
    internal static unsafe void bbc(global::std.du* s, byte* _Newvec, uint _Newsize, uint _Newcapacity)
    {
        uint oldVec = (uint)(*(int*)s);
        if (oldVec != 0u)
        {
            // For one-byte elements the raw address difference is already the element count, so no
            // shift is applied before bmp.
            bmp((void*)oldVec, (uint)(*(int*)((nint)s + 8)) - oldVec, 1u, 1u);
        }
        *(int*)s = (int)_Newvec;
        *(int*)((nint)s + 4) = (int)((nint)_Newvec + (int)_Newsize);
        *(int*)((nint)s + 8) = (int)((nint)_Newvec + (int)_Newcapacity);
    }

    /// <summary>
    /// Growth rule for byte elements. Capacity is the raw byte distance from offset 0 to offset 8,
    /// the proposal is capacity plus half of it, and the larger of that and _Newsize is returned.
    /// Capacity 7 gives growth 3 and proposal 10, so a request for 8 returns 10.
    /// </summary>
    internal static unsafe uint bbd(global::std.du* s, uint _Newsize)
    {
        uint capacity = (uint)(*(int*)((nint)s + 8) - *(int*)s);
        uint geometric;
        uint growth = capacity >> 1;
        // Ceiling check against the limit that bbh reports, written as a subtraction so capacity +
        // growth cannot overflow.
        if (capacity > 2147483647u - growth)
        {
            return _Newsize;
        }
        geometric = growth + capacity;
        uint result;
        if (geometric >= _Newsize)
        {
            result = geometric;
        }
        else
        {
            result = _Newsize;
        }
        return result;
    }

    internal static unsafe void bbe(global::std.du* s, byte* _First, byte* _Last)
    {
    }

    /// <summary>
    /// memmove copy of the bytes from _First up to _Last into _Dest; overlapping ranges are
    /// allowed.
    /// </summary>
    internal static unsafe void bbf(global::std.du* s, byte* _First, byte* _Last, byte* _Dest)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Capacity in bytes, measured from the word at offset 0 to the word at offset 8. It differs
    /// from bar in ending at offset 8 rather than offset 4, and it needs no shift for one-byte
    /// elements.
    /// </summary>
    internal static unsafe uint bbg(global::std.du* s)
    {
        return (uint)(*(int*)((nint)s + 8) - *(int*)s);
    }

    /// <summary>
    /// Byte-buffer limit, the same constant bbd and bbo use as their ceilings.
    /// </summary>
    internal static unsafe uint bbh(global::std.du* s)
    {
        return 2147483647u;
    }

    /// <summary>
    /// Requests _Count one-byte elements from blo, with 1 and 1 as the size arguments.
    /// </summary>
    internal static unsafe byte* bbi(global::std.go* s, uint _Count)
    {
        return (byte*)blo(_Count, 1u, 1u);
    }

    /// <summary>
    /// Hands _Count bytes at _Ptr to bmp with 1 and 1 as size arguments, mirroring the arguments
    /// bbi passes to blo.
    /// </summary>
    internal static unsafe void bbj(global::std.go* s, byte* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 1u, 1u);
    }

    /// <summary>
    /// Zeroes the three words at offsets 0, 4 and 8 of s and returns s.
    /// </summary>
    internal static unsafe global::std.fk* bbk(global::std.fk* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe void bbl(global::std.ce* s, byte** __unnamed000, byte** __unnamed001)
    {
    }

    internal static unsafe void bbm(global::std.dz* s, char* __unnamed000, char* __unnamed001)
    {
    }

    /// <summary>
    /// Counterpart of bav for 2-byte char elements. An old buffer, if present, is released with its
    /// capacity in elements and size arguments 2 and 2. The three words are then set to _Newvec,
    /// _Newvec plus 2 × _Newsize, and _Newvec plus 2 × _Newcapacity. Size 5 and capacity 8 at
    /// address 2000 give 2000, 2010 and 2016.
    /// </summary>
    internal static unsafe void bbn(global::std.dz* s, char* _Newvec, uint _Newsize, uint _Newcapacity)
    {
        uint oldVec = (uint)(*(int*)s);
        if (oldVec != 0u)
        {
            // The capacity byte distance is shifted right by 1 to count 2-byte chars before
            // release.
            bmp((void*)oldVec, (uint)((int)((uint)(*(int*)((nint)s + 8)) - oldVec) >> 1), 2u, 2u);
        }
        *(int*)s = (int)_Newvec;
        *(int*)((nint)s + 4) = (int)((nint)_Newvec + (int)_Newsize * 2);
        *(int*)((nint)s + 8) = (int)((nint)_Newvec + (int)_Newcapacity * 2);
    }

    /// <summary>
    /// Growth rule for 2-byte elements, the same shape as bao. Capacity is the byte distance from
    /// offset 0 to offset 8, halved. The proposal adds half of that capacity again, and _Newsize is
    /// returned when it is larger or when the proposal would pass 2147483647. Capacity 6 gives
    /// proposal 9.
    /// </summary>
    internal static unsafe uint bbo(global::std.dz* s, uint _Newsize)
    {
        uint capacity = (uint)((*(int*)((nint)s + 8) - *(int*)s) >> 1);
        uint geometric;
        uint growth = capacity >> 1;
        if (capacity > 2147483647u - growth)
        {
            return _Newsize;
        }
        geometric = growth + capacity;
        uint result;
        if (geometric >= _Newsize)
        {
            result = geometric;
        }
        else
        {
            result = _Newsize;
        }
        return result;
    }

    /// <summary>
    /// Overlap-tolerant memmove of the char range into _Dest, counted in bytes, so 3 chars move 6
    /// bytes.
    /// </summary>
    internal static unsafe void bbp(global::std.dz* s, char* _First, char* _Last, char* _Dest)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Returns the same 4-byte element limit as baq.
    /// </summary>
    internal static unsafe uint bbr(global::std.gh* __unnamed000)
    {
        return 1073741823u;
    }

    /// <summary>
    /// Address of the word at offset 4 of s, typed as a slot holding a uint**.
    /// </summary>
    internal static unsafe uint*** cac(global::std.ex* s)
    {
        return (uint***)((nint)s + 4);
    }

    /// <summary>
    /// Reinterprets s as a gh pointer at the same address; no bytes are read or moved.
    /// </summary>
    internal static unsafe global::std.gh* cae(global::std.ex* s)
    {
        return (global::std.gh*)s;
    }

    /// <summary>
    /// Same overlap-tolerant byte copy as bap, with one extra by-value argument.
    /// </summary>
    internal static unsafe void bbs(global::std.dd* s, uint** _First, uint** _Last, uint** _Dest, global::std.ab __unnamed003)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Same double copy as bax, with one extra by-value argument.
    /// </summary>
    internal static unsafe void bbt(global::std.dl* s, double* _First, double* _Last, double* _Dest, global::std.ab __unnamed003)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Returns a uint with every bit set, the largest value a uint can hold.
    /// </summary>
    internal static unsafe uint bbu(global::std.go* __unnamed000)
    {
        return ~(uint)0;
    }

    /// <summary>
    /// Returns the address of the word at offset 8 of s; cde below returns the same address.
    /// </summary>
    internal static unsafe byte** bbv(global::std.fg* s)
    {
        return (byte**)((nint)s + 8);
    }

    internal static unsafe byte** cde(global::std.fg* s)
    {
        return (byte**)((nint)s + 8);
    }

    /// <summary>
    /// Reinterprets s as a go pointer at the same address.
    /// </summary>
    internal static unsafe global::std.go* cax(global::std.fg* s)
    {
        return (global::std.go*)s;
    }

    internal static unsafe void bbw(global::std.fg* s)
    {
    }

    /// <summary>
    /// Byte-range memmove into _Dest, the same as bbf, with one extra by-value argument.
    /// </summary>
    internal static unsafe void bbx(global::std.du* s, byte* _First, byte* _Last, byte* _Dest, global::std.ab __unnamed003)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Char-range memmove into _Dest, the same as bbp, with one extra by-value argument.
    /// </summary>
    internal static unsafe void bby(global::std.dz* s, char* _First, char* _Last, char* _Dest, global::std.ab __unnamed003)
    {
        memmove((void*)_Dest, (void*)_First, (uint)((int)((nint)_Last - (nint)_First)));
    }

    /// <summary>
    /// Returns s.
    /// </summary>
    internal static unsafe global::std.ed* bbz(global::std.ed* s, global::std.ed* _Al)
    {
        return s;
    }

    /// <summary>
    /// Reinterprets s as a gh pointer at the same address.
    /// </summary>
    internal static unsafe global::std.gh* cci(global::std.hn* s)
    {
        return (global::std.gh*)s;
    }

    /// <summary>
    /// Reinterprets s as a go pointer at the same address.
    /// </summary>
    internal static unsafe global::std.go* ccu(global::std.hy* s)
    {
        return (global::std.go*)s;
    }

    /// <summary>
    /// Writes _Ptr into the first 32-bit word of s and returns s.
    /// </summary>
    internal static unsafe global::std.ev* bcb(global::std.ev* s, byte* _Ptr)
    {
        *(int*)s = (int)_Ptr;
        return s;
    }

    /// <summary>
    /// Writes _Ptr into the first 32-bit word of s and returns s.
    /// </summary>
    internal static unsafe global::std.et* bcc(global::std.et* s, uint* _Ptr)
    {
        *(int*)s = (int)_Ptr;
        return s;
    }

    /// <summary>
    /// Hands back _Arg unchanged; bcf through bdp below do the same for their own types.
    /// </summary>
    internal static unsafe global::std.cg* bcd(global::std.cg* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Zeroes the three 32-bit words of s at offsets 0, 4 and 8 and returns s. bcg through bdr
    /// below repeat this exactly for other container types, each paired with an identity helper
    /// just before it.
    /// </summary>
    internal static unsafe global::std.gt* bce(global::std.gt* s, global::std._One_then_variadic_args_t __unnamed000, global::std.cg* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.ci* bcf(global::std.ci* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.gv* bcg(global::std.gv* s, global::std._One_then_variadic_args_t __unnamed000, global::std.ci* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.ck* bch(global::std.ck* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.gx* bci(global::std.gx* s, global::std._One_then_variadic_args_t __unnamed000, global::std.ck* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.cm* bcj(global::std.cm* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.gz* bck(global::std.gz* s, global::std._One_then_variadic_args_t __unnamed000, global::std.cm* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.co* bcl(global::std.co* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hb* bcm(global::std.hb* s, global::std._One_then_variadic_args_t __unnamed000, global::std.co* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.cq* bcn(global::std.cq* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hd* bco(global::std.hd* s, global::std._One_then_variadic_args_t __unnamed000, global::std.cq* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.cs* bcp(global::std.cs* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hf* bcq(global::std.hf* s, global::std._One_then_variadic_args_t __unnamed000, global::std.cs* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.cu* bcr(global::std.cu* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hh* bcs(global::std.hh* s, global::std._One_then_variadic_args_t __unnamed000, global::std.cu* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.cw* bct(global::std.cw* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hj* bcu(global::std.hj* s, global::std._One_then_variadic_args_t __unnamed000, global::std.cw* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.db* bcv(global::std.db* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hl* bcw(global::std.hl* s, global::std._One_then_variadic_args_t __unnamed000, global::std.db* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.dg* bcx(global::std.dg* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.ho* bcy(global::std.ho* s, global::std._One_then_variadic_args_t __unnamed000, global::std.dg* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.dj* bcz(global::std.dj* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hq* bda(global::std.hq* s, global::std._One_then_variadic_args_t __unnamed000, global::std.dj* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.dm* bdb(global::std.dm* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hu* bdc(global::std.hu* s, global::std._One_then_variadic_args_t __unnamed000, global::std.dm* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.dn* bdd(global::std.dn* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hs* bde(global::std.hs* s, global::std._One_then_variadic_args_t __unnamed000, global::std.dn* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.dq* bdf(global::std.dq* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hw* bdg(global::std.hw* s, global::std._One_then_variadic_args_t __unnamed000, global::std.dq* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.ds* bdh(global::std.ds* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Zero-initialises fd the same way as the others; its argument type ds also appears in bej and
    /// bem.
    /// </summary>
    internal static unsafe global::std.fd* bdi(global::std.fd* s, global::std._One_then_variadic_args_t __unnamed000, global::std.ds* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.dv* bdj(global::std.dv* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.hz* bdk(global::std.hz* s, global::std._One_then_variadic_args_t __unnamed000, global::std.dv* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.dx* bdl(global::std.dx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.fi* bdm(global::std.fi* s, global::std._One_then_variadic_args_t __unnamed000, global::std.dx* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.ea* bdn(global::std.ea* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.ib* bdo(global::std.ib* s, global::std._One_then_variadic_args_t __unnamed000, global::std.ea* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.ec* bdp(global::std.ec* _Arg)
    {
        return _Arg;
    }

    internal static unsafe global::std.ie* bdq(global::std.ie* s, global::std._One_then_variadic_args_t __unnamed000, global::std.ec* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    /// <summary>
    /// Last of the zero-initialisers; its _Val1 type ed is the one bbz returns and bge and bgj
    /// receive.
    /// </summary>
    internal static unsafe global::std.ih* bdr(global::std.ih* s, global::std._One_then_variadic_args_t __unnamed000, global::std.ed* _Val1)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe void bej(global::MDF4Lib.IChannel** __unnamed000, global::MDF4Lib.IChannel** __unnamed001, global::std.ds* __unnamed002, global::std.ab __unnamed003)
    {
    }

    /// <summary>
    /// Returns _Src unchanged.
    /// </summary>
    internal static unsafe global::MDF4Lib.IChannel** bek(global::MDF4Lib.IChannel** _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Returns s.
    /// </summary>
    internal static unsafe global::std._Really_trivial_ptr_iterator_tag* bel(global::std._Really_trivial_ptr_iterator_tag* s, global::MDF4Lib.IChannel*** __unnamed000, global::MDF4Lib.IChannel*** __unnamed001)
    {
        return s;
    }

    /// <summary>
    /// Copies from _First up to _Last into _Dest with memmove and returns the address just past the
    /// last byte written, so a caller can continue from there. The count is the byte distance:
    /// three 4-byte entries give 12 and the result is _Dest + 12. An empty range copies nothing and
    /// returns _Dest itself.
    /// </summary>
    internal static unsafe global::MDF4Lib.IChannel** bem(global::MDF4Lib.IChannel** _First, global::MDF4Lib.IChannel** _Last, global::MDF4Lib.IChannel** _Dest, global::std.ds* __unnamed003, global::std._Really_trivial_ptr_iterator_tag __unnamed004, global::std.ab __unnamed005)
    {
        // The address difference is taken through int before becoming the uint byte count passed
        // to memmove.
        uint count = (uint)((int)((nint)_Last - (nint)_First));
        memmove((void*)_Dest, (void*)_First, count);
        return (global::MDF4Lib.IChannel**)((nint)_Dest + (int)count);
    }

    internal static unsafe global::std._Unused_parameter* ben(global::std._Unused_parameter* s, global::std.ab* __unnamed000)
    {
        return s;
    }

    /// <summary>
    /// Stores _Src as a 32-bit word at _Dest and returns _Dest.
    /// </summary>
    internal static unsafe global::MDF4Lib.IChannel*** beo(global::MDF4Lib.IChannel*** _Dest, global::MDF4Lib.IChannel** _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }

    internal static unsafe void bes(byte** __unnamed000, byte** __unnamed001, global::std.dx* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe byte** bet(byte** _Src)
    {
        return _Src;
    }

    internal static unsafe global::std._Really_trivial_ptr_iterator_tag* beu(global::std._Really_trivial_ptr_iterator_tag* s, byte*** __unnamed000, byte*** __unnamed001)
    {
        return s;
    }

    /// <summary>
    /// Same copy-and-return-end as bem, for byte* entries.
    /// </summary>
    internal static unsafe byte** bev(byte** _First, byte** _Last, byte** _Dest, global::std.dx* __unnamed003, global::std._Really_trivial_ptr_iterator_tag __unnamed004, global::std.ab __unnamed005)
    {
        uint count = (uint)((int)((nint)_Last - (nint)_First));
        memmove((void*)_Dest, (void*)_First, count);
        return (byte**)((nint)_Dest + (int)count);
    }

    /// <summary>
    /// Stores _Src as a 32-bit word at _Dest and returns _Dest.
    /// </summary>
    internal static unsafe byte*** bew(byte*** _Dest, byte** _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }

    internal static unsafe void bfb(global::MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* __unnamed001, global::std.cg* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfc(global::MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* __unnamed001, global::std.ci* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfd(global::MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* __unnamed001, global::std.ck* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfe(global::MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* __unnamed001, global::std.cm* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bff(global::MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* __unnamed001, global::std.co* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfg(global::MDF4Lib.IMDF4LibStructs.Text2Text_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.Text2Text_t* __unnamed001, global::std.cq* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfh(global::MDF4Lib.IMDF4LibStructs.Text2Value_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.Text2Value_t* __unnamed001, global::std.cs* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfi(global::MDF4Lib.IMDF4LibStructs.Value2Text_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.Value2Text_t* __unnamed001, global::std.cu* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfj(global::MDF4Lib.IMDF4LibStructs.Value2Value_t* __unnamed000, global::MDF4Lib.IMDF4LibStructs.Value2Value_t* __unnamed001, global::std.cw* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfk(uint* __unnamed000, uint* __unnamed001, global::std.ep* __unnamed002, global::std.ab __unnamed003)
    {
    }

    /// <summary>
    /// Returns _Src unchanged.
    /// </summary>
    internal static unsafe uint* bfl(uint* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Returns s.
    /// </summary>
    internal static unsafe global::std._Really_trivial_ptr_iterator_tag* bfm(global::std._Really_trivial_ptr_iterator_tag* s, uint** __unnamed000, uint** __unnamed001)
    {
        return s;
    }

    /// <summary>
    /// Same copy-and-return-end as bem, for uint elements. Five uints of 4 bytes give a count of
    /// 20, so the result is _Dest + 20 bytes, which is _Dest + 5 as a uint*.
    /// </summary>
    internal static unsafe uint* bfn(uint* _First, uint* _Last, uint* _Dest, global::std.ep* __unnamed003, global::std._Really_trivial_ptr_iterator_tag __unnamed004, global::std.ab __unnamed005)
    {
        uint count = (uint)((int)((nint)_Last - (nint)_First));
        memmove((void*)_Dest, (void*)_First, count);
        return (uint*)((nint)_Dest + (int)count);
    }

    /// <summary>
    /// Stores _Src as a 32-bit word at _Dest and returns _Dest.
    /// </summary>
    internal static unsafe uint** bfo(uint** _Dest, uint* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }

    /// <summary>
    /// Returns _Src unchanged.
    /// </summary>
    internal static unsafe global::std.cz* bfq(global::std.cz* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Stores _Src as a 32-bit word at _Dest and returns _Dest.
    /// </summary>
    internal static unsafe global::std.cz** bft(global::std.cz** _Dest, global::std.cz* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }

    internal static unsafe void bfu(global::MDF4Lib.IChannelGroup** __unnamed000, global::MDF4Lib.IChannelGroup** __unnamed001, global::std.db* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bfv(uint** __unnamed000, uint** __unnamed001, global::std.gh* __unnamed002, global::std.ab __unnamed003)
    {
    }

    /// <summary>
    /// Walks from _First to _Last in 4-byte steps, reading each 32-bit word as an address and
    /// calling bug on it when it is non-zero; zero words are skipped. An empty range makes no call
    /// because the do-while is guarded by the first test. The loop meets _Last only if the byte
    /// distance is a multiple of 4.
    /// </summary>
    internal static unsafe void bfw(global::std.df* _First, global::std.df* _Last, global::std.dg* _Al, global::std.cc __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                void* _Ptr = (void*)(*(int*)_First);
                if (_Ptr != null)
                {
                    bug(_Ptr);
                }
                // Advances exactly 4 bytes, the width of the word read at the top of the loop.
                _First = (global::std.df*)((nint)_First + 4);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// Same walk as bfw over di elements: each non-zero 32-bit word is passed to bug, zero words
    /// are skipped, and an empty range does nothing.
    /// </summary>
    internal static unsafe void bfx(global::std.di* _First, global::std.di* _Last, global::std.dj* _Al, global::std.cc __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                void* _Ptr = (void*)(*(int*)_First);
                if (_Ptr != null)
                {
                    bug(_Ptr);
                }
                _First = (global::std.di*)((nint)_First + 4);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// Calls aij once for each 12-byte element from _First up to _Last. Twelve bytes is the
    /// three-word width that bav writes into a dl, so each step lands on the next element. An empty
    /// range makes no call, and the loop ends only when the distance is a multiple of 12.
    /// </summary>
    internal static unsafe void bfy(global::std.dl* _First, global::std.dl* _Last, global::std.dm* _Al, global::std.cc __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                aij(_First);
                _First = (global::std.dl*)((nint)_First + 12);
            } while (_First != _Last);
        }
    }

    internal static unsafe void bfz(double* __unnamed000, double* __unnamed001, global::std.dn* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bga(double** __unnamed000, double** __unnamed001, global::std.dq* __unnamed002, global::std.ab __unnamed003)
    {
    }

    /// <summary>
    /// Same 12-byte walk as bfy over du elements, calling bjy on each; du is the type whose three
    /// words bbc rewrites.
    /// </summary>
    internal static unsafe void bgb(global::std.du* _First, global::std.du* _Last, global::std.dv* _Al, global::std.cc __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                bjy(_First);
                _First = (global::std.du*)((nint)_First + 12);
            } while (_First != _Last);
        }
    }

    /// <summary>
    /// Same 12-byte walk over dz elements, calling akn on each; dz is the type whose three words
    /// bbn rewrites.
    /// </summary>
    internal static unsafe void bgc(global::std.dz* _First, global::std.dz* _Last, global::std.ea* _Al, global::std.cc __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                akn(_First);
                _First = (global::std.dz*)((nint)_First + 12);
            } while (_First != _Last);
        }
    }

    internal static unsafe void bgd(char** __unnamed000, char** __unnamed001, global::std.ec* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bge(char* __unnamed000, char* __unnamed001, global::std.ed* __unnamed002, global::std.ab __unnamed003)
    {
    }

    internal static unsafe void bgf(byte* _First, byte* _Last, global::std.go* _Al)
    {
    }

    /// <summary>
    /// Copies the uint* range with memmove and returns _Dest plus the byte count, the slot just
    /// past the last copied entry.
    /// </summary>
    internal static unsafe uint** bgg(uint** _First, uint** _Last, uint** _Dest, global::std.gh* _Al)
    {
        uint count = (uint)((int)((nint)_Last - (nint)_First));
        memmove((void*)_Dest, (void*)_First, count);
        return (uint**)((nint)_Dest + (int)count);
    }

    /// <summary>
    /// Double version of the copy-and-return-end helpers: 3 doubles are 24 bytes, so the result is
    /// _Dest + 24 bytes, three doubles on.
    /// </summary>
    internal static unsafe double* bgh(double* _First, double* _Last, double* _Dest, global::std.dn* _Al)
    {
        uint count = (uint)((int)((nint)_Last - (nint)_First));
        memmove((void*)_Dest, (void*)_First, count);
        return (double*)((nint)_Dest + (int)count);
    }

    /// <summary>
    /// Byte version: the result is _Dest plus the number of bytes copied, and an empty range
    /// returns _Dest.
    /// </summary>
    internal static unsafe byte* bgi(byte* _First, byte* _Last, byte* _Dest, global::std.go* _Al)
    {
        uint count = (uint)((int)((nint)_Last - (nint)_First));
        memmove((void*)_Dest, (void*)_First, count);
        return (byte*)((nint)_Dest + (int)count);
    }

    /// <summary>
    /// Char version: 4 chars are 8 bytes, so the result lies 4 chars after _Dest.
    /// </summary>
    internal static unsafe char* bgj(char* _First, char* _Last, char* _Dest, global::std.ed* _Al)
    {
        uint count = (uint)((int)((nint)_Last - (nint)_First));
        memmove((void*)_Dest, (void*)_First, count);
        return (char*)((nint)_Dest + (int)count);
    }

    /// <summary>
    /// Zeroes the three words of s and returns s; bgl through bhc below do the same for their own
    /// types.
    /// </summary>
    internal static unsafe global::std.fo* bgk(global::std.fo* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.fp* bgl(global::std.fp* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.fq* bgm(global::std.fq* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.fr* bgn(global::std.fr* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.fs* bgo(global::std.fs* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.ft* bgp(global::std.ft* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.fu* bgq(global::std.fu* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.fv* bgr(global::std.fv* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.fw* bgs(global::std.fw* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gd* bgt(global::std.gd* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gi* bgu(global::std.gi* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gj* bgv(global::std.gj* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gk* bgw(global::std.gk* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gl* bgx(global::std.gl* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gm* bgy(global::std.gm* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gp* bgz(global::std.gp* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gq* bha(global::std.gq* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gr* bhb(global::std.gr* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    internal static unsafe global::std.gs* bhc(global::std.gs* s)
    {
        *(int*)s = 0;
        *(int*)((nint)s + 4) = 0;
        *(int*)((nint)s + 8) = 0;
        return s;
    }

    /// <summary>
    /// Returns _Ptr unchanged; bhe through bhp below are the same pass-through for other pointer
    /// types.
    /// </summary>
    internal static unsafe global::MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* bhd(global::MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* bhe(global::MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* bhf(global::MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* bhg(global::MDF4Lib.IMDF4LibStructs.ValueRange2Text_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* bhh(global::MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.Text2Text_t* bhi(global::MDF4Lib.IMDF4LibStructs.Text2Text_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.Text2Value_t* bhj(global::MDF4Lib.IMDF4LibStructs.Text2Value_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.Value2Text_t* bhk(global::MDF4Lib.IMDF4LibStructs.Value2Text_t* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::MDF4Lib.IMDF4LibStructs.Value2Value_t* bhl(global::MDF4Lib.IMDF4LibStructs.Value2Value_t* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Pass-through for df pointers, the element type walked by bfw.
    /// </summary>
    internal static unsafe global::std.df* bhm(global::std.df* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe global::std.di* bhn(global::std.di* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Pass-through for dl pointers, the element type walked by bfy.
    /// </summary>
    internal static unsafe global::std.dl* bho(global::std.dl* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Pass-through for double pointers, the element type of the buffers that bav installs.
    /// </summary>
    internal static unsafe double* bhp(double* _Ptr)
    {
        return _Ptr;
    }
}
