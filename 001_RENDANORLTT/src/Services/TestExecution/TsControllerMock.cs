/*
 * Implements ITestExecController without running any tests. The constructor reports the controller
 * as initialized and ready, with no sequence loaded, and nothing in the class ever changes that
 * state. Query methods return empty or default values. Command methods do nothing, except Load,
 * which shows a blocking message box saying the function is disabled. None of the declared events
 * is raised in this class, so subscribers never get callbacks.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.TS;
using System;
using System.Collections.Generic;
using System.Windows;

namespace RENDANOR.LTT.Services.TestExecution
{
    public class TsControllerMock : ITestExecController
    {
        /// <summary>
        /// These flags have private setters that are never assigned again, so IsSequenceLoaded
        /// stays false even after Load.
        /// </summary>
        public TsControllerMock()
        {
            IsInitialized = true;
            IsSequenceLoaded = false;
            IsReady = true;
        }
        /// <summary>
        /// These lists stay null unless a caller assigns them.
        /// </summary>
        public IList<string> Errors { get; set; }
        public IList<string> AvailableOpModes { get; set; }
        public IList<string> AvailableSequences { get; set; }
        public IList<LimitTestStep> ExportedLimitTestSteps { get; set; }

        public bool IsInitialized { get; private set; }
        public bool IsSequenceLoaded { get; private set; }
        /// <summary>
        /// No member assigns SequenceFileName, and SequenceFilePath has no setter, so both always
        /// read as null.
        /// </summary>
        public string SequenceFileName { get; private set; }
        public string SequenceFilePath { get; }
        public bool IsReady { get; private set; }
        /// <summary>
        /// The expression body builds a new empty dictionary on every read, so anything a caller
        /// adds is lost on the next access.
        /// </summary>
        public Dictionary<string, List<string>> OperationModesForGroup => new Dictionary<string, List<string>>();

        public void Enable(int index, bool flag)
        {
            
        }
        /// <summary>
        /// The path is ignored and LoadUnloadFinished is not raised, so code that waits for that
        /// event gets no notification.
        /// </summary>
        public void Load(string path)
        {
            DisplayMessage();
        }
        public void Unload()
        {
            
        }
        public void Reload()
        {
            
        }
        public void Start(int index)
        {
            
        }
        public void Stop(int index)
        {
            
        }
        public void Terminate(int index, bool abort = false)
        {
           
        }
        public void SetParameters(TestExecParam[] parameters, int index = 0, ParameterLocation dst = ParameterLocation.FG)
        {
            
        }
        /// <summary>
        /// Returns the default TestExecParam whatever the request or location.
        /// </summary>
        public TestExecParam GetParameter(TestExecParam param, ParameterLocation loc = ParameterLocation.SG)
        {
            return default(TestExecParam);
        }
        /// <summary>
        /// Reports success without raising ShutdownFinished.
        /// </summary>
        public bool Shutdown()
        {
            return true;
        }
        public void Execute(String seqName, object[] seqParams, int msTimeout)
        {

        }
        public void RenameInvalidSteps(IList<RENDANOR.LTT.Model.EF.ImportedLimitTestStep> steps)
        {

        }

        /// <summary>
        /// Returns a new empty list for every test group.
        /// </summary>
        public IList<string> GetOPModeMapping(string TestGroup)
        {
            return new List<string>();
        }
        #region Events

        public event EventHandler<TestExecMessageData> MessageReceived;

        public event EventHandler<TestExecEventData> StationReady;

        public event EventHandler<TestExecEventData> StationStarted;

        public event EventHandler<TestExecEventData> StationStopped;

        public event EventHandler<TestExecEventData> StationRuntimeEnabled;

        public event EventHandler<TestExecEventData> ExecutionError;

        public event EventHandler<TestExecEventData> StationTccValue;

        public event EventHandler<TestExecEventData> StationStatusMessage;

        public event EventHandler<TestExecEventData> StationLogMessage;

        public event EventHandler<TestExecEventData> StationRuntimeValue;

        public event EventHandler<TestExecEventData> ResetRuntimeValues;

        public event EventHandler<TestExecEventData> StationDutVoltage;

        public event EventHandler<TestExecEventData> StationTestResult;

        public event EventHandler<TestExecEventData> StationCycleFinished;

        public event EventHandler<TestExecEventData> StationHwValue;

        public event EventHandler<TestExecTerminationEventData> ExecutionTerminated;

        public event EventHandler ShutdownFinished;

        public event EventHandler<TestExecLoadEventData> LoadUnloadFinished;

        public event EventHandler<TestConverterEventArgs> SequenceFileConversionStarted;

        public event EventHandler SequenceFileConversionFinished;

        public event EventHandler<TestExecEventData> RestorePreviousStatus;
        #endregion Events
        /// <summary>
        /// MessageBox.Show blocks the calling thread until the user closes the dialog.
        /// </summary>
        void DisplayMessage()
        {
            MessageBox.Show("This function is disabled since there is no or no valid version of NI TestStand installed.");
        }
    }
}
