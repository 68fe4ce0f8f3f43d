// Stand-in for the enumerations of NI TestStand's Interop.API that the project names.
namespace NationalInstruments.TestStand.Interop.API
{
    public enum TestStandPaths { TestStandPaths_Configuration }

    public enum TypeConflictHandlerTypes { TypeConflictHandlerType_ReplaceAll }

    public enum SearchDirectoryTypes { SearchDirectoryType_ModuleInsertPaths }

    public enum PropertyObjectFileTypes { PropertyObjectFileType_Type }

    public enum PropertyObjectFileOptions { PropertyObjectFileOption_UsePlatformBaseAdapter }

    public enum ReleaseSeqFileOptions { ReleaseSeqFileOption_Default }

    public enum PropertyOptions { PropOption_NoOptions = 0, PropOption_InsertIfMissing = 1 }

    public enum PropertyValueTypes { PropValType_Container, PropValType_Number, PropValType_String, PropValType_Boolean }

    public enum StepGroups { StepGroup_Setup, StepGroup_Main, StepGroup_Cleanup }

    public enum FindPathStatusValues { FindPathStatus_Success, FindPathStatus_NotFound, FindPathStatus_NotFoundButCreatable }

    /// <summary>Codes of UI messages; codes from UIMsg_UserMessageBase on are the sequences' own.</summary>
    public enum UIMessageCodes { UIMsg_UserMessageBase = 10000 }
}
