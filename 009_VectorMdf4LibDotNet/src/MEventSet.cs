/*
 * Wraps a native event set pointer and offers index lookup and a name-filtered subset over all
 * event types. AsArray builds a managed array by walking indexes 0 to count minus 1 through
 * GetEventByIndex, stopping at the first error.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MDF4Lib;

#pragma warning disable 1591 // Ignore "Missing XML Comment" warning

namespace Vector.Mdf4LibDotNet
{
    #region INTERNAL

    internal sealed unsafe partial class MEventSet : MBase, IEventSet
    {
        #region SOURCE

        /// <summary>
        /// Null makes AsArray report eAlreadyClosed before it reads the count.
        /// </summary>
        private unsafe MDF4Lib.IEventSet* m_pInterface = null;

        private void specialFunctionCallbackOnRelease()
        {
            releaseEventSetDelegateObject();
        }

        public override unsafe IntPtr GetPtr()
        {
            var result = new IntPtr((void*)m_pInterface);
            return result;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            specialFunctionCallbackOnRelease();
        }

        public new void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        public IEvent GetEventByIndex(UInt64 index)
        {
            ErrorCode error = ErrorCode.eOK;
            return GetEventByIndex(index, ref error);
        }

        public IEventSet GetEventSubSet(string eventName)
        {
            ErrorCode error = ErrorCode.eOK;
            // The subset includes all event types, and only the name narrows it.
            return GetEventSubSet(eventName, EventFilterFlags.eIncludeAllEventTypes, ref error);
        }

        public IEvent[] AsArray()
        {
            ErrorCode error = ErrorCode.eOK;
            return AsArray(ref error);
        }
        public IEvent[] AsArray(ref ErrorCode errorCode)
        {
            if (m_pInterface == null)
            {
                errorCode = ErrorCode.eAlreadyClosed;
                return null;
            }

            int index;
            int count = (int)GetCount();

            // An empty set returns null rather than an empty array, and errorCode keeps the value
            // it had on entry.
            if (count <= 0)
            {
                return null;
            }

            var result = new IEvent[count];
            index = 0;
            while (index < count)
            {
                // The first failing index stops the walk and discards the events already fetched,
                // so the caller gets null together with that index's error. With 3 events where
                // index 1 fails, result[0] is dropped and null is returned.
                result[index] = GetEventByIndex((UInt64)index, ref errorCode);
                if (errorCode != ErrorCode.eOK)
                {
                    return null;
                }
                index++;
            }

            return result;
        }
        #endregion
    }

    #endregion // INTERNAL
}
