namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// type of the array.
	/// 
	/// Additional flags for attributes in detail.
	/// </summary>
	public enum ArrayType
	{
		/// <summary>
		/// information not attainable
		/// </summary>
		eArrayTypeUnspec = -1

		/// <summary>
		/// no special usage, the array just has elements containing values
		/// </summary>
		, eIsValueArray

		/// <summary>
		/// the array is used as a scaling axis, each array element is by default associated with an array cell.
		/// </summary>
		, eIsScalingAxis

		/// <summary>
		/// the array is used as a look-up structure. The elements are defined by the key quantity (CDArrayInfo::SetInputQuantityChannel()).
		/// </summary>
		, eIsLookUp

		/// <summary>
		/// the array is used as an interval axis, each array element defines the end of an interval. (Using CDArrayInfo::SetHasOpenInterval similar to axis range extrapolation).
		/// </summary>
		, eIsIntervalAxis

		/// <summary>
		/// the array is used as a classification result, each array element is by default associated with an array cell.
		/// </summary>
		, eIsClassificationResult
	}
}
