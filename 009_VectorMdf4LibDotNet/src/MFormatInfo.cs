using MDF4Lib;
using System;
using System.Runtime.InteropServices;


namespace Vector.Mdf4LibDotNet
{
	internal sealed partial class MFormatInfo : MBase, Vector.Mdf4LibDotNet.IFormatInfo
	{
		/// <summary>
		/// Native format info interface, released in Dispose.
		/// </summary>
		unsafe private MDF4Lib.IFormatInfo *m_pFormatInfo;






		private void  Release()
		{
			//If the class property is set then call the native destructor to release the property
			ReleaseResources();
		}
		public sealed override unsafe System.IntPtr GetPtr()
		{
			
			return ( new System.IntPtr(m_pFormatInfo) ) ;
		}
		protected sealed override void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			Release();
		}
	}
}
