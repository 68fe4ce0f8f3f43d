// Stand-in for the enumerations of NI TestStand's Interop.API that the project names.
namespace NationalInstruments.TestStand.Interop.API
{
    public enum TestStandPaths { TestStandPaths_Configuration }

    public enum TypeConflictHandlerTypes { TypeConflictHandlerType_ReplaceAll }

    public enum SearchDirectoryTypes { SearchDirectoryType_ModuleInsertPaths }

    public enum PropertyObjectFileTypes { PropertyObjectFileType_Type }

    public enum PropertyObjectFileOptions { PropertyObjectFileOption_UsePlatformBaseAdapter }

    public enum ReleaseSeqFileOptions { ReleaseSeqFileOption_Default }

    public enum PropertyOptions { PropOption_NoOptions = 0, PropOption_InsertIfMissing = 1, PropOption_DoNothingIfExists = 4 }

    public enum PropertyValueTypes { PropValType_Container, PropValType_Number, PropValType_String, PropValType_Boolean, PropValType_Enum, PropValType_NamedType }

    public enum StepGroups { StepGroup_Setup, StepGroup_Main, StepGroup_Cleanup }

    public enum FindPathStatusValues { FindPathStatus_Success, FindPathStatus_NotFound, FindPathStatus_NotFoundButCreatable }

    /// <summary>Codes of UI messages; codes from UIMsg_UserMessageBase on are the sequences' own.</summary>
    public enum UIMessageCodes { UIMsg_BreakOnRunTimeError = 3, UIMsg_EndExecution = 8, UIMsg_StartExecution = 10, UIMsg_UserMessageBase = 10000 }

    public enum ExecutionRunStates { ExecRunState_Running, ExecRunState_Paused, ExecRunState_Stopped }

    public enum ExecutionTerminationStates { ExecTermState_Normal, ExecTermState_Terminating, ExecTermState_Aborting }

    public enum RTEOptions { RTEOption_ShowDialog, RTEOption_Continue }

    // The project passes the time limit settings as numbers.
    public enum TimeLimitTypes { }

    public enum TimeLimitOperations { }

    public enum TimeLimitActions { }
}
