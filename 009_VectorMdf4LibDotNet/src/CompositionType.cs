namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Composition type
	/// </summary>
	public enum CompositionType
	{
		/// <summary>
		/// ! No composition type
		/// </summary>
		eCompositionTypeUnspec = -1

		/// <summary>
		/// no composition
		/// </summary>
		, eNoComposition = 0

		/// <summary>
		/// The channel is a struct
		/// </summary>
		, eIsStruct

		/// <summary>
		/// The channel is an array
		/// </summary>
		, eIsArray
	}
}
