namespace Vector.Mdf4LibDotNet
{
	using System;
	/// <summary>
	/// Options for CDataGroup::GetDataPointer.
	/// </summary>
	[Flags]
	public enum DataPointerOptionsFlags
	{
		/// <summary>
		/// no options
		/// </summary>
		eDataPointerOptionsFlagsDefault = 0x0000

		/// <summary>
		/// Prepare read buffer for DataPointer (used for flush). Default is to implicitly use the read buffer when needed.
		/// </summary>
		, eUseReadBuffer = 0x0001

		/// <summary>
		/// Return a data pointer object for reading with auto increment in the default data mode GetDataPointer().
		/// </summary>
		, eUseAutoIncrement = 0x0002

		//! Do not restore the low level file position.
		/*!
		 *  Do not restore the low level file position. Used as debug tool for the test suite.
		 *  By default HL resource changes are not reflected as LL file access. Therefore the library
		 *  stores the LL file position before it accesses the file. When the HL resource is freed,
		 *  the LL file position is restored. Only debug tools like the testsuite may want the "unrestored"
		 *  change of the HL resource to be visible on the opened LL file.
		 */
		, eDisableAutoRestorePos = 0x0004

		//! disable error warnings for maximum length channel (TS information)
		/*!
		 *   Do not return eReachedEndOfData for data other then virtual master. This will suppress
		 *   an 'unknown file finalization' error, if a maximum length channel is read outside its current
		 *   value range. This must be used with caution.
		 *   (Non-usual use case will be the multi sorting run). This flag has no effect on normal use case
		 */
		, eDisableStatusTabWarning = 0x0008

		//! suppress verbal table error in that case
		/*!
		 *  Suppress throwing an exception in case a scaling table is missing and return associated scaling table key
		 *  value in eeStringValue instead of the scaling table value in case of verbal data using a code_type
		 *  that is attachable to raw value. If ePreferPhysicalValues is set this option has no effect.
		 *
		 */
		, eDisableVerbalTableError = 0x0010

		//! show verbal table error for multiple data pointers
		/*!
		 *  Show verbal table error (for scaling table warning) even for use case multiple data pointer are opened for a channel group,
		 *  which means, is typically treated as error about data inconsistency.
		 *  Default behavior is not to show this error for the multiple data pointer use case,
		 *  assuming that such channel group can be in a recording in progress (client opens data pointer before scaling tables are complete)
		 *  For single pointer this error has anyway no effect and always is treated as error about data inconsistency.
		 */
		, eShowVerbalTableErrorForMultiRead = 0x0020

		//! Create Logical Data Pointer
		/*!
		 *  \ref eDataPointerOptionsFlags "data pointer option flags" ::eCreateForLogicalGroup
		 *   This flag after calling with any flag in CDataGroup::GetDataPointer() lets the create function return
		 *   a CLogicalGroupDataPointer data pointer, which supports GetLogicGroupID() and GetLogicGroup(). Calling
		 *   GetChannelGroup() will throw an exception of eeInvalidContextForOperation
		 */
		, eCreateForLogicalGroup = 0x0040
	}
}
