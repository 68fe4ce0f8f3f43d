namespace Vector.Mdf4LibDotNet
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Information about how to interpret a channel as an array
	/// </summary>
	public interface IArrayInfo
		: IDisposable
		, IBase
	{
		/// <summary>
		/// Gets the array type.
		/// </summary>
		/// <returns>Corresponding enum value from ArrayType.</returns>
		ArrayType GetType();

		/// <summary>
		/// Gets the array type of the array.
		/// </summary>
		/// <param name="errorCode">Returns error codes in the following cases: 
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor)
		/// </param>
		/// <returns>[type:CDArrayInfo::ArrayType]]</returns>
		ArrayType GetType(ref ErrorCode errorCode);

		/// <summary>
		/// Gets the number of dimesion of the array
		/// </summary>
		/// <returns>Returns the number of dimensions of the array: 0 in case of non-array CChannel.</returns>
		ushort GetDimCount();

		/// <summary>
		/// Gets the number of dimesion of the array
		/// </summary>
		/// <param name="errorCode">Returns error codes in the following cases: 
		/// 
		/// eNotInitialized 	invalid CDArrayInfo pointer (created with empty constructor) 
		/// </param>
		/// <returns>Returns the number of dimensions of the array: 0 in case of non-array CChannel.</returns>
		ushort GetDimCount(ref ErrorCode errorCode);

		/// <summary>
		/// Gets the number of elements of the array for the given dimension.
		/// </summary>
		/// <param name="dimension">Dimension of the array. First dimension is the first element of the sequence. Second dimension is the (first) element of first dimension etc.</param>
		/// <returns>Number of elements of the array at given dimension. Returns 0 in case of error.</returns>
		ulong GetDimSize(ushort dimension);

		/// <summary>
		/// Gets the number of elements of the array for the given dimension.
		/// </summary>
		/// <param name="dimension">Dimension of the array. First dimension is the first element of the sequence. Second dimension is the (first) element of first dimension etc.</param>
		/// <param name="errorCode">Returns error codes in the following cases: 
		/// 
		/// eNotInitialized 	invalid CDArrayInfo pointer (created with empty constructor) 
		/// eInvalidArgument eInvalidArgument argument
		/// </param>
		/// <returns>Number of elements of the array at given dimension. Returns 0 in case of error.</returns>
		ulong GetDimSize(ushort dimension, ref ErrorCode errorCode);

		//! Get the axis channel for the given dimension
		/*!
		 *  Get the axis channel for the given dimension (multidimensional array).
		 *  \param[in]     dimension dimension of the array to check.
		 *  return pointer to channel used as axis; or inactive object if the axis does not have a channel.
		 */
		/// <summary>
		/// Gets the axis channel for the given dimension
		/// </summary>
		/// <param name="dimension">dimension of the array to check.</param>
		/// <returns>pointer to channel used as axis; or inactive object if the axis does not have a channel.</returns>
		IChannel GetAxisChannel(ushort dimension);

		/// <summary>
		/// Gets the axis channel for the given dimension
		/// </summary>
		/// <param name="dimension">dimension of the array to check.</param>
		/// <param name="errorCode">Returns error codes in the following cases: 
		///
		/// eNotInitialized invalid CDArrayInfo pointer (created with empty constructor) 
		/// eInvalidArgument dimension out of bounds or type of array is invalid
		/// </param>
		/// <returns>pointer to channel used as axis; or inactive object if the axis does not have a channel.</returns>
		IChannel GetAxisChannel(ushort dimension, ref ErrorCode errorCode);

		/// <summary>
		/// Set the axis channel for the given dimension
		/// </summary>
		/// <param name="dimension">dimension of the array to set.</param>
		/// <param name="channel">pointer to channel used as axis; or inactive object if the axis does not have a channel.</param>
		/// <returns>Error code if operation fails. Potential errors:
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// eInvalidArgument		dimension out of bounds or type of array is invalid
		/// eObjectIsSelf			setting its own array info to itself is forbidden and fails with error code eeObjectIsSelf
		/// eOperationCancel		wrong array type (type has to be eIsScalingAxis). (old API)
		/// eInvalidDataType		wrong channel data type (has to be arithmetic, not a string or binary)
		/// eNotAvailable			channel not attached yet (to a data group)
		/// </returns>
		ErrorCode SetAxisChannel(ushort dimension, IChannel channel);

		/// <summary>
		/// Get the axis conversion for the given dimension
		/// </summary>
		/// <param name="dimension">Dimension to set.</param>
		/// <returns>Pointer to conversion.</returns>
		IConversion GetAxisConversion(ushort dimension);

		/// <summary>
		/// Get the axis conversion for the given dimension
		/// </summary>
		/// <param name="dimension">Dimension to set.</param>
		/// <param name="errorCode">Returns error codes in the following cases: 
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// eInvalidArgument		dimension out of bounds or type of array is invalid
		/// </param>
		/// <returns>Pointer to conversion.</returns>
		IConversion GetAxisConversion(ushort dimension, ref ErrorCode errorCode);

		/// <summary>
		/// Set the axis conversion for the given dimension
		/// </summary>
		/// <param name="dimension">dimension of the array to set.</param>
		/// <param name="conversion">Pointer to conversion.</param>
		/// <returns>Error code if operation fails. Potential errors:
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// eInvalidArgument		dimension out of bounds or type of array is invalid
		/// eObjectIsSelf			setting its own array info to itself is forbidden and fails with error code eeObjectIsSelf
		/// </returns>
		ErrorCode SetAxisConversion(ushort dimension, IConversion conversion);

		/// <summary>
		/// Set fixed axis raw values for the given dimension
		/// </summary>
		/// <param name="dimension">dimension of the array to set.</param>
		/// <param name="rawValueArray">raw values of the fixed axis.</param>
		/// <param name="conversion">Pointer to conversion which will be cloned. Parameter is optional. If not set, the axis info and thus the parent channel (or in case of inner arrays the array type) will be adopted automatically. If set, it might alter the parent channels' conversions to its own without explicit warnings.</param>
		/// <returns>Error (bitset) if operation fails. Potential errors:
		/// 
		/// eNotInitialized invalid CDArrayInfo pointer (created with empty constructor) 
		/// eInvalidArgument dimension out of bounds or type of array is invalid
		/// eInvalidChannel can't set values: no valid channel defined (internal error)
		/// eOverflow number of elements out of bounds
		/// eOutOfMemory can't allocate buffer
		/// eWrongMode data mode invalid (old API)
		///
		/// or in case the conversion is given: from CDChannel::ApplyConversions
		/// 
		/// eeInvalidConversion  't convert memory block
		/// eeInternal internal error
		/// eeGeneral general error
		/// </returns>
		ErrorCode SetFixAxisRawValues(ushort dimension, double[] rawValueArray, IConversion conversion);

		/// <summary>
		/// Get restricted fixed axis raw values for the given dimension
		/// </summary>
		/// <param name="dimension">dimension of the array to get.</param>
		/// <param name="arrayElements">Optional: number of array elements (grid size), to restrict the fixed axis array length.</param>
		/// <returns>raw values of the fixed axis.</returns>
		double[] GetFixAxisRawValues(ushort dimension, ulong arrayElements);

		/// <summary>
		/// Get restricted fixed axis raw values for the given dimension
		/// </summary>
		/// <param name="dimension">dimension of the array to get.</param>
		/// <param name="arrayElements">Optional: number of array elements (grid size), to restrict the fixed axis array length.</param>
		/// <param name="rawValueArray">raw values of the fixed axis.</param>
		/// <returns>Error code if operation fails. Potential errors:
		/// 
		/// eNotInitialized invalid CDArrayInfo pointer (created with empty constructor)
		/// eInvalidArgument dimension out of bounds or type of array is invalid
		/// </returns>
		ErrorCode GetFixAxisRawValues(ushort dimension, ref double[] rawValueArray, ulong arrayElements);
		

		/// <summary>
		/// Gets a channel holding dynamic size of an array
		/// </summary>
		/// <param name="dimension">Set the dimensions (starting from the most outer dimension, (aka. array[6][6] the most outer dimensions is the outer [] on the left). Setting a dynamic size multiple times overrides the last settings at that dimension. On default no dynamic size is set.</param>
		/// <returns>Channel that holds the dynamic size. Returns an inactive channel if the attribute is not available</returns>
		IChannel GetDynamicSizeChannel(ushort dimension);

		/// <summary>
		/// Gets a channel holding dynamic size of an array
		/// </summary>
		/// <param name="dimension">Set the dimensions (starting from the most outer dimension, (aka. array[6][6] the most outer dimensions is the outer [] on the left). Setting a dynamic size multiple times overrides the last settings at that dimension. On default no dynamic size is set.</param>
		/// <param name="errorCode">Returns an error code in the following case:
		/// 
		/// eNotInitialized, eInvalidArgument</param>
		/// <returns>Channel that holds the dynamic size. Returns an inactive channel if the attribute is not available</returns>
		IChannel GetDynamicSizeChannel(ushort dimension, ref ErrorCode errorCode);

		/// <summary>
		/// Sets a channel holding dynamic size of an array
		/// </summary>
		/// <param name="dimension">Set the dimensions (starting from the most outer dimension, (aka. array[6][6] the most outer dimensions is the outer [] on the left). Setting a dynamic size multiple times overrides the last settings at that dimension. On default no dynamic size is set.</param>
		/// <param name="channel">Set a channel (which must be the same group on setting and a member of the same group), where the dynamic size of the array is encoded in.</param>
		/// <returns>Error code if operation fails. Potential errors:
		/// 
		/// eInvalidArgument		Array dimension of bounds or array type wrong
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// eObjectIsSelf			operation with own array info is forbidden and fails with error code eeObjectIsSelf
		/// eFromOtherChannelGroup cannot use channels from other groups
		/// </returns>
		ErrorCode SetDynamicSizeChannel(ushort dimension, IChannel channel);

		/// <summary>
		/// Gets a channel holding input quantity of an array
		/// </summary>
		/// <param name="dimension">Set the dimensions (starting from the most outer dimension, (aka. array[6][6] the most outer dimensions is the outer [] on the left). Setting a input quantity multiple times overrides the last settings at that dimension. On default no input quantity is set.</param>
		/// <returns>Channel holding the input Quantity.</returns>
		IChannel GetInputQuantityChannel(ushort dimension);

		/// <summary>
		/// Gets a channel holding input quantity of an array
		/// </summary>
		/// <param name="dimension">Set the dimensions (starting from the most outer dimension, (aka. array[6][6] the most outer dimensions is the outer [] on the left). Setting a input quantity multiple times overrides the last settings at that dimension. On default no input quantity is set.</param>
		/// <param name="errorCode">Returns an error code in case:
		/// 
		/// eNotInitialized, eInvalidArgument</param>
		/// <returns>Channel holding the input Quantity.</returns>
		IChannel GetInputQuantityChannel(ushort dimension, ref ErrorCode errorCode);

		/// <summary>
		/// Sets a channel holding input quantity of an key/look up -array
		/// </summary>
		/// <param name="dimension">Set the dimensions (starting from the most outer dimension, (aka. array[6][6] the most outer dimensions is the outer [] on the left). Setting a input quantity multiple times overrides the last settings at that dimension. On default no input quantity is set.</param>
		/// <param name="channel">Set a channel (which must be a member of the same group), where the dynamic size of the array is encoded in.</param>
		/// <returns>Error code if operation fails. Potential errors:
		/// 
		/// eInvalidArgument		Array dimension of bounds or array type wrong
		/// eInvalidDataType		wrong channel data type (has to be arithmetic, not a string or binary)
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// eObjectIsSelf			operation with own array info is forbidden and fails with error code eeObjectIsSelf
		/// </returns>
		ErrorCode SetInputQuantityChannel(ushort dimension, IChannel channel);

		/// <summary>
		/// Gets a channel holding the output quantity
		/// </summary>
		/// <returns>Pointer to channel; or inactive object if there is no output quantity.</returns>
		IChannel GetOutputQuantityChannel();

		/// <summary>
		/// Gets a channel holding the output quantity
		/// </summary>
		/// <param name="errorCode">Returns error codes in the following cases:
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor)
		/// </param>
		/// <returns>getter: returns pointer to channel; or inactive object if there is no output quantity.</returns>
		IChannel GetOutputQuantityChannel(ref ErrorCode errorCode);

		/// <summary>
		/// Sets a channel holding the output quantity
		/// </summary>
		/// <param name="channel">Pointer to channel, or inactive object if there is no output quantity.</param>
		/// <returns>Returns error codes in the following cases:
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor)
		/// eNotAvailable		channel not attached yet (to a data group)
		/// eInvalidDataType		wrong channel data type (has to be arithmetic, not a string or binary)
		/// eObjectIsSelf			operation with own array info is forbidden and fails with error code eeObjectIsSelf
		/// </returns>
		ErrorCode SetOutputQuantityChannel(IChannel channel);

		/// <summary>
		/// Gets a channel holding the comparison quantity
		/// </summary>
		/// <returns>The channel holding the comparison quantity; or inactive object if there is no comparison quantity.</returns>
		IChannel GetComparisonQuantityChannel();

		/// <summary>
		/// Gets a channel holding the comparison quantity
		/// </summary>
		/// <param name="errorCode">Returns error codes in the following cases:
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// </param>
		/// <returns>The channel holding the comparison quantity; or inactive object if there is no comparison quantity.</returns>
		IChannel GetComparisonQuantityChannel(ref ErrorCode errorCode);

		/// <summary>
		/// Sets a channel holding the comparison quantity
		/// </summary>
		/// <param name="channel">Pointer to channel; or inactive object if there is no comparison quantity.</param>
		/// <returns>Returns error codes in the following cases: 
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// eNotAvailable			channel not attached yet (to a data group) 
		/// eObjectIsSelf			operation with own array info is forbidden and fails with error code eeObjectIsSelf
		/// </returns>
		ErrorCode SetComparisonQuantityChannel(IChannel channel);

		/// <summary>
		/// Get the template (the channel at the end of the list members) associated with a complex type channel (channel, channel array, channel struct, combinations thereof).
		/// </summary>
		/// <returns>The array template channel.</returns>
		IChannel GetTemplateChannel();

		/// <summary>
		/// Get the template (the channel at the end of the list members) associated with a complex type channel (channel, channel array, channel struct, combinations thereof).
		/// </summary>
		/// <param name="errorCode">error codes in the following cases: 
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor) 
		/// </param>
		/// <returns>The array template channel.</returns>
		IChannel GetTemplateChannel(ref ErrorCode errorCode);

		//! Get the channel for a specific array element.
		/*!
		 *  Get the channel for a specific array element (including all elements in multidimensional arrays).
		 *
		 *  \param[in]          indices indices within the array.
		 *
		 *  \return             Element channel. Inactive object if the element does not have a channel because it would
		 *                      be empty (i.e. from dynamic sizing) or if the channel object stands for a non-array channel.
		 */
		/// <summary>
		/// Get the channel for a specific array element.
		/// </summary>
		/// <param name="indices">indices within the array.</param>
		/// <returns>Element channel. Inactive object if the element does not have a channel because it would
		///          be empty (i.e. from dynamic sizing) or if the channel object stands for a non-array channel.</returns>
		IChannel GetElementChannel(ulong[] indices);

		/// <summary>
		/// Get the channel for a specific array element.
		/// </summary>
		/// <param name="indices">indices within the array.</param>
		/// <param name="errorCode">Returns error codes in the following cases: 
		/// 
		/// eNotInitialized		invalid CDArrayInfo pointer (created with empty constructor)
		/// eInvalidDataType		wrong type of array elements (string, raw bytes)
		///
		/// eParsingError see _CDChannel::GetElementChild
		/// </param>
		/// <returns>Element channel. Inactive object if the element does not have a channel because it would
		///          be empty (i.e. from dynamic sizing) or if the channel object stands for a non-array channel.</returns>
		IChannel GetElementChannel(ulong[] indices, ref ErrorCode errorCode);
	}
}
