/*
 * Gives typed access to pointer-based arrays of library structs, doubles, chars, 32-bit values and
 * pointers that live in unmanaged memory. The containers are read as up to three 4-byte pointer
 * slots at byte offsets 0, 4 and 8. Accessor methods return the address of one slot, and cast
 * methods reinterpret the container address as a related struct type, which holds only because
 * those types begin at the same address. Count methods subtract the slot-0 pointer from the slot-8
 * pointer and divide by the element size, and limit methods return fixed element caps. Storage is
 * requested through blo and released through bmp, both given the element size and alignment. Range
 * methods either do nothing, move bytes with memmove, or visit each element in order and hand it
 * to a per-element helper.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

internal partial class Module1
{
    /// <summary>
    /// Returns the address of the pointer slot at byte offset 8 of s, typed as a pointer to
    /// ValueRange2Value_t elements. No memory is read, so s only needs to point at a container with
    /// this layout.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Value_t** ame(std.ej* s)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2Value_t**)((IntPtr)((void*)s) + 8);
    }

    /// <summary>
    /// Reinterprets s as std.fs* without moving the address. This cast and the one in amg are valid
    /// only if those types start at offset 0 of s.
    /// </summary>
    internal static unsafe std.fs* amf(std.ej* s)
    {
        return (std.fs*)s;
    }

    internal static unsafe std.co* amg(std.ej* s)
    {
        return (std.co*)s;
    }

    /// <summary>
    /// The body is empty, so a call with any s has no effect.
    /// </summary>
    internal static unsafe void amh(std.ej* s)
    {
    }

    /// <summary>
    /// The body is empty, so the range _First.._Last is neither read nor changed, whatever its
    /// length.
    /// </summary>
    internal static unsafe void amj(std.cn* s, MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* _First, MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* _Last)
    {
    }

    /// <summary>
    /// Counts 24-byte elements as the difference between the 32-bit pointer value at offset 8 and
    /// the one at offset 0. For example, 0x1000 and 0x1048 are 72 bytes apart, which gives 3. The
    /// subtraction is done on int, so the count relies on 4-byte pointers and on slot 8 not lying
    /// below slot 0.
    /// </summary>
    internal static unsafe uint amk(std.cn* s)
    {
        return (uint)((*(int*)((IntPtr)((void*)s) + 8) - *(int*)s) / 24);
    }

    /// <summary>
    /// Fixed cap of 178956970 elements, which is 4294967295 / 24 rounded down. Any count up to this
    /// cap, multiplied by 24, still fits in 32 bits.
    /// </summary>
    internal static unsafe uint aml(std.cn* s)
    {
        return 178956970U;
    }

    /// <summary>
    /// Requests storage for _Count elements from blo, passing a 24-byte element size and 8-byte
    /// alignment, and casts the returned pointer to the element type. s is not used.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* amm(std.co* s, uint _Count)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2Value_t*)blo(_Count, 24U, 8U);
    }

    /// <summary>
    /// Hands the block to bmp with the same size 24 and alignment 8 that amm passes to blo. A block
    /// obtained from amm should come back here with its original _Count.
    /// </summary>
    internal static unsafe void amn(std.co* s, MDF4Lib.IMDF4LibStructs.ValueRange2Value_t* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 24U, 8U);
    }

    /// <summary>
    /// Uses the same offset-8 slot access as ame, typed for Text2Text_t elements.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Text_t** amo(std.ek* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Text_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.ft* amp(std.ek* s)
    {
        return (std.ft*)s;
    }

    internal static unsafe std.cq* amq(std.ek* s)
    {
        return (std.cq*)s;
    }

    internal static unsafe void amr(std.ek* s)
    {
    }

    /// <summary>
    /// The body is empty, so no Text2Text_t element in the range is touched.
    /// </summary>
    internal static unsafe void amt(std.cp* s, MDF4Lib.IMDF4LibStructs.Text2Text_t* _First, MDF4Lib.IMDF4LibStructs.Text2Text_t* _Last)
    {
    }

    /// <summary>
    /// Shifting right by 3 divides the byte difference between the offset-8 and offset-0 pointers
    /// by the 8-byte element size. For example, 40 bytes yield 5 elements.
    /// </summary>
    internal static unsafe uint amu(std.cp* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 3);
    }

    /// <summary>
    /// 536870911 is 4294967295 / 8 rounded down, which matches the 8-byte element size used by amw.
    /// </summary>
    internal static unsafe uint amv(std.cp* s)
    {
        return 536870911U;
    }

    /// <summary>
    /// Uses size 8 and alignment 4, unlike the 24/8 pair used for ValueRange2Value_t. amx must be
    /// given the same pair when the block is released.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Text_t* amw(std.cq* s, uint _Count)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Text_t*)blo(_Count, 8U, 4U);
    }

    internal static unsafe void amx(std.cq* s, MDF4Lib.IMDF4LibStructs.Text2Text_t* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 8U, 4U);
    }

    /// <summary>
    /// Text2Value_t storage is reached through the offset-8 slot. Its count, cap and size/alignment
    /// pair below follow the 16-byte pattern.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Value_t** amy(std.el* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Value_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.fu* amz(std.el* s)
    {
        return (std.fu*)s;
    }

    internal static unsafe std.cs* ana(std.el* s)
    {
        return (std.cs*)s;
    }

    internal static unsafe void anb(std.el* s)
    {
    }

    internal static unsafe void ane(std.cr* s, MDF4Lib.IMDF4LibStructs.Text2Value_t* _First, MDF4Lib.IMDF4LibStructs.Text2Value_t* _Last)
    {
    }

    /// <summary>
    /// Shifting by 4 divides by 16 bytes per Text2Value_t, so 64 bytes between the slots give 4.
    /// </summary>
    internal static unsafe uint anf(std.cr* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 4);
    }

    /// <summary>
    /// 268435455 is 4294967295 / 16 rounded down.
    /// </summary>
    internal static unsafe uint ang(std.cr* s)
    {
        return 268435455U;
    }

    /// <summary>
    /// Requests 16-byte elements with 8-byte alignment, the same pair that ani passes to bmp.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Value_t* anh(std.cs* s, uint _Count)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Value_t*)blo(_Count, 16U, 8U);
    }

    internal static unsafe void ani(std.cs* s, MDF4Lib.IMDF4LibStructs.Text2Value_t* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 16U, 8U);
    }

    /// <summary>
    /// The Value2Text_t group repeats the Text2Value_t pattern: slot at offset 8, count divided by
    /// 16, the same cap, and 16/8 for allocation.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Text_t** anj(std.em* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Text_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.fv* ank(std.em* s)
    {
        return (std.fv*)s;
    }

    internal static unsafe std.cu* anl(std.em* s)
    {
        return (std.cu*)s;
    }

    internal static unsafe void anm(std.em* s)
    {
    }

    internal static unsafe void ano(std.ct* s, MDF4Lib.IMDF4LibStructs.Value2Text_t* _First, MDF4Lib.IMDF4LibStructs.Value2Text_t* _Last)
    {
    }

    /// <summary>
    /// Shifting by 4 counts 16-byte Value2Text_t elements, so 48 bytes give 3.
    /// </summary>
    internal static unsafe uint anp(std.ct* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 4);
    }

    internal static unsafe uint anq(std.ct* s)
    {
        return 268435455U;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Text_t* anr(std.cu* s, uint _Count)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Text_t*)blo(_Count, 16U, 8U);
    }

    internal static unsafe void ans(std.cu* s, MDF4Lib.IMDF4LibStructs.Value2Text_t* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 16U, 8U);
    }

    /// <summary>
    /// The Value2Value_t group follows the same 16-byte, 8-aligned pattern as Value2Text_t.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Value_t** ant(std.en* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Value_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.fw* anu(std.en* s)
    {
        return (std.fw*)s;
    }

    internal static unsafe std.cw* anv(std.en* s)
    {
        return (std.cw*)s;
    }

    internal static unsafe void anw(std.en* s)
    {
    }

    internal static unsafe void any(std.cv* s, MDF4Lib.IMDF4LibStructs.Value2Value_t* _First, MDF4Lib.IMDF4LibStructs.Value2Value_t* _Last)
    {
    }

    /// <summary>
    /// Shifting by 4 counts 16-byte Value2Value_t elements.
    /// </summary>
    internal static unsafe uint anz(std.cv* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 4);
    }

    internal static unsafe uint aoa(std.cv* s)
    {
        return 268435455U;
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Value_t* aob(std.cw* s, uint _Count)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Value_t*)blo(_Count, 16U, 8U);
    }

    internal static unsafe void aoc(std.cw* s, MDF4Lib.IMDF4LibStructs.Value2Value_t* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 16U, 8U);
    }

    /// <summary>
    /// Reinterprets std.fx as std.ep at the same address. bzq performs the same cast.
    /// </summary>
    internal static unsafe std.ep* aod(std.fx* s)
    {
        return (std.ep*)s;
    }

    /// <summary>
    /// Cap of 1073741823, which is 4294967295 / 4 rounded down and fits 4-byte uint elements. A_0
    /// is not read.
    /// </summary>
    internal static unsafe uint aoe(std.ep* A_0)
    {
        return 1073741823U;
    }

    /// <summary>
    /// aof and bzr both return the offset-8 slot of s, bxk returns the offset-4 slot and bxl the
    /// offset-0 slot. Together they expose all three uint* slots of the container.
    /// </summary>
    internal static unsafe uint** aof(std.eo* s)
    {
        return (uint**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe uint** bzr(std.eo* s)
    {
        return (uint**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe uint** bxk(std.eo* s)
    {
        return (uint**)((IntPtr)((void*)s) + 4);
    }

    internal static unsafe uint** bxl(std.eo* s)
    {
        return (uint**)s;
    }

    internal static unsafe std.fz* aog(std.eo* s)
    {
        return (std.fz*)s;
    }

    internal static unsafe std.ep* bxm(std.eo* s)
    {
        return (std.ep*)s;
    }

    /// <summary>
    /// The body is empty, so calling it on any std.eo has no effect.
    /// </summary>
    internal static unsafe void aoh(std.eo* s)
    {
    }

    /// <summary>
    /// The body is empty, so the uint range is not visited.
    /// </summary>
    internal static unsafe void aoi(std.cx* s, uint* _First, uint* _Last)
    {
    }

    /// <summary>
    /// Copies the bytes from _First up to _Last into _Dest using memmove, which copies correctly
    /// even when the source and destination overlap. The std.ab tag argument is not read.
    /// </summary>
    internal static unsafe void aoj(std.cx* s, uint* _First, uint* _Last, uint* _Dest, std.ab __unnamed003)
    {
        // The byte count is the pointer difference in bytes, so 3 uint elements give 12 bytes.
        // _First must not lie above _Last, because a negative int difference becomes a very large
        // uint count.
        memmove((void*)_Dest, (void*)_First, (uint)(int)((byte*)_Last - (byte*)_First));
    }

    internal static unsafe std.er* aok(std.ga* s)
    {
        return (std.er*)s;
    }

    /// <summary>
    /// 178956970 is the same cap that aml derives from a 24-byte element size. A_0 is not read.
    /// </summary>
    internal static unsafe uint aol(std.er* A_0)
    {
        return 178956970U;
    }

    /// <summary>
    /// The three-slot accessors for std.eq mirror those for std.eo but are typed for std.cz*
    /// elements: offset 8 (aom and bzu), offset 4 (bxn) and offset 0 (bxo).
    /// </summary>
    internal static unsafe std.cz** aom(std.eq* s)
    {
        return (std.cz**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.cz** bzu(std.eq* s)
    {
        return (std.cz**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.cz** bxn(std.eq* s)
    {
        return (std.cz**)((IntPtr)((void*)s) + 4);
    }

    internal static unsafe std.cz** bxo(std.eq* s)
    {
        return (std.cz**)s;
    }

    internal static unsafe std.gc* aon(std.eq* s)
    {
        return (std.gc*)s;
    }

    internal static unsafe std.er* bxp(std.eq* s)
    {
        return (std.er*)s;
    }

    internal static unsafe void aoo(std.eq* s)
    {
    }

    /// <summary>
    /// Hands the source range and destination to azr, with s reinterpreted as std.er*. The tag
    /// argument is dropped.
    /// </summary>
    internal static unsafe void aoq(std.cy* s, std.cz* _First, std.cz* _Last, std.cz* _Dest, std.ab __unnamed003)
    {
        azr(_First, _Last, _Dest, (std.er*)s);
    }

    /// <summary>
    /// The slot at offset 8 holds an IChannelGroup** pointer. aos and bzx give the same std.gd*
    /// view of s.
    /// </summary>
    internal static unsafe MDF4Lib.IChannelGroup*** aor(std.es* s)
    {
        return (MDF4Lib.IChannelGroup***)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gd* aos(std.es* s)
    {
        return (std.gd*)s;
    }

    internal static unsafe std.gd* bzx(std.es* s)
    {
        return (std.gd*)s;
    }

    internal static unsafe std.db* aot(std.es* s)
    {
        return (std.db*)s;
    }

    internal static unsafe void aou(std.es* s)
    {
    }

    internal static unsafe void aow(std.da* s, MDF4Lib.IChannelGroup** _First, MDF4Lib.IChannelGroup** _Last)
    {
    }

    /// <summary>
    /// Shifting by 2 divides by the 4-byte pointer size, so 20 bytes between the slots give 5
    /// channel group pointers.
    /// </summary>
    internal static unsafe uint aox(std.da* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 2);
    }

    /// <summary>
    /// 1073741823 is 4294967295 / 4 rounded down, one step per 4-byte pointer.
    /// </summary>
    internal static unsafe uint aoy(std.da* s)
    {
        return 1073741823U;
    }

    /// <summary>
    /// Uses a 4-byte size and 4-byte alignment, one per IChannelGroup pointer. apa releases the
    /// block with the same pair.
    /// </summary>
    internal static unsafe MDF4Lib.IChannelGroup** aoz(std.db* s, uint _Count)
    {
        return (MDF4Lib.IChannelGroup**)blo(_Count, 4U, 4U);
    }

    internal static unsafe void apa(std.db* s, MDF4Lib.IChannelGroup** _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 4U, 4U);
    }

    /// <summary>
    /// apb and bzz both return s itself typed as uint**, so they reach the offset-0 slot.
    /// </summary>
    internal static unsafe uint** apb(std.ge* s)
    {
        return (uint**)s;
    }

    internal static unsafe std.eu* apc(std.ge* s)
    {
        return (std.eu*)s;
    }

    internal static unsafe uint** bxs(std.et* s)
    {
        return (uint**)s;
    }

    /// <summary>
    /// apd, bxt and caa each return the offset-0 slot of their container, typed as byte**.
    /// </summary>
    internal static unsafe byte** apd(std.gf* s)
    {
        return (byte**)s;
    }

    internal static unsafe std.ew* ape(std.gf* s)
    {
        return (std.ew*)s;
    }

    internal static unsafe byte** bxt(std.ev* s)
    {
        return (byte**)s;
    }

    /// <summary>
    /// apf and cab give offset 8, apg gives offset 4, and bxu gives offset 0 of std.ex. Each slot
    /// holds a uint** value.
    /// </summary>
    internal static unsafe uint*** apf(std.ex* s)
    {
        return (uint***)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe uint*** apg(std.ex* s)
    {
        return (uint***)((IntPtr)((void*)s) + 4);
    }

    internal static unsafe std.gg* aph(std.ex* s)
    {
        return (std.gg*)s;
    }

    internal static unsafe std.gh* api(std.ex* s)
    {
        return (std.gh*)s;
    }

    internal static unsafe void apj(std.ex* s)
    {
    }

    internal static unsafe void apk(std.dd* s, uint** _First, uint** _Last)
    {
    }

    /// <summary>
    /// Shifting by 2 counts 4-byte uint* entries, as aox does for channel group pointers.
    /// </summary>
    internal static unsafe uint apl(std.dd* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 2);
    }

    /// <summary>
    /// Releases with element size 4 and alignment 4 to match the 4-byte uint* entries.
    /// </summary>
    internal static unsafe void apm(std.gh* s, uint** _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 4U, 4U);
    }

    /// <summary>
    /// The std.ey slot at offset 8 points to std.df entries. aps treats these entries as 4-byte
    /// values.
    /// </summary>
    internal static unsafe std.df** apn(std.ey* s)
    {
        return (std.df**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gi* apo(std.ey* s)
    {
        return (std.gi*)s;
    }

    internal static unsafe std.dg* app(std.ey* s)
    {
        return (std.dg*)s;
    }

    internal static unsafe void apq(std.ey* s)
    {
    }

    /// <summary>
    /// Walks the range in 4-byte steps and calls bug on each non-zero 32-bit value stored there,
    /// treating that value as an address. Zero entries are skipped.
    /// </summary>
    internal static unsafe void aps(std.de* s, std.df* _First, std.df* _Last)
    {
        std.df* ptr = _First;
        // This check before the do loop prevents an empty range (_First == _Last) from being read.
        if (ptr != _Last)
        {
            do
            {
                // Each slot is read as an int, so the stored values are 32-bit addresses. The int
                // is cast back to void* before it is passed to bug.
                int num = *(int*)ptr;
                if (0 != num)
                {
                    bug((void*)num);
                }
                unchecked
                {
                    // The loop stops only when ptr equals _Last, so the byte distance from _First
                    // to _Last must be a multiple of 4.
                    ptr = (std.df*)((IntPtr)((void*)ptr) + 4);
                }
            }
            while (ptr != _Last);
        }
    }

    internal static unsafe uint apt(std.de* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 2);
    }

    internal static unsafe uint apu(std.de* s)
    {
        return 1073741823U;
    }

    /// <summary>
    /// Requests 4-byte std.df entries with 4-byte alignment. apw releases them with the same pair.
    /// </summary>
    internal static unsafe std.df* apv(std.dg* s, uint _Count)
    {
        return (std.df*)blo(_Count, 4U, 4U);
    }

    internal static unsafe void apw(std.dg* s, std.df* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 4U, 4U);
    }

    internal static unsafe std.di** apx(std.ez* s)
    {
        return (std.di**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gj* apy(std.ez* s)
    {
        return (std.gj*)s;
    }

    internal static unsafe std.dj* apz(std.ez* s)
    {
        return (std.dj*)s;
    }

    internal static unsafe void aqa(std.ez* s)
    {
    }

    /// <summary>
    /// Follows the same pattern as aps for std.di slots: each non-zero 4-byte value is passed to
    /// bug and zeros are skipped. An empty range makes no call, and the range length must be a
    /// multiple of 4 for the loop to stop.
    /// </summary>
    internal static unsafe void aqc(std.dh* s, std.di* _First, std.di* _Last)
    {
        std.di* ptr = _First;
        if (ptr != _Last)
        {
            do
            {
                int num = *(int*)ptr;
                if (0 != num)
                {
                    bug((void*)num);
                }
                unchecked
                {
                    ptr = (std.di*)((IntPtr)((void*)ptr) + 4);
                }
            }
            while (ptr != _Last);
        }
    }

    internal static unsafe uint aqd(std.dh* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 2);
    }

    internal static unsafe uint aqe(std.dh* s)
    {
        return 1073741823U;
    }

    internal static unsafe std.di* aqf(std.dj* s, uint _Count)
    {
        return (std.di*)blo(_Count, 4U, 4U);
    }

    internal static unsafe void aqg(std.dj* s, std.di* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 4U, 4U);
    }

    /// <summary>
    /// std.fa exposes its three slots as double**: offset 8 (aqh), offset 4 (bxx) and offset 0
    /// (bxy).
    /// </summary>
    internal static unsafe double** aqh(std.fa* s)
    {
        return (double**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe double** bxx(std.fa* s)
    {
        return (double**)((IntPtr)((void*)s) + 4);
    }

    internal static unsafe double** bxy(std.fa* s)
    {
        return (double**)s;
    }

    internal static unsafe std.gk* aqi(std.fa* s)
    {
        return (std.gk*)s;
    }

    internal static unsafe std.dn* aqj(std.fa* s)
    {
        return (std.dn*)s;
    }

    internal static unsafe void aqk(std.fa* s)
    {
    }

    /// <summary>
    /// The std.fb slot at offset 8 points to 12-byte std.dl elements, which aqq walks.
    /// </summary>
    internal static unsafe std.dl** aql(std.fb* s)
    {
        return (std.dl**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gl* aqm(std.fb* s)
    {
        return (std.gl*)s;
    }

    internal static unsafe std.dm* aqn(std.fb* s)
    {
        return (std.dm*)s;
    }

    internal static unsafe void aqo(std.fb* s)
    {
    }

    /// <summary>
    /// Visits each 12-byte std.dl element from _First to _Last and passes its address to aij. aqx
    /// reads a std.dl as a container of doubles, so each visited element is one inner container.
    /// The range length must be a multiple of 12, and an empty range makes no call.
    /// </summary>
    internal static unsafe void aqq(std.dk* s, std.dl* _First, std.dl* _Last)
    {
        std.dl* lhs = _First;
        if (lhs != _Last)
        {
            do
            {
                aij(lhs);
                unchecked
                {
                    lhs = (std.dl*)((IntPtr)((void*)lhs) + 12);
                }
            }
            while (lhs != _Last);
        }
    }

    internal static unsafe uint aqr(std.dk* s)
    {
        // Dividing by 12 counts std.dl elements, so 36 bytes between the slots give 3. A division
        // is used because 12 is not a power of two and cannot be done with a shift.
        return (uint)((*(int*)((IntPtr)((void*)s) + 8) - *(int*)s) / 12);
    }

    internal static unsafe uint aqs(std.dk* s)
    {
        // 357913941 is 4294967295 / 12 rounded down.
        return 357913941U;
    }

    /// <summary>
    /// Requests 12-byte elements with 4-byte alignment, the pair that aqu passes back to bmp.
    /// </summary>
    internal static unsafe std.dl* aqt(std.dm* s, uint _Count)
    {
        return (std.dl*)blo(_Count, 12U, 4U);
    }

    internal static unsafe void aqu(std.dm* s, std.dl* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 12U, 4U);
    }

    internal static unsafe void aqw(std.dl* s, double* _First, double* _Last)
    {
    }

    /// <summary>
    /// Counts the inner doubles by shifting the byte difference right by 3, so 24 bytes give 3
    /// values.
    /// </summary>
    internal static unsafe uint aqx(std.dl* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 3);
    }

    internal static unsafe uint aqy(std.dl* s)
    {
        return 536870911U;
    }

    /// <summary>
    /// Uses an 8-byte size and 8-byte alignment per double. ara frees the block with the same pair.
    /// </summary>
    internal static unsafe double* aqz(std.dn* s, uint _Count)
    {
        return (double*)blo(_Count, 8U, 8U);
    }

    internal static unsafe void ara(std.dn* s, double* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 8U, 8U);
    }

    /// <summary>
    /// The slot at offset 8 of std.fc is typed as double***. arc and cas both give the std.gm*
    /// view.
    /// </summary>
    internal static unsafe double*** arb(std.fc* s)
    {
        return (double***)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gm* arc(std.fc* s)
    {
        return (std.gm*)s;
    }

    internal static unsafe std.gm* cas(std.fc* s)
    {
        return (std.gm*)s;
    }

    internal static unsafe std.dq* ard(std.fc* s)
    {
        return (std.dq*)s;
    }

    internal static unsafe void are(std.fc* s)
    {
    }

    internal static unsafe void arg(std.dp* s, double** _First, double** _Last)
    {
    }

    /// <summary>
    /// Shifting by 2 counts double* pointers, which are 4 bytes each.
    /// </summary>
    internal static unsafe uint arh(std.dp* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 2);
    }

    internal static unsafe uint ari(std.dp* s)
    {
        return 1073741823U;
    }

    /// <summary>
    /// Requests 4-byte double* entries with 4-byte alignment, matching ark.
    /// </summary>
    internal static unsafe double** arj(std.dq* s, uint _Count)
    {
        return (double**)blo(_Count, 4U, 4U);
    }

    internal static unsafe void ark(std.dq* s, double** _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 4U, 4U);
    }

    internal static unsafe std.ff* arl(std.fd* s)
    {
        return (std.ff*)s;
    }

    internal static unsafe std.ds* byc(std.fd* s)
    {
        return (std.ds*)s;
    }

    internal static unsafe std.ff* bye(std.dr* s)
    {
        return (std.ff*)s;
    }

    /// <summary>
    /// std.fg has byte** slots at offset 4 (arm) and offset 0 (byf).
    /// </summary>
    internal static unsafe byte** arm(std.fg* s)
    {
        return (byte**)((IntPtr)((void*)s) + 4);
    }

    internal static unsafe byte** byf(std.fg* s)
    {
        return (byte**)s;
    }

    internal static unsafe std.gn* arn(std.fg* s)
    {
        return (std.gn*)s;
    }

    internal static unsafe std.go* aro(std.fg* s)
    {
        return (std.go*)s;
    }

    internal static unsafe std.du** arp(std.fh* s)
    {
        return (std.du**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gp* arq(std.fh* s)
    {
        return (std.gp*)s;
    }

    internal static unsafe std.dv* arr(std.fh* s)
    {
        return (std.dv*)s;
    }

    internal static unsafe void ars(std.fh* s)
    {
    }

    /// <summary>
    /// Walks 12-byte std.du elements and calls bjy on each address in order. An empty range makes
    /// no call, and the range length must be a multiple of 12.
    /// </summary>
    internal static unsafe void aru(std.dt* s, std.du* _First, std.du* _Last)
    {
        std.du* ptr = _First;
        if (ptr != _Last)
        {
            do
            {
                bjy(ptr);
                unchecked
                {
                    ptr = (std.du*)((IntPtr)((void*)ptr) + 12);
                }
            }
            while (ptr != _Last);
        }
    }

    internal static unsafe uint arv(std.dt* s)
    {
        // Dividing by 12 counts std.du elements, so 60 bytes give 5.
        return (uint)((*(int*)((IntPtr)((void*)s) + 8) - *(int*)s) / 12);
    }

    internal static unsafe uint arw(std.dt* s)
    {
        return 357913941U;
    }

    /// <summary>
    /// Requests 12-byte, 4-aligned std.du storage. ary passes the same pair to bmp.
    /// </summary>
    internal static unsafe std.du* arx(std.dv* s, uint _Count)
    {
        return (std.du*)blo(_Count, 12U, 4U);
    }

    internal static unsafe void ary(std.dv* s, std.du* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 12U, 4U);
    }

    internal static unsafe std.fk* arz(std.fi* s)
    {
        return (std.fk*)s;
    }

    internal static unsafe std.dx* byh(std.fi* s)
    {
        return (std.dx*)s;
    }

    internal static unsafe std.fk* byj(std.dw* s)
    {
        return (std.fk*)s;
    }

    internal static unsafe std.dz** asa(std.fl* s)
    {
        return (std.dz**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gq* asb(std.fl* s)
    {
        return (std.gq*)s;
    }

    internal static unsafe std.ea* asc(std.fl* s)
    {
        return (std.ea*)s;
    }

    internal static unsafe void asd(std.fl* s)
    {
    }

    /// <summary>
    /// Passes each 12-byte std.dz element to akn in order. ata reads a std.dz as a container of
    /// 2-byte chars, so this call visits a run of such containers.
    /// </summary>
    internal static unsafe void asf(std.dy* s, std.dz* _First, std.dz* _Last)
    {
        std.dz* lhs = _First;
        if (lhs != _Last)
        {
            do
            {
                akn(lhs);
                unchecked
                {
                    lhs = (std.dz*)((IntPtr)((void*)lhs) + 12);
                }
            }
            while (lhs != _Last);
        }
    }

    internal static unsafe uint asg(std.dy* s)
    {
        // Dividing by 12 counts std.dz elements, the same way aqr and arv count theirs.
        return (uint)((*(int*)((IntPtr)((void*)s) + 8) - *(int*)s) / 12);
    }

    internal static unsafe uint ash(std.dy* s)
    {
        return 357913941U;
    }

    internal static unsafe std.dz* asi(std.ea* s, uint _Count)
    {
        return (std.dz*)blo(_Count, 12U, 4U);
    }

    internal static unsafe void asj(std.ea* s, std.dz* _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 12U, 4U);
    }

    /// <summary>
    /// The offset-8 slot is typed as char***, matching the char* entries that asq counts.
    /// </summary>
    internal static unsafe char*** ask(std.fm* s)
    {
        return (char***)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gr* asl(std.fm* s)
    {
        return (std.gr*)s;
    }

    internal static unsafe std.gr* cbg(std.fm* s)
    {
        return (std.gr*)s;
    }

    internal static unsafe std.ec* asm(std.fm* s)
    {
        return (std.ec*)s;
    }

    internal static unsafe void asn(std.fm* s)
    {
    }

    internal static unsafe void asp(std.eb* s, char** _First, char** _Last)
    {
    }

    /// <summary>
    /// Shifting by 2 counts 4-byte char* entries.
    /// </summary>
    internal static unsafe uint asq(std.eb* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 2);
    }

    internal static unsafe uint asr(std.eb* s)
    {
        return 1073741823U;
    }

    /// <summary>
    /// Requests 4-byte char* entries with 4-byte alignment, matching ast.
    /// </summary>
    internal static unsafe char** ass(std.ec* s, uint _Count)
    {
        return (char**)blo(_Count, 4U, 4U);
    }

    internal static unsafe void ast(std.ec* s, char** _Ptr, uint _Count)
    {
        bmp((void*)_Ptr, _Count, 4U, 4U);
    }

    /// <summary>
    /// The std.fn slot at offset 8 is typed as char**. asv and cbj give the same std.gs* view.
    /// </summary>
    internal static unsafe char** asu(std.fn* s)
    {
        return (char**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.gs* asv(std.fn* s)
    {
        return (std.gs*)s;
    }

    internal static unsafe std.gs* cbj(std.fn* s)
    {
        return (std.gs*)s;
    }

    internal static unsafe std.ed* asw(std.fn* s)
    {
        return (std.ed*)s;
    }

    internal static unsafe void asx(std.fn* s)
    {
    }

    internal static unsafe void asz(std.dz* s, char* _First, char* _Last)
    {
    }

    /// <summary>
    /// Shifting by 1 divides by the 2-byte C# char, so 10 bytes give 5 chars.
    /// </summary>
    internal static unsafe uint ata(std.dz* s)
    {
        return (uint)(*(int*)((IntPtr)((void*)s) + 8) - *(int*)s >> 1);
    }

    /// <summary>
    /// 2147483647 is 4294967295 / 2 rounded down, one step per 2-byte char.
    /// </summary>
    internal static unsafe uint atb(std.dz* s)
    {
        return 2147483647U;
    }

    internal static unsafe std.fo* atc(std.gt* s)
    {
        return (std.fo*)s;
    }

    internal static unsafe std.cg* atd(std.gt* s)
    {
        return (std.cg*)s;
    }

    /// <summary>
    /// Fixed cap of 268435455, the same value as ang. A_0 is not read.
    /// </summary>
    internal static unsafe uint ate(std.cg* A_0)
    {
        return 268435455U;
    }

    /// <summary>
    /// byp returns the offset-8 slot and bxb the offset-0 slot, both holding
    /// Bitmask2TextConversion_t pointers.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t** byp(std.ef* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t** bxb(std.ef* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Bitmask2TextConversion_t**)s;
    }

    internal static unsafe std.cg* byr(std.ef* s)
    {
        return (std.cg*)s;
    }

    internal static unsafe std.fp* atf(std.gv* s)
    {
        return (std.fp*)s;
    }

    internal static unsafe std.ci* atg(std.gv* s)
    {
        return (std.ci*)s;
    }

    /// <summary>
    /// Returns the same cap as aml. A_0 is not read.
    /// </summary>
    internal static unsafe uint ath(std.ci* A_0)
    {
        return 178956970U;
    }

    /// <summary>
    /// bys returns the offset-8 slot and bxc the offset-0 slot for ValueRange2TextOrConversion_t
    /// pointers.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t** bys(std.eg* s)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t** bxc(std.eg* s)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2TextOrConversion_t**)s;
    }

    internal static unsafe std.ci* byu(std.eg* s)
    {
        return (std.ci*)s;
    }

    internal static unsafe std.fq* ati(std.gx* s)
    {
        return (std.fq*)s;
    }

    internal static unsafe std.ck* atj(std.gx* s)
    {
        return (std.ck*)s;
    }

    internal static unsafe uint atk(std.ck* A_0)
    {
        return 268435455U;
    }

    /// <summary>
    /// byv returns the offset-8 slot and bxd the offset-0 slot for Value2TextOrConversion_t
    /// pointers.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t** byv(std.eh* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t** bxd(std.eh* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2TextOrConversion_t**)s;
    }

    internal static unsafe std.ck* byx(std.eh* s)
    {
        return (std.ck*)s;
    }

    internal static unsafe std.fr* atl(std.gz* s)
    {
        return (std.fr*)s;
    }

    internal static unsafe std.cm* atm(std.gz* s)
    {
        return (std.cm*)s;
    }

    internal static unsafe uint atn(std.cm* A_0)
    {
        return 178956970U;
    }

    /// <summary>
    /// byy returns the offset-8 slot and bxe the offset-0 slot for ValueRange2Text_t pointers.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Text_t** byy(std.ei* s)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2Text_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Text_t** bxe(std.ei* s)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2Text_t**)s;
    }

    internal static unsafe std.cm* bza(std.ei* s)
    {
        return (std.cm*)s;
    }

    internal static unsafe std.fs* ato(std.hb* s)
    {
        return (std.fs*)s;
    }

    internal static unsafe std.co* atp(std.hb* s)
    {
        return (std.co*)s;
    }

    internal static unsafe uint atq(std.co* A_0)
    {
        return 178956970U;
    }

    /// <summary>
    /// bzb returns the same address as ame, and bxf returns the offset-0 slot of the same
    /// container.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Value_t** bzb(std.ej* s)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2Value_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.ValueRange2Value_t** bxf(std.ej* s)
    {
        return (MDF4Lib.IMDF4LibStructs.ValueRange2Value_t**)s;
    }

    internal static unsafe std.co* bzd(std.ej* s)
    {
        return (std.co*)s;
    }

    internal static unsafe std.ft* atr(std.hd* s)
    {
        return (std.ft*)s;
    }

    internal static unsafe std.cq* ats(std.hd* s)
    {
        return (std.cq*)s;
    }

    internal static unsafe uint att(std.cq* A_0)
    {
        return 536870911U;
    }

    /// <summary>
    /// bze returns the same address as amo, and bxg returns the offset-0 slot.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Text_t** bze(std.ek* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Text_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Text_t** bxg(std.ek* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Text_t**)s;
    }

    internal static unsafe std.cq* bzg(std.ek* s)
    {
        return (std.cq*)s;
    }

    internal static unsafe std.fu* atu(std.hf* s)
    {
        return (std.fu*)s;
    }

    internal static unsafe std.cs* atv(std.hf* s)
    {
        return (std.cs*)s;
    }

    internal static unsafe uint atw(std.cs* A_0)
    {
        return 268435455U;
    }

    /// <summary>
    /// bzh returns the same address as amy, and bxh returns the offset-0 slot.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Value_t** bzh(std.el* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Value_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Text2Value_t** bxh(std.el* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Text2Value_t**)s;
    }

    internal static unsafe std.cs* bzj(std.el* s)
    {
        return (std.cs*)s;
    }

    internal static unsafe std.fv* atx(std.hh* s)
    {
        return (std.fv*)s;
    }

    internal static unsafe std.cu* aty(std.hh* s)
    {
        return (std.cu*)s;
    }

    internal static unsafe uint atz(std.cu* A_0)
    {
        return 268435455U;
    }

    /// <summary>
    /// bzk returns the same address as anj, and bxi returns the offset-0 slot.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Text_t** bzk(std.em* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Text_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Text_t** bxi(std.em* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Text_t**)s;
    }

    internal static unsafe std.cu* bzm(std.em* s)
    {
        return (std.cu*)s;
    }

    internal static unsafe std.fw* aua(std.hj* s)
    {
        return (std.fw*)s;
    }

    internal static unsafe std.cw* aub(std.hj* s)
    {
        return (std.cw*)s;
    }

    internal static unsafe uint auc(std.cw* A_0)
    {
        return 268435455U;
    }

    /// <summary>
    /// bzn returns the same address as ant, and bxj returns the offset-0 slot.
    /// </summary>
    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Value_t** bzn(std.en* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Value_t**)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe MDF4Lib.IMDF4LibStructs.Value2Value_t** bxj(std.en* s)
    {
        return (MDF4Lib.IMDF4LibStructs.Value2Value_t**)s;
    }

    internal static unsafe std.cw* bzp(std.en* s)
    {
        return (std.cw*)s;
    }

    internal static unsafe std.fz* aud(std.fx* s)
    {
        return (std.fz*)s;
    }

    internal static unsafe std.ep* bzq(std.fx* s)
    {
        return (std.ep*)s;
    }

    /// <summary>
    /// Performs the same std.eo to std.fz cast as aog.
    /// </summary>
    internal static unsafe std.fz* bzs(std.eo* s)
    {
        return (std.fz*)s;
    }

    internal static unsafe std.gc* aue(std.ga* s)
    {
        return (std.gc*)s;
    }

    internal static unsafe std.er* bzt(std.ga* s)
    {
        return (std.er*)s;
    }

    /// <summary>
    /// Performs the same std.eq to std.gc cast as aon.
    /// </summary>
    internal static unsafe std.gc* bzv(std.eq* s)
    {
        return (std.gc*)s;
    }

    internal static unsafe std.gd* auf(std.hl* s)
    {
        return (std.gd*)s;
    }

    internal static unsafe std.gd* ccf(std.hl* s)
    {
        return (std.gd*)s;
    }

    internal static unsafe std.db* aug(std.hl* s)
    {
        return (std.db*)s;
    }

    /// <summary>
    /// Returns the same cap as aoy for 4-byte entries. A_0 is not read.
    /// </summary>
    internal static unsafe uint auh(std.db* A_0)
    {
        return 1073741823U;
    }

    /// <summary>
    /// Returns the same offset-8 IChannelGroup*** slot as aor.
    /// </summary>
    internal static unsafe MDF4Lib.IChannelGroup*** bzw(std.es* s)
    {
        return (MDF4Lib.IChannelGroup***)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe std.db* bzy(std.es* s)
    {
        return (std.db*)s;
    }

    internal static unsafe uint** bzz(std.ge* s)
    {
        return (uint**)s;
    }

    internal static unsafe byte** caa(std.gf* s)
    {
        return (byte**)s;
    }

    internal static unsafe std.gg* aui(std.hn* s)
    {
        return (std.gg*)s;
    }

    internal static unsafe std.gh* auj(std.hn* s)
    {
        return (std.gh*)s;
    }

    /// <summary>
    /// Returns the same offset-8 slot as apf. bxu below returns offset 0 of the same std.ex.
    /// </summary>
    internal static unsafe uint*** cab(std.ex* s)
    {
        return (uint***)((IntPtr)((void*)s) + 8);
    }

    internal static unsafe uint*** bxu(std.ex* s)
    {
        return (uint***)s;
    }
}
