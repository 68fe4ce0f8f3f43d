// Stand-in for the native Vector MDF4 library behind Vector.Mdf4LibDotNet: base of every object the replacement
// hands out. IBase identity (GetPtr) is a number unique per object instead of a native address.
using System;
using System.Threading;
using Vector.Mdf4LibDotNet;

namespace Mdf4Native
{
    public abstract class Mdf4Object : MBase
    {
        private static long s_LastId;
        private readonly IntPtr m_Id = new IntPtr(Interlocked.Increment(ref s_LastId));

        public override IntPtr GetPtr()
        {
            return m_Id;
        }

        public virtual void Dispose()
        {
        }
    }
}
