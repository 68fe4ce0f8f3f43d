/*
 * Wraps a native event interface pointer behind the managed IEvent contract. Each public getter
 * without a status argument starts a local ErrorCode at eOK, forwards it by reference to the
 * overload of the same name that takes ref ErrorCode, and returns only the value.
 * GetAttachmentList builds an array by asking for the count and then fetching each index in turn.
 * Both Dispose overloads end in Destruct, and the parameterless Dispose then suppresses
 * finalization.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Vector.Mdf4LibDotNet
{
    internal sealed unsafe partial class MEvent : MBase, IEvent
    {
        #region Private Fields
        /// <summary>
        /// GetPtr hands this address out unchanged, and GetAttachmentList treats null here as a
        /// closed object and reports eAlreadyClosed.
        /// </summary>
        private MDF4Lib.IEvent* m_pInterface;
        #endregion

        #region Private Methods
        /// <summary>
        /// Both Dispose branches go through here, so a new release step belongs in this one method.
        /// </summary>
        private void Destruct()
        {
            ReleaseNative();
        }
        #endregion

        #region Public Methods

        public override IntPtr GetPtr()
        {
                return (IntPtr)m_pInterface;
        }
        public String GetName()
        {
            // The status is dropped after the call, so callers of these forms cannot tell a
            // failure from a real result; they need the ref ErrorCode overload for that.
            ErrorCode errorCode = ErrorCode.eOK;
            return GetName(ref errorCode);
        }

        public IComment GetComment()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetComment(ref errorCode);
        }

        public Double GetSyncValue()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetSyncValue(ref errorCode);
        }

        public Double GetPreTrigInterval()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetPreTrigInterval(ref errorCode);
        }

        public Double GetPostTrigInterval()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetPostTrigInterval(ref errorCode);
        }

        public ICreatorInfo GetCreatorInfo()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetCreatorInfo(ref errorCode);
        }

        public IEvent GetRangeEvent()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetRangeEvent(ref errorCode);
        }

        public IEvent GetParentEvent()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetParentEvent(ref errorCode);
        }

        public UInt32 GetScopeListCount()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetScopeListCount(ref errorCode);
        }

        public IChannel GetScopeListChannelItem(UInt32 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetScopeListChannelItem(index, ref errorCode);
        }

        public IChannelGroup GetScopeListGroupItem(UInt32 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetScopeListGroupItem(index, ref errorCode);
        }

        public Boolean IsInScope(IChannel channel)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return IsInScope(channel, ref errorCode);
        }

        public UInt64 GetAttachmentCount()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAttachmentCount(ref errorCode);
        }

        public IAttachment GetAttachment(UInt64 index)
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAttachment(index, ref errorCode);
        }

        public IAttachment[] GetAttachmentList()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetAttachmentList(ref errorCode);
        }

        public IAttachment[] GetAttachmentList(ref ErrorCode errorCode)
        {
            // The closed check comes first, so a released object reports eAlreadyClosed without
            // any native call being made.
            if (m_pInterface == null)
            {
                errorCode = (ErrorCode.eAlreadyClosed);
                return null;
            }

            Int32 count = (Int32)GetAttachmentCount(ref errorCode);
            // A count that casts to zero or below returns null with whatever status the count call
            // left, so null alone does not mean an error.
            if(0 >= count)
            {
                return null;
            }
            IAttachment[] aItems = new IAttachment[count];

            for(Int32 index = 0; index < count; index++)
            {
                aItems[index] = GetAttachment((UInt64)index, ref errorCode);
                // A failure at any index abandons the partly filled array: with three attachments
                // and a failure at index 1, item 0 is discarded and null is returned with that
                // index's error code.
                if(ErrorCode.eOK != errorCode)
                {
                    return null;
                }
            }
            return aItems;
        }

        public String GetGroupName()
        {
            ErrorCode errorCode = ErrorCode.eOK;
            return GetGroupName(ref errorCode);
        }

        /// <summary>
        /// Dispose(true) releases the native interface directly. Dispose(false) runs from
        /// finalization, where C# calls the base finalizer itself after the class's own. The
        /// attribute lets corrupted-state exceptions raised by the native release reach the caller
        /// instead of bypassing it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected void Dispose(Boolean disposing)
        {
            // Both branches do the same work, so the release path does not depend on whether the
            // call came from Dispose or from finalization.
            if (disposing)
            {
                Destruct();
            }
            else
            {
                Destruct();
            }
        }

	    public void Dispose()
        {    
            Dispose(true);

            // Finalization is suppressed only after the release, so the finalizer does not run
            // Destruct a second time for an object that was already disposed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
