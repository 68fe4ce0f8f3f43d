namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Component type
	/// </summary>
	public enum ComponentType
	{
		/// <summary>
		/// ! No component type
		/// </summary>
		eComponentTypeUnspec = -1

		/// <summary>
		/// parent is not a component
		/// </summary>
		, eNoComponent = 0

		/// <summary>
		/// parent is a struct member
		/// </summary>
		, eIsStructMember

		/// <summary>
		/// parent is an array element
		/// </summary>
		, eIsArrayElement
	}
}
