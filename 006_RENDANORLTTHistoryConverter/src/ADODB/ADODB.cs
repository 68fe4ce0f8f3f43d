namespace ADODB
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// The Connection object defines a session with a data source.
    /// </summary>
    [ComImport, DefaultMember("ConnectionString"), Guid("00001515-0000-0010-8000-00AA006D2EA4")]
    public interface Connection15 : _ADO
    {
        #region Methods and Properties

        // Properties
        [DispId(0)]
        string ConnectionString { [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        #endregion
    }

   
    /// <summary>
    /// The Error object contains details about data access errors pertaining 
    /// to a single operation involving the provider. Errors are created whenever an operation 
    /// causes one or more provider errors. Multiple errors from a single operation are 
    /// stored in the order in which they occurred in the Connection object's Errors 
    /// collection.
    /// </summary>
    [ComImport, DefaultMember("Description"), Guid("00000500-0000-0010-8000-00AA006D2EA4")]
    public interface Error
    {
        // Properties
        [DispId(0)]
        string Description { [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    }
    /// <summary>
    /// The Connection object defines a session with a data source.
    /// </summary>
    [ComImport, DefaultMember("ConnectionString"), Guid("00001550-0000-0010-8000-00AA006D2EA4")]
    public interface _Connection : Connection15
    {
        #region Methods and Properties

        // Methods
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Close();
        /// <summary>
        /// Options -1 leaves the command type for the provider to determine. RecordsAffected is
        /// returned as a variant.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recordset Execute([In, MarshalAs(UnmanagedType.BStr)] string CommandText, [Optional, MarshalAs(UnmanagedType.Struct)] out object RecordsAffected, [In] int Options = -1);

        // Properties
        [DispId(0)]
        string ConnectionString { [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// DispId and member order must match the ADO type library, because calls are bound through
        /// these numbers.
        /// </summary>
        [DispId(18)]
        int State { [DispId(18), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        #endregion
    }
}
