namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Data type of a comment field
	/// </summary>
	public enum FieldDataType
	{
		/// <summary>
		/// -1 marks an unknown type; all valid types are 0 or greater.
		/// </summary>
		eFieldDataTypeUnspec = -1
		, eFieldDataTypeString = 0
		, eFieldDataTypeDecimal = 1
		, eFieldDataTypeInteger = 2
		, eFieldDataTypeFloat = 3
		, eFieldDataTypeBoolean = 4
		, eFieldDataTypeDate = 5
		, eFieldDataTypeTime = 6
		, eFieldDataTypeDateTime = 7
	}
}
