using MDF4Lib;
using System;
using System.Runtime.InteropServices;


namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MChannelSet : MBase, Vector.Mdf4LibDotNet.IChannelSet
	{
		/// <summary>
		/// Native channel set interface. AsArray treats a null value as already closed.
		/// </summary>
		unsafe private MDF4Lib.IChannelSet *m_pInterface;


		private void  Release()
		{
			//If the class property is set then call the native destructor to release the property
			ReleaseResources();
		}
		
		public Vector.Mdf4LibDotNet.IChannel GetChannelByIndex(ulong index)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelByIndex(index, ref em);
		}
		public Vector.Mdf4LibDotNet.IChannel GetChannelByName(String channelName)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelByName(channelName, ref em);
		}
		public Vector.Mdf4LibDotNet.IChannelSet GetChannelSubSet(String channelName)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelSubSet(channelName, null, Vector.Mdf4LibDotNet.ChannelSubSetFilterFlags.eSubSetFilterFlagsUnspecified, ref em);
		}
		public Vector.Mdf4LibDotNet.IChannelSet GetChannelSubSet(String channelName, String extendedNamePrefix)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelSubSet(channelName, extendedNamePrefix, Vector.Mdf4LibDotNet.ChannelSubSetFilterFlags.eSubSetFilterFlagsUnspecified, ref em);
		}
		public Vector.Mdf4LibDotNet.IChannelSet GetChannelSubSet(String channelName, String extendedNamePrefix, Vector.Mdf4LibDotNet.ChannelSubSetFilterFlags subSetFilterFlags)
		{
			ErrorCode em = ErrorCode.eOK;
			return GetChannelSubSet(channelName, extendedNamePrefix, subSetFilterFlags, ref em);
		}
		public Vector.Mdf4LibDotNet.IChannel[] AsArray()
		{
			ErrorCode em = ErrorCode.eOK;
			return AsArray(ref em);
		}
		
		
		
		/// <summary>
		/// The result is either null or a fully populated array. It is never an empty array and
		/// never partly filled. A count of 0 returns null with errorCode still at eOK, so callers
		/// must check for null as well as the error code.
		/// </summary>
		public unsafe Vector.Mdf4LibDotNet.IChannel[] AsArray(ref Vector.Mdf4LibDotNet.ErrorCode errorCode)
		{
			// Accessing the interface after dispose reports eAlreadyClosed instead of
			// dereferencing the null pointer.
			if (m_pInterface == null)
			{
				errorCode = Vector.Mdf4LibDotNet.ErrorCode.eAlreadyClosed;
				return null;
			}

			// call "GetChannelByIndex()" until the first error is returned
			int count = (int)GetCount();

			// The count can be 0, for example if the data only has channel groups of type "Variable Length Signal Data".
			// We must avoid to return an array of size 0 here
			if (count <= 0)
				return null;

			// GetCount is truncated to int when it is converted, so the array size follows that
			// value.
			Vector.Mdf4LibDotNet.IChannel[] channels = new Vector.Mdf4LibDotNet.IChannel[count];
		    for (int i = 0; i < count; i++)
			{
				// The first failing index drops the whole array. For example, if index 2 of 5
				// fails, null is returned.
				channels[i] = (Vector.Mdf4LibDotNet.IChannel)GetChannelByIndex((ulong)i, ref errorCode);
				if (errorCode != Vector.Mdf4LibDotNet.ErrorCode.eOK)
					return null;
			}

			return channels;
		}

		public sealed override unsafe System.IntPtr GetPtr()
		{
			
			return ( new System.IntPtr(m_pInterface) ) ;
		}
		protected sealed override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			Release();
		}
	}
}
