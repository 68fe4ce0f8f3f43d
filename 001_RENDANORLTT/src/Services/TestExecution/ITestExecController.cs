using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.TS;
using System;
using System.Collections.Generic;
using NationalInstruments.TestStand.Interop.API;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.Model;

namespace RENDANOR.LTT.Services.TestExecution
{
    /// <summary>
    /// Structure for convenient transfer of runtime data.
    /// </summary>
    public struct RuntimeValue
    {
        /// <summary>
        /// Runtime value received from a station.
        /// </summary>
        public string Name;
        /// <summary>
        /// The value is text, so the sender formats the number.
        /// </summary>
        public string Value;
        /// <summary>
        /// May be left null.
        /// </summary>
        public string Unit; //optional
    }

    /// <summary>
    /// Structure for convenient transfer hardware values.
    /// </summary>
    public struct HwValue
    {
        /// <summary>
        /// Values follow HwValueType: 0 PS, 1 TS, 2 TCC.
        /// </summary>
        public int HwType;//0 - PowerSupply ; 1-TestStand ; 2-TestcaseController - use HwValueType enum
        /// <summary>
        /// Index of the module within its hardware type.
        /// </summary>
        public int ModuleIndex;
        /// <summary>
        /// The array length depends on the hardware type.
        /// </summary>
        public double[] Values;
        /// <summary>
        /// Error code reported with the values, alongside ErrorText.
        /// </summary>
        public int ErrorCode;
        /// <summary>
        /// Text of the reported error.
        /// </summary>
        public string ErrorText;
    }
    /// <summary>
    /// Where a test parameter is read or written. SetParameters defaults to FG, while GetParameter
    /// defaults to SG.
    /// </summary>
    public enum ParameterLocation
    {
        /// <summary>
        /// Default target of SetParameters.
        /// </summary>
        FG,
        /// <summary>
        /// Parameter location TG.
        /// </summary>
        TG,
        /// <summary>
        /// Parameter location RV.
        /// </summary>
        RV,
        /// <summary>
        /// Default source of GetParameter.
        /// </summary>
        SG
    }

    /// <summary>
    /// Tells how TestExecParam.Value is to be read.
    /// </summary>
    public enum TestExecParamType
    {
        /// <summary>
        /// Value holds a string.
        /// </summary>
        STRING,
        /// <summary>
        /// Value holds a number.
        /// </summary>
        NUMBER,
        /// <summary>
        /// Value holds a bool.
        /// </summary>
        BOOL,
        /// <summary>
        /// Value holds an enum value.
        /// </summary>
        ENUM
    }

    /// <summary>
    /// Named parameter for the test executive. Value is boxed, so Type is needed to read it back.
    /// </summary>
    public struct TestExecParam
    {
        /// <summary>
        /// Parameter name.
        /// </summary>
        public string Name;
        /// <summary>
        /// Boxed value, read according to Type.
        /// </summary>
        public object Value;
        /// <summary>
        /// Tells how Value is to be read.
        /// </summary>
        public TestExecParamType Type;
    }

    /// <summary>
    /// Source of an execution error.
    /// </summary>
    public enum TestExecErrorType
    {
        /// <summary>
        /// Error raised by the test executive.
        /// </summary>
        TS_ERROR,
        /// <summary>
        /// Error raised by the handler.
        /// </summary>
        HANDLER_ERROR,
    }

	/// <summary>
	/// Interface for a test execution controller.
	/// </summary>
	public interface ITestExecController
    {
        /// <summary>
        /// The controller cannot be used until this is true.
        /// </summary>
        bool IsInitialized { get; }
        /// <summary>
        /// True once a sequence file has been loaded.
        /// </summary>
        bool IsSequenceLoaded { get; }
        /// <summary>
        /// Name of the loaded sequence file.
        /// </summary>
        string SequenceFileName { get; }
        /// <summary>
        /// Path of the loaded sequence file.
        /// </summary>
        string SequenceFilePath { get; }
        /// <summary>
        /// Ready to start stations.
        /// </summary>
        bool IsReady { get; }
        /// <summary>
        /// Error texts collected by the controller.
        /// </summary>
        IList<string> Errors { get; }
        /// <summary>
        /// Operation modes found in the loaded sequence.
        /// </summary>
        IList<string> AvailableOpModes { get; }
        /// <summary>
        /// Sequences found in the loaded sequence file.
        /// </summary>
        IList<string> AvailableSequences { get; }
        /// <summary>
        /// Limit test steps exported from the loaded sequence.
        /// </summary>
        IList<LimitTestStep> ExportedLimitTestSteps { get; }
        /// <summary>
        /// Station indices here match those of the history service.
        /// </summary>
        void Enable(int index, bool flag);
        /// <summary>
        /// Loading finishes through LoadUnloadFinished.
        /// </summary>
        void Load(string path);
        /// <summary>
        /// Unloading finishes through LoadUnloadFinished.
        /// </summary>
        void Unload();
        /// <summary>
        /// Loads the current sequence again; finishes through LoadUnloadFinished.
        /// </summary>
        void Reload();
        /// <summary>
        /// Completion is reported through StationStarted.
        /// </summary>
        void Start(int index);
        /// <summary>
        /// Completion is reported through StationStopped.
        /// </summary>
        void Stop(int index);
        /// <summary>
        /// With abort set to true the station is aborted rather than terminated. The end is
        /// reported through ExecutionTerminated.
        /// </summary>
        void Terminate(int index, bool abort=false);
        /// <summary>
        /// By default this writes to station 1 (the first) at location FG.
        /// </summary>
        void SetParameters(TestExecParam[] parameters, int index=1, ParameterLocation loc= ParameterLocation.FG);
        /// <summary>
        /// Only the parameter's name needs to be filled in; the result comes back as a new
        /// TestExecParam.
        /// </summary>
        TestExecParam GetParameter(TestExecParam param, ParameterLocation loc = ParameterLocation.SG);
        /// <summary>
        /// Completion is also reported through ShutdownFinished.
        /// </summary>
        bool Shutdown();
        /// <summary>
        /// Operation modes keyed by group name.
        /// </summary>
        Dictionary<string, List<string>> OperationModesForGroup { get; }
        /// <summary>
        /// Synchronously executes single action in TS-Exec Controller.
        /// </summary>
        /// <param name="seqName"></param>
        /// <param name="seqParams"></param>
        /// <param name="msTimeout"></param>
        void Execute(string seqName, object[] seqParams, int msTimeout = 0);

        /// <summary>
        /// Renames the applied step name.
        /// Because the initial step name could contain characters, not allowed in separate file name. 
        /// </summary>
        /// <param name="steps">The steps.</param>
        void RenameInvalidSteps(IList<ImportedLimitTestStep> steps);

        /// <summary>
        /// Raised when sequence file conversion has started.
        /// </summary>
        event System.EventHandler<TestConverterEventArgs> SequenceFileConversionStarted;
        /// <summary>
        /// Raised when sequence file conversion has finished.
        /// </summary>
        event System.EventHandler SequenceFileConversionFinished;
        /// <summary>
        /// Raised when a new message for controller received.
        /// </summary>
        event System.EventHandler<TestExecMessageData> MessageReceived;
        /// <summary>
        /// Raised when an error occured.
        /// </summary>
        event System.EventHandler<TestExecEventData> ExecutionError;
        /// <summary>
        /// Raised when sequence was aborted.
        /// </summary>
        event System.EventHandler<TestExecTerminationEventData> ExecutionTerminated;
        /// <summary>
        /// Raised when a new driver has been loaded.
        /// </summary>
        event System.EventHandler<TestExecLoadEventData> LoadUnloadFinished;
        /// <summary>
        /// Raised when shutdown sequence has finished.
        /// </summary>
        event System.EventHandler ShutdownFinished;
        /// <summary>
        /// Raised when TS-Exec Controller is ready to work.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationReady;
        /// <summary>
        /// Raised when station was started.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationStarted;
        /// <summary>
        /// Raised when station was stopped.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationStopped;
        /// <summary>
        /// Raised when a new value of power limit was applied.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationRuntimeEnabled;
        /// <summary>
        /// Raised when a new TCC value was received.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationTccValue;
        /// <summary>
        /// Raised when a new DUT Voltage value was received.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationDutVoltage;
        /// <summary>
        /// Raised when a new status message was received.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationStatusMessage;
        /// <summary>
        /// Raised when a new log-message was received.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationLogMessage;
        /// <summary>
        /// Raised when a new runtime value was received.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationRuntimeValue;
        /// <summary>
        /// Raised when reset of runtime values finished.
        /// </summary>
        event System.EventHandler<TestExecEventData> ResetRuntimeValues;
        /// <summary>
        /// Raised when new hardware value is received.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationHwValue;
        /// <summary>
        /// Raised when new test result is available.
        /// </summary>
        event System.EventHandler<TestExecEventData> StationTestResult;
        /// <summary>
        /// Raised when a cycle is finished (a new TestResult added)
        /// </summary>
        event System.EventHandler<TestExecEventData> StationCycleFinished;

        /// <summary>
        /// Raised when a cycle needs to be skipped
        /// </summary>
        event System.EventHandler<TestExecEventData> RestorePreviousStatus;
    }
}
