namespace ADOX
{
    using ADODB;
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Local copy of the ADOX enum, identified by type library and name so it matches the COM type.
    /// </summary>
    [TypeLibType(4160), TypeIdentifier("00000600-0000-0010-8000-00aa006d2ea4", "ADOX.ColumnAttributesEnum")]
    public enum ColumnAttributesEnum
    {
        /// <summary>
        /// Flag values that can be combined; the column definition is fixed-length.
        /// </summary>
        adColFixed = 1,
        /// <summary>
        /// The column accepts nulls.
        /// </summary>
        adColNullable = 2
    }

    /// <summary>
    /// The Columns collection contains all the Column objects of a Table object.
    /// </summary>
    [ComImport, DefaultMember("Item"), Guid("0000061D-0000-0010-8000-00AA006D2EA4")]
    public interface Columns : _Collection
    {
        // Methods
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
        /// <summary>
        /// Item is either a column name or a Column object. Type defaults to a variable-length
        /// Unicode string, and a DefinedSize of 0 leaves the size to the provider.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x60090001)]
        void Append([In, MarshalAs(UnmanagedType.Struct)] object Item, [In] DataTypeEnum Type = DataTypeEnum.adVarWChar, [In] int DefinedSize = 0);
    }

    /// <summary>
    /// Values must equal the ADO constants exactly, because they are passed straight to the
    /// provider.
    /// </summary>
    [TypeLibType(4160), TypeIdentifier("00000600-0000-0010-8000-00aa006d2ea4", "ADOX.DataTypeEnum")]
    public enum DataTypeEnum
    {
        /// <summary>
        /// Hex and decimal literals are mixed as found in the type library; only the numeric value
        /// matters.
        /// </summary>
        adEmpty = 0,
        adTinyInt = 0x10,
        adSmallInt = 2,
        adInteger = 3,
        adBigInt = 20,
        adUnsignedTinyInt = 0x11,
        adUnsignedSmallInt = 0x12,
        adUnsignedInt = 0x13,
        adUnsignedBigInt = 0x15,
        adSingle = 4,
        adDouble = 5,
        adCurrency = 6,
        adDecimal = 14,
        adNumeric = 131,
        adBoolean = 11,
        adError = 10,
        adUserDefined = 132,
        adVariant = 12,
        adIDispatch = 9,
        adIUnknown = 13,
        adGUID = 72,
        adDate = 7,
        adDBDate = 133,
        adDBTime = 134,
        adDBTimeStamp = 135,
        adBSTR = 8,
        adChar = 129,
        adVarChar = 200,
        adLongVarChar = 201,
        adWChar = 130,
        adVarWChar = 202,
        adLongVarWChar = 203,
        adBinary = 128,
        adVarBinary = 204,
        adLongVarBinary = 205,
        adChapter = 136,
        adFileTime = 0x40,
        adPropVariant = 0x8a,
        adVarNumeric = 0x8b
    }

    /// <summary>
    /// The Properties collection contains all the Property objects for a specific instance of an object.
    /// </summary>
    [ComImport, Guid("00000504-0000-0010-8000-00AA006D2EA4")]
    public interface Properties : _Collection
    {
        // Properties
        [DispId(0)]
        Property this[[MarshalAs(UnmanagedType.Struct), In] object Item] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    }

    /// <summary>
    /// The Property object represents a dynamic characteristic of an ADOX 
    /// object that is defined by the provider.
    /// </summary>
    [ComImport, DefaultMember("Value"), Guid("00000503-0000-0010-8000-00AA006D2EA4")]
    public interface Property
    {
        #region Methods and Properties

        // Properties
        [DispId(0)]
        object Value { [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        #endregion
    }

    /// <summary>
    /// The Tables collection contains all of the Table objects in a Database object's Tables 
    /// collection. The Tables collection also contains all of the Table objects defined by the 
    /// provider. The collection is created automatically when the Database object is created.
    /// </summary>
    [ComImport, DefaultMember("Item"), Guid("00000611-0000-0010-8000-00AA006D2EA4")]
    public interface Tables : _Collection
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x60090001)]
        void Append([MarshalAs(UnmanagedType.Struct), In] object Item);

    }


    /// <summary>
    /// The Views collection contains all the View objects in the Tables collection whose type is either 
    /// VIEW or GRAPH. The collection is created automatically when a Database object is created.
    /// </summary>
    [ComImport, DefaultMember("Item"), Guid("00000614-0000-0010-8000-00AA006D2EA4")]
    public interface Views : _Collection
    {
        // Methods
        [DispId(0x60090001)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void Append([MarshalAs(UnmanagedType.BStr), In] string Name, [MarshalAs(UnmanagedType.IDispatch), In] object Command);
    }
}
