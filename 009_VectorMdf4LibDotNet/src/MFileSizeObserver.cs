using MDF4Lib;
using System;
using System.Runtime.InteropServices;


namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MFileSizeObserver : MBase, Vector.Mdf4LibDotNet.IFileSizeObserver
	{
		/// <summary>
		/// Native observer interface, released in Dispose.
		/// </summary>
		unsafe private MDF4Lib.IFileSizeObserver *m_pInterface;






		public sealed override unsafe System.IntPtr GetPtr()
		{
			
			return ( new System.IntPtr(m_pInterface) ) ;
		}
		
		/// <summary>
		/// The result is an estimate only. Any error is swallowed, so the returned value cannot be
		/// told apart from a real size.
		/// </summary>
		public ulong GetEstimatedFileSize()
		{
			ErrorCode em = ErrorCode.eOK;
			return GetEstimatedFileSize(ref em);
		}
		
		

		private void  Release()
		{
			//If the class property is set then call the native destructor to release the property
			ReleaseResources();
		}
		protected sealed override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			Release();
		}
	}
}
