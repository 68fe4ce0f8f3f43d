/*
 * Common base of the wrapper interfaces: equality through IEquatable<IBase>, a matching hash code,
 * and an IntPtr from GetPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Vector.Mdf4LibDotNet
{
    public interface IBase : IEquatable<IBase>
    {
        IntPtr GetPtr();

        // Coparison operator
        [return: MarshalAs(UnmanagedType.U1)]
        bool Equals(IBase other);

        // Implementation of hash code
        int GetHashCode();
    }
}
