/*
 * Status codes the library returns as plain integers. eOK (0) means success, eErrorCodeUnspec (-1)
 * means no code was set, and every other member reports a failure or condition. The values fall
 * into numeric bands: general errors from 1, file handling from 10, data access and conversion
 * from 30, logging, licensing and object state from 50, file sort cycles at 60 and 61, object and
 * channel checks from 65, event validation from 100, and group sample counts at 120. Gaps between
 * the bands belong to no member.
 */
namespace Vector.Mdf4LibDotNet
{
	/// <summary>
	/// Error codes returned by the library
	/// </summary>
	public enum ErrorCode
	{
		/// <summary>
		/// Every member has an explicit value, so the order of the lines never changes a number.
		/// For example, eNoUniqueMasterChannel stays 73 even though it comes before
		/// eNoMatchingMasterChannel (72). The value 16, which CreateFileOptionFlags mentions as
		/// "file exists", is eFileExists here. A cast of an unlisted integer such as 26 to this
		/// enum gives no named member.
		/// </summary>
		eErrorCodeUnspec = -1
		, eOK = 0
		, eGeneralError = 1
		, eNotImplemented = 2
		, eNotAvailable = 3
		, eOutOfMemoryError = 4
		, eInvalidArgument = 5
		, eIndexOutOfBound = 6
		, eNotCalledFromSameThread = 7
		, eOverflowError = 8
		, eOperationCancel = 9
		, eFileNotFound = 10
		, eFileOpenError = 11
		, eFileReadError = 12
		, eFileCreateError = 13
		, eFileWriteError = 14
		, eFileAlreadyOpen = 15
		, eFileExists = 16
		, eFileAlreadySorted = 17
		, eFileSortError = 18
		, eFileEmpty = 19
		, eFormatNotSupported = 20
		, eFatalFormatError = 21
		, eParsingError = 22
		, eNoXmlParser = 23
		, eNoConverter = 24
		, eReverseTimeStamp = 25
		, eNoDataAvailable = 30
		, eReachedEndOfData = 31
		, eInvalidDataTypeForOperation = 32
		, eResultBufferTooSmall = 33
		, eInvalidChannelForOperation = 34
		, eNotInitialized = 35
		, eBeforeStartOfData = 36
		, eContainsVLSD = 37
		, eFlushNotAllValuesWritten = 38
		, eNoFlushSinceLastValue = 39
		, eDifferentConversionResultType = 40
		, eInvalidConversionResult = 41
		, eEvaluationError = 42
		, eDivisionByZero = 43
		, eLogarithmOfZero = 44
		, eStatusStringTableEntry = 45
		, eNoInverseConversion = 46
		, eLogSinkNotRegistered = 50
		, eNoLogSinkRegisteredForLevel = 51
		, eLibraryNotLicensed = 52
		, eRequiredDllMissing = 53
		, eInterfaceNotCompatible = 54
		, eAlreadyClosed = 55
		, eWrongMode = 56
		, eNoChange = 57
		, eObjectDeleted = 58
		, eObjectIsSelf = 59
		, eFileSortCycleCountIncreased = 60
		, eFileSortCycleCountDecreased = 61
		, eFromOtherChannelGroup = 65
		, eDataPointerExists = 66
		, eDataWriterExists = 67
		, eFileIsReadOnly = 68
		, eObjectNotFromSameFile = 69
		, eParentByteRangeExceeded = 70
		, eNoUniqueIdentification = 71
		, eNoUniqueMasterChannel = 73
		, eNoMatchingMasterChannel = 72
		, eNoStructureParent = 74
		, eInvalidDataTypeSize = 75
		, eInvalidConversionType = 76
		, eInputBufferTooSmall = 77
		, eInputBufferTooLarge = 78
		, eInvalidContextForOperation = 79
		, eConversionNotMonotone = 80
		, eStringTruncated = 81
		, eInvalidChannelType = 82
		, eObjectStillExists = 83
		, eNotFound = 84
		, eUnfinalizedMdf = 85
		, eFileAlreadyFinalized = 86
		, eUnknownFinalizationStep = 87
		, eFinalizationStepNotImplemented = 88
		, eInvalidEventType = 100
		, eInvalidEventRangeType = 101
		, eInvalidEventScope = 102
		, eInvalidSyncType = 103
		, eInvalidEventProperties = 104
		, eInvalidEventHierarchy = 105
		, eRemoteMasterRecordCountReached = 120
		, eGroupSampleCountDoesNotMatch = 121
	}
}
