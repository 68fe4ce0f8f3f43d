/*
 * Declares only interfaces and enums, with no method bodies, so all behavior lies with whatever
 * implements them. IGroupDataPointer exposes positioning calls plus time and Read* value queries
 * over IChannelGroup and IChannel objects. IGroupDataWriter exposes time setting, Write* value
 * calls and FlushRecord. Both follow one overload pattern: one form returns the value directly,
 * and another also takes a ref ErrorCode for the status. ITimeStamp, ISourceInfo and IUnit derive
 * from IBase, while ILogSink, IProgressCallback and IValidateFileCallback derive only from
 * IDisposable and are made of On-prefixed methods taking messages and levels. The enums supply the
 * mode, option and flag values those methods take or return.
 */
namespace Vector.Mdf4LibDotNet
{
    /// <summary>
    /// The group-aware queries come in up to four overloads: value only, with an int groupIndex,
    /// with a ref ErrorCode, or with both. The ErrorCode always comes before groupIndex.
    /// GetChannelGroup instead takes a ulong index, so the two index parameters have different
    /// types.
    /// </summary>
    public interface IGroupDataPointer : System.IDisposable ,IBase
    {
        int AddChannelGroup( IChannelGroup channelGroup );

        int AddChannelGroup( IChannelGroup channelGroup , long timeOffsetNs);

        /// <summary>
        /// timeOffsetNs is a signed long, so the type allows a negative offset. In this overload it
        /// comes last, after the ref ErrorCode.
        /// </summary>
        int AddChannelGroup( IChannelGroup channelGroup , ref Vector.Mdf4LibDotNet.ErrorCode errorCode , long timeOffsetNs);


        ulong GetChannelGroupCount();

        ulong GetChannelGroupCount( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        IChannelGroup GetChannelGroup( ulong index );

        IChannelGroup GetChannelGroup( ulong index , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        Vector.Mdf4LibDotNet.ErrorCode AttachToCurrentThread();


        /// <summary>
        /// These positioning calls return only an ErrorCode, so success or failure of a move is
        /// reported through the return value. steps and timeIntervalNs are unsigned and cannot
        /// express a negative amount, while IncTimeSec takes a double that has no such limit by
        /// type.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode SeekFirst();

        Vector.Mdf4LibDotNet.ErrorCode Inc( ulong steps );

        Vector.Mdf4LibDotNet.ErrorCode IncTimeNs( ulong timeIntervalNs );

        Vector.Mdf4LibDotNet.ErrorCode IncTimeSec( double timeIntervalSec );


        /// <summary>
        /// GetPos returns a signed long, whereas GetRecordCount returns a ulong, so comparing the
        /// two needs an explicit cast.
        /// </summary>
        long GetPos();

        long GetPos( int groupIndex );

        long GetPos( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        long GetPos( ref Vector.Mdf4LibDotNet.ErrorCode errorCode , int groupIndex );


        ulong GetRecordCount();

        ulong GetRecordCount( int groupIndex );

        ulong GetRecordCount( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        ulong GetRecordCount( ref Vector.Mdf4LibDotNet.ErrorCode errorCode , int groupIndex );


        long GetTimeNs();

        long GetTimeNs( int groupIndex );

        long GetTimeNs( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        long GetTimeNs( ref Vector.Mdf4LibDotNet.ErrorCode errorCode , int groupIndex );


        double GetTimeSec();

        double GetTimeSec( int groupIndex );

        double GetTimeSec( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        double GetTimeSec( ref Vector.Mdf4LibDotNet.ErrorCode errorCode , int groupIndex );


        /// <summary>
        /// The Next variants mirror GetTimeNs and GetTimeSec overload for overload. Each time is
        /// given both as long nanoseconds and as double seconds.
        /// </summary>
        long GetNextTimeNs();

        long GetNextTimeNs( int groupIndex );

        long GetNextTimeNs( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        long GetNextTimeNs( ref Vector.Mdf4LibDotNet.ErrorCode errorCode , int groupIndex );


        double GetNextTimeSec();

        double GetNextTimeSec( int groupIndex );

        double GetNextTimeSec( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        double GetNextTimeSec( ref Vector.Mdf4LibDotNet.ErrorCode errorCode , int groupIndex );


        /// <summary>
        /// The forms that return the value directly carry no validity flag. The ErrorCode-returning
        /// forms hand the value back through ref and report validity through ref bool isValid.
        /// </summary>
        double ReadPhysValueDouble( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadPhysValueDouble( IChannel channel , ref double value , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        string ReadPhysValueString( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        string ReadPhysValueString( IChannel channel , uint readSize , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadPhysValueString( IChannel channel , ref string stringBuffer , uint readSize , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        /// <summary>
        /// readSize is the requested size, and the separate ref uint actualSize is where the
        /// overload hands back a size of its own. Callers needing the real length use this form
        /// rather than the one without actualSize.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode ReadPhysValueString( IChannel channel , ref string stringBuffer , uint readSize , ref uint actualSize , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );


        double ReadRawValueDouble( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadRawValueDouble( IChannel channel , ref double value , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        long ReadRawValueInt64( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadRawValueInt64( IChannel channel , ref long value , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        byte[] ReadRawValueByteArray( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        byte[] ReadRawValueByteArray( IChannel channel , uint readSize , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadRawValueByteArray( IChannel channel , ref byte[] byteArray , uint readSize , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadRawValueByteArray( IChannel channel , ref byte[] byteArray , uint readSize , ref uint actualSize , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        string ReadRawValueString( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        string ReadRawValueString( IChannel channel , uint readSize , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadRawValueString( IChannel channel , ref string stringBuffer , uint readSize , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        Vector.Mdf4LibDotNet.ErrorCode ReadRawValueString( IChannel channel , ref string stringBuffer , uint readSize , ref uint actualSize , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );


        bool GetInvalBitState( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        bool GetInvalBitState( IChannel channel , ref Vector.Mdf4LibDotNet.ErrorCode errorCode , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        /// <summary>
        /// Two overloads take the options either as a raw uint or as CanReadChannelValueFlags. The
        /// answer comes back as an ErrorCode, not a bool.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode CanReadChannelValueAsPhysDouble( IChannel channel , uint options );

        Vector.Mdf4LibDotNet.ErrorCode CanReadChannelValueAsPhysDouble( IChannel channel , Vector.Mdf4LibDotNet.CanReadChannelValueFlags options );


        /// <summary>
        /// The Complex-returning and ref valueRe/valueIm forms cover the same read. Three overloads
        /// omit ValueAccessMode, so the mode those use is up to the implementation.
        /// </summary>
        System.Numerics.Complex ReadComplexValueDouble( IChannel channel );

        System.Numerics.Complex ReadComplexValueDouble( IChannel channel , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );

        System.Numerics.Complex ReadComplexValueDouble( IChannel channel , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        Vector.Mdf4LibDotNet.ErrorCode ReadComplexValueDouble( IChannel channel , ref double valueRe , ref double valueIm );

        Vector.Mdf4LibDotNet.ErrorCode ReadComplexValueDouble( IChannel channel , ref double valueRe , ref double valueIm , ref bool isValid );

        Vector.Mdf4LibDotNet.ErrorCode ReadComplexValueDouble( IChannel channel , ref double valueRe , ref double valueIm , ref bool isValid , Vector.Mdf4LibDotNet.ValueAccessMode accessMode );
    }


    /// <summary>
    /// Unlike IGroupDataPointer, AddChannelGroup here takes no time offset and GetRecordCount takes
    /// no group index.
    /// </summary>
    public interface IGroupDataWriter : System.IDisposable ,IBase
    {
        int AddChannelGroup( IChannelGroup channelGroup );

        int AddChannelGroup( IChannelGroup channelGroup , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        ulong GetChannelGroupCount();

        ulong GetChannelGroupCount( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );

        IChannelGroup GetChannelGroup( ulong index );

        IChannelGroup GetChannelGroup( ulong index , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        Vector.Mdf4LibDotNet.ErrorCode AttachToCurrentThread();


        ulong GetRecordCount();

        ulong GetRecordCount( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        Vector.Mdf4LibDotNet.DataWriteMode GetWriteMode();

        Vector.Mdf4LibDotNet.ErrorCode SetWriteMode( Vector.Mdf4LibDotNet.DataWriteMode mode );


        Vector.Mdf4LibDotNet.ErrorCode FlushRecord();


        /// <summary>
        /// The ns form takes a signed long, and the sec form a double, mirroring the pair of time
        /// getters on IGroupDataPointer.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode SetTimeNs( long timeStampNs );

        Vector.Mdf4LibDotNet.ErrorCode SetTimeSec( double timeStampSec );


        /// <summary>
        /// Raw writes accept string, byte[], long or double. Each type has an overload with and one
        /// without an isValid argument.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , string value );

        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , string value , bool isValid );

        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , byte[] byteArray );

        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , byte[] byteArray , bool isValid );

        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , long value );

        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , long value , bool isValid );

        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , double value );

        Vector.Mdf4LibDotNet.ErrorCode WriteRawValue( IChannel channel , double value , bool isValid );


        /// <summary>
        /// Physical writes exist only for string and double, with no byte[] or long forms.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode WritePhysValue( IChannel channel , string value );

        Vector.Mdf4LibDotNet.ErrorCode WritePhysValue( IChannel channel , string value , bool isValid );

        Vector.Mdf4LibDotNet.ErrorCode WritePhysValue( IChannel channel , double value );

        Vector.Mdf4LibDotNet.ErrorCode WritePhysValue( IChannel channel , double value , bool isValid );


        /// <summary>
        /// The mode getters return the mode itself, while the setters return an ErrorCode. A
        /// rejected mode therefore shows only in the setter's result.
        /// </summary>
        Vector.Mdf4LibDotNet.TimeCheckMode GetTimeCheckMode();

        Vector.Mdf4LibDotNet.ErrorCode SetTimeCheckMode( Vector.Mdf4LibDotNet.TimeCheckMode mode );


        Vector.Mdf4LibDotNet.FlushCheckMode GetFlushCheckMode();

        Vector.Mdf4LibDotNet.ErrorCode SetFlushCheckMode( Vector.Mdf4LibDotNet.FlushCheckMode mode );



        /// <summary>
        /// Both complex write forms require isValid, unlike WriteRawValue and WritePhysValue, which
        /// also have forms without it.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode WriteComplexValueDouble( IChannel channel , System.Numerics.Complex value , bool isValid );

        Vector.Mdf4LibDotNet.ErrorCode WriteComplexValueDouble( IChannel channel , double re , double im , bool isValid );
    }


    /// <summary>
    /// OnLogEntry receives a LogSinkLevel together with the text. GetIdentifier returns a string
    /// for this sink.
    /// </summary>
    public interface ILogSink : System.IDisposable
    {
        void OnLogEntry( Vector.Mdf4LibDotNet.LogSinkLevel level , string msg );

        string GetIdentifier();
    }


    /// <summary>
    /// OnProgress takes a byte, so any percentage passed lies in 0 to 255 by type. OnProgress and
    /// OnCheckCancel return bool, whereas OnInitialize and OnFinish return nothing, and OnFinish
    /// also receives an ErrorCode result.
    /// </summary>
    public interface IProgressCallback : System.IDisposable
    {
        void OnInitialize( string message );

        void OnFinish( Vector.Mdf4LibDotNet.ErrorCode result , string message );

        bool OnProgress( byte percentage );

        bool OnCheckCancel();
    }


    /// <summary>
    /// GetSourceType, GetBusType and IsSimulated have no ErrorCode overload, unlike the name, path,
    /// comment and bus-channel getters. SetComment and SetIsSimulated are the only setters.
    /// </summary>
    public interface ISourceInfo : System.IDisposable ,IBase
    {
        string GetName();

        string GetName( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        string GetPath();

        string GetPath( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        IComment GetComment();

        IComment GetComment( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        Vector.Mdf4LibDotNet.SourceType GetSourceType();

        Vector.Mdf4LibDotNet.SourceBusType GetBusType();


        uint GetBusChannelNumber();

        uint GetBusChannelNumber( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        bool IsSimulated();



        Vector.Mdf4LibDotNet.ErrorCode SetComment( IComment comment );


        Vector.Mdf4LibDotNet.ErrorCode SetIsSimulated( bool isSimulated );
    }


    /// <summary>
    /// The absolute stamp is an unsigned ulong in nanoseconds, while the relative offsets are
    /// signed long or double, so an offset before the stamp is expressible.
    /// </summary>
    public interface ITimeStamp : System.IDisposable ,IBase
    {
        ulong GetTimeStampNs( bool localTime );

        ulong GetTimeStampNs( bool localTime , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        string GetTimeString();

        string GetTimeString( bool localTime , bool addDate , bool addTimeZone , byte precisionForNs );

        string GetTimeString( bool localTime , bool addDate , bool addTimeZone , byte precisionForNs , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        /// <summary>
        /// The date and time come back as seven separate ref uint parts, with nanoseconds kept
        /// apart from seconds. The call returns only an ErrorCode.
        /// </summary>
        Vector.Mdf4LibDotNet.ErrorCode GetTimeParts( bool localTime , ref uint year , ref uint month , ref uint day , ref uint hour , ref uint minute , ref uint second , ref uint ns );


        /// <summary>
        /// Both offsets are returned as signed int, each with an ErrorCode overload.
        /// </summary>
        int GetTimeZoneOffset();

        int GetTimeZoneOffset( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        int GetDaylightSavingTimeOffset();

        int GetDaylightSavingTimeOffset( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        bool IsLocalTime();

        bool AreOffsetsValid();

        Vector.Mdf4LibDotNet.TimeFlags GetFlags();


        /// <summary>
        /// The relative-time overloads repeat the GetTimeString parameter list, with the offset
        /// added as the first argument.
        /// </summary>
        string GetTimeStringForRelativeTimeNs( long offsetNs );

        string GetTimeStringForRelativeTimeNs( long offsetNs , bool localTime , bool addDate , bool addTimeZone , byte precisionForNs );

        string GetTimeStringForRelativeTimeNs( long offsetNs , bool localTime , bool addDate , bool addTimeZone , byte precisionForNs , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        string GetTimeStringForRelativeTimeSec( double offsetSec );

        string GetTimeStringForRelativeTimeSec( double offsetSec , bool localTime , bool addDate , bool addTimeZone , byte precisionForNs );

        string GetTimeStringForRelativeTimeSec( double offsetSec , bool localTime , bool addDate , bool addTimeZone , byte precisionForNs , ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        Vector.Mdf4LibDotNet.ErrorCode GetTimePartsForRelativeTimeNs( long offsetNs , bool localTime , ref uint year , ref uint month , ref uint day , ref uint hour , ref uint minute , ref uint second , ref uint ns );

        Vector.Mdf4LibDotNet.ErrorCode GetTimePartsForRelativeTimeSec( double offsetSec , bool localTime , ref uint year , ref uint month , ref uint day , ref uint hour , ref uint minute , ref uint second , ref uint ns );
    }


    /// <summary>
    /// GetName and GetXml each have an ErrorCode overload, and IsXml has none.
    /// </summary>
    public interface IUnit : System.IDisposable ,IBase
    {
        string GetName();

        string GetName( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );


        bool IsXml();


        string GetXml();

        string GetXml( ref Vector.Mdf4LibDotNet.ErrorCode errorCode );
    }


    /// <summary>
    /// OnError and OnWarning take identical parameters: message, node name, property name and
    /// message type.
    /// </summary>
    public interface IValidateFileCallback : System.IDisposable
    {
        void OnError( string message , string nodeName , string propertyName , Vector.Mdf4LibDotNet.MessageTypeValidateCallback messageType );

        void OnWarning( string message , string nodeName , string propertyName , Vector.Mdf4LibDotNet.MessageTypeValidateCallback messageType );
    }


    /// <summary>
    /// In this and every other enum with an Unspec member at -1, default(T) is value 0. For
    /// example, an unset LicenseLevel field holds eInvalidLicense, not eLicenseLevelUnspec.
    /// </summary>
    public enum LicenseLevel
    {
        eLicenseLevelUnspec = -1 ,
        eInvalidLicense = 0 ,
        eDemoLicense = 1 ,
        eTestLicense = 2 ,
        eValidLicense = 3 ,
        eWriteLicense = 4 ,
        eAdasLicense = 5 ,
    }
    public enum LimitType
    {
        eLimitTypeUnspec = -1 ,
        eTotalSizeOfBuffer = 0 ,
    }
    public enum LogSinkLevel
    {
        eLogSinkLevelUnspec = -1 ,
        eInfo = 0 ,
        eWarning = 1 ,
        eError = 2 ,
        eFatalError = 3 ,
    }
    /// <summary>
    /// The only member is 0, so default(MessageTypeValidateCallback) equals
    /// eMessageTypeUnspecified.
    /// </summary>
    public enum MessageTypeValidateCallback
    {
        eMessageTypeUnspecified = 0 ,
    }
    /// <summary>
    /// With no Unspec member, default(OpenFileMode) is eReadExclusive.
    /// </summary>
    public enum OpenFileMode
    {
        eReadExclusive = 0 ,
        eReadShare = 1 ,
        eReadWriteExclusive = 2 ,
    }
    public enum RangeType
    {
        eRangeTypeUnspec = -1 ,
        ePoint = 0 ,
        eRangeBegin = 1 ,
        eRangeEnd = 2 ,
    }
    /// <summary>
    /// As a flags enum, its values can be OR-ed, and 0 names the empty set.
    /// </summary>
    [System.Flags]
    public enum ReadEventOptionsFlags
    {
        eReadEventOptionsNone = 0 ,
        eReadEventReadComment = 1 ,
    }
    /// <summary>
    /// Each member is a distinct power of two from 1 to 64, so they combine with OR. For example,
    /// eReplaceDetermineFileSize | eReplaceDetermineCheckSum is 8 + 16 = 24. No member is named for
    /// 0.
    /// </summary>
    [System.Flags]
    public enum ReplaceAttachmentFlags
    {
        eReplaceFileNameIsUrl = 1 ,
        eReplaceFileSizeIsValid = 2 ,
        eReplaceCheckSumIsValid = 4 ,
        eReplaceDetermineFileSize = 8 ,
        eReplaceDetermineCheckSum = 16 ,
        eReplaceWithEmbedded = 32 ,
        eReplaceOldEmbeddedSecure = 64 ,
    }
    [System.Flags]
    public enum ResetDataOptionFlags
    {
        eResetDataOptionUnspecified = 0 ,
        eDeleteDataSecure = 1 ,
    }
    /// <summary>
    /// Members are distinct powers of two. For example, eOverwriteRewriteFile | eCompressSignalData
    /// yields 1 + 8 = 9.
    /// </summary>
    [System.Flags]
    public enum RewriteFileOptionFlags
    {
        eRewriteFileOptionUnspecified = 0 ,
        eOverwriteRewriteFile = 1 ,
        eReportNoChange = 2 ,
        eCopyFileIfNoChange = 4 ,
        eCompressSignalData = 8 ,
        eDeCompressSignalData = 16 ,
        eOmitSampleReduction = 32 ,
        eConvertToCOS = 128 ,
        eCOSSkipBusEventGroup = 256 ,
        eUseDefaultCompression = 2048 ,
    }
    public enum ScopeType
    {
        eScopeTypeUnspec = -1 ,
        eScopeFileGlobal = 0 ,
        eScopeGroup = 1 ,
        eScopeChannel = 2 ,
    }
    /// <summary>
    /// default(SeekPosMode) is eSeekAbsolute, since it is the member at 0.
    /// </summary>
    public enum SeekPosMode
    {
        eSeekAbsolute = 0 ,
        eSeekRelative = 1 ,
    }
    /// <summary>
    /// default(SeekTimeMode) is eSeekNearest. The other five members are explicitly numbered 1 to
    /// 5, so their integer values stay fixed even if the members are reordered.
    /// </summary>
    public enum SeekTimeMode
    {
        eSeekNearest = 0 ,
        eSeekEqual = 1 ,
        eSeekLess = 2 ,
        eSeekLessOrEqual = 3 ,
        eSeekGreater = 4 ,
        eSeekGreaterOrEqual = 5 ,
    }
    /// <summary>
    /// Members are powers of two. For example, eOverwriteDestinationFile | eCheckTime is 1 + 128 =
    /// 129.
    /// </summary>
    [System.Flags]
    public enum SortFileOptionFlags
    {
        eSortFileOptionUnspecified = 0 ,
        eOverwriteDestinationFile = 1 ,
        eFixMdf3AddRecords = 2 ,
        eFixMdf3GapRecords = 4 ,
        eTestSortMode = 8 ,
        eDebugLogFile = 16 ,
        eDebugLogSink = 32 ,
        eCheckTime = 128 ,
    }
    public enum SourceBusType
    {
        eSourceBusTypeUnspec = -1 ,
        eBusNone = 0 ,
        eBusOther = 1 ,
        eBusCAN = 2 ,
        eBusLIN = 3 ,
        eBusMOST = 4 ,
        eBusFLEXRAY = 5 ,
        eBusKLine = 6 ,
        eBusEthernet = 7 ,
        eBusUSB = 8 ,
    }
    public enum SourceType
    {
        eSourceTypeUnspec = -1 ,
        eSourceOther = 0 ,
        eSourceEcu = 1 ,
        eSourceBus = 2 ,
        eSourceIO = 3 ,
        eSourceTool = 4 ,
        eSourceUser = 5 ,
    }
    public enum StandardFieldType
    {
        eStandardFieldTypeUnspec = -1 ,
        eAuthor = 0 ,
        eDepartment = 1 ,
        eProject = 2 ,
        eSubject = 3 ,
    }
    public enum SyncType
    {
        eSyncTypeUnspec = -1 ,
        eNoSync = 0 ,
        eTimeSync = 1 ,
        eAngleSync = 2 ,
        eDistanceSync = 3 ,
        eIndexSync = 4 ,
    }
    public enum SyntaxVersion
    {
        eSyntaxVersionUnspec = -1 ,
        eSyntaxVersionMDF3 = 0 ,
        eSyntaxVersionMDF4 = 1 ,
    }
    /// <summary>
    /// An unset TimeCheckMode is eTimeCheckDisabled (0). IGroupDataWriter reads and sets this type
    /// through GetTimeCheckMode and SetTimeCheckMode.
    /// </summary>
    public enum TimeCheckMode
    {
        eTimeCheckDisabled = 0 ,
        eTimeCheckDuringFlush = 1 ,
        eTimeCheckDuringSetTime = 2 ,
    }
    /// <summary>
    /// eFlagLocalTime | eFlagOffsetsValid is 3, the value ITimeStamp.GetFlags can return when both
    /// bits are set.
    /// </summary>
    [System.Flags]
    public enum TimeFlags
    {
        eTimeFlagsUnspecified = 0 ,
        eFlagLocalTime = 1 ,
        eFlagOffsetsValid = 2 ,
    }
    public enum TimeSrcClass
    {
        eTimeSrcClassUnspec = -1 ,
        eTimeSrcClassLocal = 0 ,
        eTimeSrcClassExternal = 10 ,
        eTimeSrcClassAbsSync = 16 ,
    }
    /// <summary>
    /// Numerically, eLocalTime (1) equals eFlagLocalTime, eUtcTimeWithOffsets (2) equals
    /// eFlagOffsetsValid, and eLocalTimeWithOffsets (3) equals both flags OR-ed together.
    /// </summary>
    public enum TimeStampType
    {
        eTimeStampTypeUnspec = -1 ,
        eUtcTime = 0 ,
        eLocalTime = 1 ,
        eUtcTimeWithOffsets = 2 ,
        eLocalTimeWithOffsets = 3 ,
    }
    /// <summary>
    /// For example, eReportWarnings | eCheckForGaps is 1 + 2 = 3, and setting all four options
    /// gives 15.
    /// </summary>
    [System.Flags]
    public enum ValidateFileOptionFlags
    {
        eValidateFileOptionUnspecified = 0 ,
        eReportWarnings = 1 ,
        eCheckForGaps = 2 ,
        eCheckXmlFragments = 4 ,
        eCheckUnfinalized = 8 ,
    }
    /// <summary>
    /// An unset ValueAccessMode is eGetCurrent (0). It is the last parameter of most Read* methods
    /// on IGroupDataPointer.
    /// </summary>
    public enum ValueAccessMode
    {
        eGetCurrent = 0 ,
        eGetNext = 1 ,
        eGetInterpolated = 2 ,
    }
    public enum XmlDataType
    {
        eXmlDataTypeUnspec = -1 ,
        eXmlString = 0 ,
        eXmlDecimal = 1 ,
        eXmlInteger = 2 ,
        eXmlFloat = 3 ,
        eXmlDate = 5 ,
        eXmlTime = 6 ,
        eXmlDateTime = 7 ,
    }
    /// <summary>
    /// eDeflate is 0 and eTransposeDeflate is 1, the same numbers used in the low 16 bits of
    /// ZipTypeAndLevel.
    /// </summary>
    public enum ZipType
    {
        eZipTypeUnspec = -1 ,
        eDeflate = 0 ,
        eTransposeDeflate = 1 ,
    }
    /// <summary>
    /// Apart from eNoCompression, each value equals level * 65536 + the ZipType number. For
    /// example, eTransposeDeflate_3 is 3 * 65536 + 1 = 196609, and a level of 0 gives the _Default
    /// member.
    /// </summary>
    public enum ZipTypeAndLevel
    {
        eNoCompression = -1 ,
        eDeflate_Default = 0 ,
        eDeflate_1 = 65536 ,
        eDeflate_2 = 131072 ,
        eDeflate_3 = 196608 ,
        eDeflate_4 = 262144 ,
        eDeflate_5 = 327680 ,
        eDeflate_6 = 393216 ,
        eDeflate_7 = 458752 ,
        eDeflate_8 = 524288 ,
        eDeflate_9 = 589824 ,
        eTransposeDeflate_Default = 1 ,
        eTransposeDeflate_1 = 65537 ,
        eTransposeDeflate_2 = 131073 ,
        eTransposeDeflate_3 = 196609 ,
        eTransposeDeflate_4 = 262145 ,
        eTransposeDeflate_5 = 327681 ,
        eTransposeDeflate_6 = 393217 ,
        eTransposeDeflate_7 = 458753 ,
        eTransposeDeflate_8 = 524289 ,
        eTransposeDeflate_9 = 589825 ,
    }
}
