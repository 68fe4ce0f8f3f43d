namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Flags describing more closely a CDArrayInfo object
	/// 
	/// arrays of arrays are not allowed, all multidimensional properties can be used simultaneously (e.g. 4 dimensional array with INPUT_QUANTITY for the 2 and 3 dimension),
	/// INVERSE_LAYOUT and AXIS attribute might down from axis ArrayInfo
	/// </summary>
	[Flags]
	public enum ArrayPropertyFlags
	{
		/// <summary>
		/// Zero means none of the array properties below are present.
		/// </summary>
		eArrayPropertyUnspecified = 0

		/// <summary>
		/// Array has a dynamic size
		/// </summary>
		, eHasDynamicSize = 0x0001

		/// <summary>
		/// Array has an input quantity
		/// </summary>
		, eHasInputQuantity = 0x0002

		/// <summary>
		/// Array has an output quantity
		/// </summary>
		, eHasOutputQuantity = 0x0004

		/// <summary>
		/// Array has a comparison quantity
		/// </summary>
		, eHasComparisonQuantity = 0x0008

		/// <summary>
		/// Array has an axis
		/// </summary>
		, eHasAxis = 0x0010

		/// <summary>
		/// Array has a fixed axis
		/// </summary>
		, eHasFixedAxis = 0x0020

		/// <summary>
		/// Array has an inverse layout
		/// </summary>
		, eHasInverseLayout = 0x0040

		/// <summary>
		/// Interval is left open (only in combination with ArrayType::eIsIntervalAxis).
		/// </summary>
		, eHasLeftOpenInterval = 0x0080

		/// <summary>
		/// If flag value is zero, a channel element of the array always must have a valid parent range (regarding sample or master channel values). This is the default.
		/// If flag is set, only the channel parent range (and all its data records) must have a valid parent range. The array elements can do without it.
		/// </summary>
		, eArrayExtendParentRange = 0x40000000
	}
}
