using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.ActionLogger;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.Services.HistoryData;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.TS;
using RENDANOR.LTT.ViewModels.Advanced;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.TestGroup;
using NLog;
using RENDANOR.LTT.ViewModels.Main;

namespace RENDANOR.LTT.ViewModels.TestStation
{
    /// <summary>
    /// Model, IsInDesignMode, SetProperty, OnPropertyChanged and Dispose(bool) are not declared
    /// here, so they come from ViewModelBase.
    /// </summary>
    public class TestStationViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// The single consumer of _testResultQueue; it runs TestResultWorker until the cancellation
        /// token below is cancelled.
        /// </summary>
        private Thread _testResultWorkerThread;
        /// <summary>
        /// Unbounded FIFO queue filled from event handlers and UI calls on any thread; the worker
        /// thread takes items one at a time, so results and log lines reach the history service in
        /// the order they were added.
        /// </summary>
        private BlockingCollection<TestResultWorkerData> _testResultQueue = new BlockingCollection<TestResultWorkerData>(new ConcurrentQueue<TestResultWorkerData>());
        /// <summary>
        /// Cancelling this token makes the blocking Take in TestResultWorker throw
        /// OperationCanceledException, which is the worker's normal exit path; Dispose and a failed
        /// constructor both cancel it.
        /// </summary>
        private readonly CancellationTokenSource _testResultQueueCancelToken = new CancellationTokenSource();
        private const bool RESET_TP_ERROR_ON_STOP = false;
        /// <summary>
        /// Prepended to every message queued by AddLogToHistoryQueue and to the descriptions built
        /// for unknown or mismatched error numbers, so GUI-generated history entries can be told
        /// apart from test plan output.
        /// </summary>
        public const string INFO_LOG_PREFIX = "*** ";

        /// <summary>
        /// Starts at construction time, so a trigger requested within the first five seconds after
        /// the station object is created is suppressed by the cooldown check in HandleTriggers.
        /// </summary>
        private DateTime _lastTriggerSetTime = DateTime.Now;
        /// <summary>
        /// Minimum gap between trigger bursts for this station; HandleTriggers fires only when
        /// strictly more than five seconds have passed since the last burst.
        /// </summary>
        private TimeSpan _triggerSetCooldown = new TimeSpan(0, 0, 5);
        /// <summary>
        /// Guards _lastTriggerSetTime so two results handled at nearly the same time cannot both
        /// pass the cooldown check.
        /// </summary>
        private readonly object _setTriggerLock = new object();
        /// <summary>
        /// Serialises error count increments in the worker thread with the reset methods called
        /// from the UI; the resets wait at most one second for it.
        /// </summary>
        private readonly object _incDutErrorLock = new object();

        private bool processAllResults;
        /// <summary>
        /// When non-null, DataContext returns this context instead of Model; assigning it through
        /// ConfigContext also saves and disposes Model.
        /// </summary>
        private volatile RENDANOR.LTT.Model.EF.LttConfigModel configContext;
        /// <summary>
        /// Holds the DUT type chosen while the station shows the empty DUT; DUT's setter uses it
        /// for a newly assigned DUT that has no type.
        /// </summary>
        private DutType cachedDutType;
        /// <summary>
        /// Same role as cachedDutType, for the test group.
        /// </summary>
        private RENDANOR.LTT.Model.EF.TestGroup cachedTestGroup;
        /// <summary>
        /// A null value makes the ActiveTestOrder getter fetch the station's active order again
        /// from DataContext, so clearing this field is how a reload is forced.
        /// </summary>
        private volatile TestOrder activeTestOrder;
        /// <summary>
        /// Number of DUT error entries whose total count is above zero, as computed by
        /// RefreshErrorStatus.
        /// </summary>
        private int numberErrorsTotalCount;
        /// <summary>
        /// Number of DUT error entries whose temporary count is above zero.
        /// </summary>
        private int numberErrorsTempCount;
        /// <summary>
        /// Raw TCC value as last set through TCC; operation mode lookups use this unmasked value.
        /// </summary>
        private ulong unmaskedTccValue;
        /// <summary>
        /// TCC after masking with the test group's TccMask; only a change in this value is treated
        /// as a TCC change.
        /// </summary>
        private ulong maskedTCC;
        /// <summary>
        /// Voltage reported by the test plan; when non-zero it overrides the test group's first
        /// power supply value in Voltage, and each finished cycle sets it back to zero.
        /// </summary>
        private double customDutVoltage;
        private DispatcherTimer runtimeValuesViewRefreshTimer;
        private TestStationState state;
        private string toolTip;
        private ErrorStatusState errorStatus;
        private bool isSelected;
        /// <summary>
        /// Consecutive failed saves in ModelSaveTimer; a successful save resets it and the tenth
        /// failure in a row rethrows.
        /// </summary>
        private int _stationStatusSaveErrorCount;
        private Logger _logger;
        /// <summary>
        /// Set when a testplan error (number 21) is still under its limit; OnStationReady then
        /// restarts the station with Start(true). Start clears it again.
        /// </summary>
        private bool _restartStationAfterError;
        /// <summary>
        /// Set when TotalRuntime exceeds the test group's MaxRuntime; while set, OnExecutionError
        /// ignores errors and OnStationStopped logs the runtime stop message.
        /// </summary>
        private bool _maxRuntimeReached;
        private IHistoryDataService _histDataService;
        /// <summary>
        /// Wall-clock start of the current runtime measurement; TotalRunTimeTimer adds the time
        /// elapsed since then to _previousTotalRuntime.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Total runtime already accumulated before the current measurement started.
        /// </summary>
        private TimeSpan _previousTotalRuntime;
        /// <summary>
        /// Wall-clock start of the current electrical runtime measurement; reset whenever the
        /// operation mode becomes active again.
        /// </summary>
        private DateTime _startTimeElectrical;
        /// <summary>
        /// Electrical runtime already accumulated before _startTimeElectrical.
        /// </summary>
        private TimeSpan _previousElectricalRuntime;
        /// <summary>
        /// Cycles finished since the last testplan error; OnExecutionCycleFinished compares it with
        /// the TestplanErrorCounterReset flag.
        /// </summary>
        private int _cyclesWithoutTSErrorCounter;
        /// <summary>
        /// StartOrStop only starts a station after OnStationReady has set this; Start clears it so
        /// a second toggle cannot start again before the next ready event.
        /// </summary>
        private bool _ready;

        #endregion fields

        #region ctor

        /// <summary>
        /// Designer-only constructor: fills sample values and four identical runtime entries, and
        /// wires no events, timers or worker thread.
        /// </summary>
        public TestStationViewModel()
        {
            _logger = LogManager.GetLogger("ltt.station0");
            TestStationIndex = 10;
            TestStationDisplayIndex = 10;
            TestStationState = TestStationState.RUNNING;
            StationStatus = "00: Op.Mode=II.a (TCC=1)\nwait for medium";
            _designTimeWidth = 300;
            RuntimeValues.Add(new TestStationRuntimeValue("CUR", "130.8412345", "mA"));
            RuntimeValues.Add(new TestStationRuntimeValue("CUR", "130.8412345", "mA"));
            RuntimeValues.Add(new TestStationRuntimeValue("CUR", "130.8412345", "mA"));
            RuntimeValues.Add(new TestStationRuntimeValue("CUR", "130.8412345", "mA"));
            RuntimeValuesView = CollectionViewSource.GetDefaultView(RuntimeValues);
        }

        /// <summary>
        /// Runtime constructor; a call without arguments picks the parameterless designer
        /// constructor, so this one runs only with an explicit index. Index 0 sets only the index
        /// and the context menu commands.
        /// </summary>
        public TestStationViewModel(int index = 0)
        {
            try
            {
                TestStationIndex = index;
                TestStationContextMenuCommands = CommandRegistry.ContextMenuCommands;


                // Every wiring step below depends on a positive index, which the socket filter
                // maps to socket index - 1.
                if (index > 0)
                {
                    _logger = LogManager.GetLogger("ltt.station" + index);
                    DutErrorData = new ObservableCollection<DutErrorViewModel>();
                    DutErrorTriggerConfig = new ObservableCollection<DutErrorTriggerViewModel>();
                    ProcessAllResults = false;

                    if (!IsInDesignMode)
                    {
                        // The history data service is resolved only outside design mode; methods
                        // that use _histDataService rely on this.
                        _histDataService = ServiceLocator.Resolve<IHistoryDataService>();
                    }

                    // TestExec events are shared by all stations; each handler checks the socket
                    // index itself before acting.
                    TestExec.ExecutionError += OnExecutionError;
                    TestExec.StationReady += OnStationReady;
                    TestExec.StationStarted += OnStationStarted;
                    TestExec.StationStopped += OnStationStopped;
                    TestExec.StationRuntimeEnabled += OnStationRuntimeEnabled;
                    TestExec.StationStatusMessage += OnExecutionStatusMessage;
                    TestExec.StationLogMessage += OnExecutionLogMessage;
                    TestExec.StationTestResult += OnExecutionTestResult;
                    TestExec.StationCycleFinished += OnExecutionCycleFinished;
                    TestExec.StationRuntimeValue += OnExecutionRuntimeValue;
                    TestExec.ResetRuntimeValues += OnExecutionResetRuntimeValues;
                    TestExec.StationDutVoltage += OnExecutionDutVoltage;
                    TestExec.StationTccValue += OnExecutionTccValue;
                    TestExec.ExecutionTerminated += OnExecutionTerminated;
                    TestExec.RestorePreviousStatus += OnRestorePreviousStatus;

                    // One-second tick that recomputes total and electrical runtime;
                    // PerformTestStationStateActions starts and stops it with the station state.
                    _totalRuntimeTimer.Tick += TotalRunTimeTimer;
                    _totalRuntimeTimer.Interval = new TimeSpan(0, 0, 1);

                    // One-second tick that saves DataContext while the station is RUNNING.
                    _modelSaveTimer.Tick += ModelSaveTimer;
                    _modelSaveTimer.Interval = new TimeSpan(0, 0, 1);

                    // Started before Update so the queue is already being consumed when the first
                    // results or log lines arrive.
                    _testResultWorkerThread = new Thread(TestResultWorker);
                    _testResultWorkerThread.Name = "test result worker thread " + index;
                    _testResultWorkerThread.Start();

                    //  Initialize the runtime values refresh timer
                    runtimeValuesViewRefreshTimer = new DispatcherTimer(DispatcherPriority.Background);
                    // Interval comes from runtimeValuesViewRefreshDelay, which is 1000 ms.
                    runtimeValuesViewRefreshTimer.Interval = TimeSpan.FromMilliseconds(runtimeValuesViewRefreshDelay);
                    runtimeValuesViewRefreshTimer.Tick += RuntimeValuesViewRefreshTimer_Tick;

                    // Initialize the station state with the current config
                    Update();
                }
            }
            catch (Exception)
            {
                // If construction fails after the worker thread exists, cancelling the token lets
                // that thread leave its blocking Take instead of waiting forever; the exception is
                // then rethrown.
                if (_testResultWorkerThread != null)
                {
                    _testResultQueueCancelToken.Cancel();
                }
                throw;
            }
        }

        #endregion ctor

        #region dispose

        /// <summary>
        /// Stops the refresh timer, saves pending changes, disposes the history service and finally
        /// cancels the worker thread's token; only the managed path (disposing true) does any of
        /// this.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //  Stop the runtime values refresh timer
                runtimeValuesViewRefreshTimer.Stop();

                // Save changes
                try
                {
                    // A failed save is swallowed so the history service and worker thread are
                    // still shut down.
                    DataContext.SaveChanges();
                }
                catch (Exception)
                {
                }

                _histDataService.Dispose();
                _testResultQueueCancelToken.Cancel();
            }
            base.Dispose(disposing);
        }

        #endregion dispose

        #region methods

        /// <summary>
        /// Replaces the designer's view with the default view of RuntimeValues plus a filter; WPF
        /// returns the same default view for a collection, so every binding that uses it sees the
        /// filter.
        /// </summary>
        public void CreateRuntimeValuesView()
        {
            RuntimeValuesView = CollectionViewSource.GetDefaultView(RuntimeValues);
            RuntimeValuesView.Filter += RuntimeValuesFilter;
        }

        /// <summary>
        /// Shows a runtime value unless the history configuration has a Step column with exactly
        /// the same name whose ShowInStationPanel is false; for example a Step column named CUR
        /// with that flag off hides the CUR value, while a value with no matching column stays
        /// visible. Items that are not TestStationRuntimeValue are hidden.
        /// </summary>
        private bool RuntimeValuesFilter(object item)
        {
            var runtimeValue = item as TestStationRuntimeValue;
            if (runtimeValue != null && _histDataService.Configuration.ColumnDefinitions
                    .Where(x => x.ID == HistoryColumnID.Step && x.ColumnName == runtimeValue.Name && !x.ShowInStationPanel)
                    .FirstOrDefault() == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes zero seconds into the active order's CurrentRuntime and ElectricalRuntime through
        /// the property setters, which also raise the change notifications.
        /// </summary>
        public void ResetRuntimeValues()
        {
            TotalRuntime = TimeSpan.FromSeconds(0);
            ElectricRuntime = TimeSpan.FromSeconds(0);
        }

        /// <summary>
        /// Sets the active order's cycle counter to zero through the Cycles setter.
        /// </summary>
        public void ResetCycleValues()
        {
            Cycles = 0;
        }

        /// <summary>
        /// Starts the station from STOPPED or ERROR; in any other state only the flag resets and
        /// the logging of disabled DUT errors below take effect.
        /// </summary>
        public void Start(bool bySystem = false)
        {
            // Both flags describe the previous run and must not carry over: a stale
            // _maxRuntimeReached would make OnExecutionError ignore errors, and a stale restart
            // flag would restart the station on the next ready event.
            _maxRuntimeReached = false;
            _restartStationAfterError = false;

            // Runs before the state check, so disabled errors are written to history on every
            // Start call.
            LogDisabledDutErrors();

            switch (TestStationState)
            {
                case TestStationState.STOPPED:
                case TestStationState.ERROR:
                    //  Always refresh prior to test start to make sure we have the latest data
                    _ready = false;
                    // Update only acts when IsRunning is false, which holds for STOPPED and ERROR;
                    // it assigns the state field directly, so an ERROR state becomes STOPPED (or
                    // NONE for an invalid order) without the setter's guards.
                    this.Update();

                    //  Update DutType parameters
                    UpdateDutTypeParameters();

                    //  Update OperationMode parameters
                    UpdateOperationModeParameters();

                    //  Set Test Execution Parameters
                    SetTestExecutionParameters();

                    ToolTip = null;

                    // The station becomes RUNNING only when OnStationStarted receives the
                    // StationStarted event; until then START_REQUESTED shows the pending start.
                    TestStationState = TestStationState.START_REQUESTED;
                    
                    TestExec.Start(TestStationIndex);

                    foreach (var dutError in DutErrorData)
                    {
                        dutError.IsStationRunning = true;
                    }

                    // The history entry records whether a user or the system (a restart after a
                    // testplan error) started the station.
                    if (bySystem)
                    {
                        AddLogToHistoryQueue(Resources.Resources.TXT_START_REQ_SYS, HistoryInfoCategory.StationStatus);
                    }
                    else
                    {
                        AddLogToHistoryQueue(Resources.Resources.TXT_START_REQ_USER, HistoryInfoCategory.StationStatus);
                    }

                    break;
            }
        }

        /// <summary>
        /// From START_REQUESTED only the execution is stopped; from RUNNING or STOP_REQUESTED the
        /// state becomes STOP_REQUESTED first; from ERROR ResetErrorState moves to STOPPED before
        /// stopping. In STOPPED or NONE no stop is sent, but every DUT error is still marked as not
        /// running.
        /// </summary>
        public void Stop()
        {
            switch (TestStationState)
            {
                case TestStationState.START_REQUESTED:
                    TestExec.Stop(TestStationIndex);
                    break;
                case TestStationState.RUNNING:
                case TestStationState.STOP_REQUESTED:
                    TestStationState = TestStationState.STOP_REQUESTED;
                    TestExec.Stop(TestStationIndex);
                    break;
                case TestStationState.ERROR:
                    ResetErrorState();
                    TestExec.Stop(TestStationIndex);
                    break;
            }

            foreach (var dutError in DutErrorData)
            {
                dutError.IsStationRunning = false;
            }

        }

        /// <summary>
        /// Toggles the station: STOPPED or ERROR start only after the station has reported ready,
        /// RUNNING or STOP_REQUESTED stop, and requested-start, termination or abort states are
        /// left alone.
        /// </summary>
        public void StartOrStop()
        {
            switch (TestStationState)
            {
                case TestStationState.STOPPED:
                case TestStationState.ERROR:
                    if (_ready)
                        Start();
                    break;
                case TestStationState.RUNNING:
                case TestStationState.STOP_REQUESTED:
                    Stop();
                    break;
            }
        }

        /// <summary>
        /// From RUNNING or START_REQUESTED the state becomes TERMINATION_REQUESTED; from ERROR the
        /// state is kept and the execution gets a stop followed by a terminate. Other states do
        /// nothing.
        /// </summary>
        public void Terminate()
        {
            switch (TestStationState)
            {
                case TestStationState.RUNNING:
                case TestStationState.START_REQUESTED:
                    TestStationState = TestStationState.TERMINATION_REQUESTED;
                    TestExec.Terminate(TestStationIndex);
                    break;
                case TestStationState.ERROR:
                    TestExec.Stop(TestStationIndex);
                    TestExec.Terminate(TestStationIndex);
                    break;
            }
        }

        /// <summary>
        /// Sends the parameters of every DUT type, not only this station's, to the FG location with
        /// names of the form LTT.DT["type name"].parameter name. A fresh context is used and
        /// disposed, so it reads what is stored in the database rather than unsaved changes in
        /// DataContext.
        /// </summary>
        public void UpdateDutTypeParameters()
        {
            using (var configReader = new LttConfigModel())
            {
                var testExecParams = new List<TestExecParam>();
                var paramList = configReader.DutTypeParameters.ToList();
                foreach (DutTypeParameter dtp in paramList)
                {
                    TestExecParamType paramType = TestExecParamType.STRING;
                    // Enum.TryParse always assigns its out argument, so an unknown type string
                    // leaves paramType at the enum's zero value.
                    Enum.TryParse(dtp.Type, out paramType);

                    testExecParams.Add(
                        new TestExecParam()
                        {
                            Name = "LTT.DT[\"" + dtp.DutType.Name + "\"]." + dtp.Name,
                            Value = dtp.Value,
                            Type = paramType,
                        });
                }
                TestExec.SetParameters(testExecParams.ToArray(), TestStationIndex, ParameterLocation.FG);
            }
        }

        /// <summary>
        /// Resolves this station's operation mode from the unmasked TCC and sends the parameters of
        /// every operation mode the execution offers, named LTT.OM["mode"].parameter. It also
        /// decides _isActiveOM: a mode that is empty or "OPMODE Fallback" is inactive, and the
        /// current mode is inactive when its parameter list contains IsInactive.
        /// </summary>
        public void UpdateOperationModeParameters()
        {
            using (var configReader = new LttConfigModel())
            {
                OperationMode = configReader.GetOperationMode(TestStationIndex, unmaskedTccValue);
                // This first value stands unless the loop finds a parameter list for the current
                // mode, in which case the IsInactive check below replaces it; switching to true
                // restarts the electrical runtime measurement through the _isActiveOM setter.
                _isActiveOM = !string.IsNullOrEmpty(OperationMode) && !OperationMode.Equals("OPMODE Fallback");
                foreach (var opMode in TestExec.AvailableOpModes)
                {
                    // Parameters depend on the station's test group; a mode without parameters for
                    // that group is skipped and sends nothing.
                    var parameters = configReader.GetOperationModeParameters(TestGroup, opMode);
                    if (parameters != null)
                    {
                        if (opMode.Equals(OperationMode))
                        {
                            _isActiveOM = !parameters.Any(x => x.Name.Equals("IsInactive"));
                        }

                        var testExecParams = parameters.Select(x => new TestExecParam()
                        {
                            Name = "LTT.OM[\"" + opMode + "\"]." + x.Name,
                            Value = x.Value,
                            Type = (TestExecParamType)x.Type
                        }).ToArray();
                        TestExec.SetParameters(testExecParams, TestStationIndex, ParameterLocation.FG);
                    }
                }
            }
        }

        /// <summary>
        ///     Update vars if no test ist running. This update is done when the Update-Button is pressed
        /// </summary>
        public void Update()
        {
            // While running the loaded order and error counters are in use by the worker thread,
            // so the reload is skipped entirely.
            if (!IsRunning)
            {
                var sw = new Stopwatch();
                sw.Start();
                // DUT errors are synchronised with the DUT type only on the first Update that
                // finds a valid order; later calls just reload.
                if (_firstTime && ActiveTestOrder.IsValid)
                {
                    var sw1 = new Stopwatch();
                    sw1.Start();

                    // automatically update dut errors from the dut type if the order is valid
                    DataContext.UpdateDutErrors(activeTestOrder, GlobalConfig.MainConfig.Flags.DeleteUnusedDutErrors);
                    foreach (var msg in DataContext.UpdateDutErrorsStatus)
                    {
                        // Each status message from UpdateDutErrors is logged as an error with the
                        // two-digit station index.
                        Bootstrap.AppLog.Error("Station{0:D2}: " + msg, TestStationIndex);
                    }
                    sw1.Stop();

                    // commit changes to the database to avoid blocking of the db during query (deadlock)
                    DataContext.SaveChanges();

                    Bootstrap.AppLog.Debug("Station{0:D2}: updated DUT errors in {1} ms", TestStationIndex, sw1.ElapsedMilliseconds);
                    _firstTime = false;
                }
                DataContext.Dispose();
                activeTestOrder = null; // this cause the DataContext to refresh the whole TestOrder

                // The display index comes from the TestStations row on every reload; Find throws a
                // NullReferenceException here if no row exists for the index.
                TestStationDisplayIndex = DataContext.TestStations.Find(TestStationIndex).DisplayIndex;
                OnPropertyChanged("TestStationDisplayIndex");

                OperationMode = DataContext.GetOperationMode(TestStationIndex, unmaskedTccValue);

                // The field is written directly so the setter's rules (which block NONE to STOPPED
                // and ERROR to STOPPED) do not apply; a valid order always yields STOPPED, an
                // invalid one NONE.
                state = ActiveTestOrder.IsValid ? TestStationState.STOPPED : TestStationState.NONE;
                OnPropertyChanged("TestStationState");

                // The state actions for the new state run through Utils.InvokeHelper, which sets
                // status text and stops the timers for STOPPED and NONE.
                Utils.InvokeHelper(() => { PerformTestStationStateActions(state); });

                // The DUT error list must be rebuilt before the status is recounted, because
                // RefreshErrorStatus counts over DutErrorData.
                RefreshDutErrors();
                RefreshErrorStatus();
                OnPropertyChanged("DUT");
                OnPropertyChanged("DutType");
                OnPropertyChanged("Enabled");
                sw.Stop();

                Bootstrap.AppLog.Debug("Station{0:D2}: updated station in {1} ms", TestStationIndex, sw.ElapsedMilliseconds);
            }
        }

        /// <summary>
        ///     Write changes back into the database that were made locally in the GUI and not by testplan
        /// </summary>
        public void CommitChanges()
        {
            // Nothing to commit without a configuration context or a loaded order.
            if (ConfigContext == null || activeTestOrder == null)
                return;

            var sw = new Stopwatch();
            sw.Start();

            // A valid order is activated; one never stored before (Created is null) is added to
            // the context and stamped with the current time.
            if (activeTestOrder.CheckValidAndSetActive())
            {
                if (activeTestOrder.Created == null)
                {
                    DataContext.TestOrders.Add(activeTestOrder);
                    activeTestOrder.Created = DateTime.Now;
                }
            }

            // Entities with id -1 are placeholders in the configuration context; removing them
            // keeps them out of the save.
            var emptyDutType = ConfigContext.DutTypes.Find(-1);
            if (emptyDutType != null)
            {
                ConfigContext.DutTypes.Remove(emptyDutType);
            }

            var emptyTestGroup = ConfigContext.TestGroups.Find(-1);
            if (emptyTestGroup != null)
            {
                ConfigContext.TestGroups.Remove(emptyTestGroup);
            }

            // A DUT that still points at the placeholder type or group gets both the navigation
            // property and the foreign key cleared, so it is stored without a type or group.
            if (activeTestOrder.DUT != null && activeTestOrder.DUT.DutType != null && activeTestOrder.DUT.DutType.DutTypeId == -1)
            {
                activeTestOrder.DUT.DutType = null;
                activeTestOrder.DUT.DutTypeId = null;
            }
            if (activeTestOrder.DUT != null && activeTestOrder.DUT.TestGroup != null && activeTestOrder.DUT.TestGroup.TestGroupId == -1)
            {
                activeTestOrder.DUT.TestGroup = null;
                activeTestOrder.DUT.TestGroupId = null;
            }

            if (activeTestOrder.IsValid)
            {
                // Unlike the first Update, this synchronisation never deletes unused DUT errors.
                DataContext.UpdateDutErrors(activeTestOrder, false);
            }

            activeTestOrder.LeaveConfigMode();

            // History logging and test execution are switched on or off together, following
            // whether the committed order is valid.
            _histDataService.Enable(TestStationIndex, activeTestOrder.IsValid);
            TestExec.Enable(TestStationIndex, activeTestOrder.IsValid);

            sw.Stop();
            Bootstrap.AppLog.Debug("Station{0:D2}: committed changes in {1} ms", TestStationIndex, sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Returns the total count of the first DUT error entry with this number, or 0 when the
        /// number is not configured.
        /// </summary>
        public int GetTotalErrorCount(int errNum)
        {
            var result = DutErrorData.FirstOrDefault(x => x.ErrorNumber == errNum);
            if (result == null)
                return 0;
            return result.ErrorTotalCount;
        }

        /// <summary>
        /// Returns the temporary count of the first entry with this number, or 0 when it is not
        /// configured; OnExecutionCycleFinished relies on that 0 for DUT types without error 21.
        /// </summary>
        public int GetTemporaryErrorCount(int errNum)
        {
            var result = DutErrorData.FirstOrDefault(x => x.ErrorNumber == errNum);
            if (result == null)
                return 0;
            return result.ErrorTempCount;
        }

        /// <summary>
        /// Leaves ERROR by writing the state field directly, because the TestStationState setter
        /// refuses ERROR to STOPPED; the STOPPED actions then reset status text, runtime values and
        /// timers. Any other state is left unchanged.
        /// </summary>
        public void ResetErrorState()
        {
            if (TestStationState == TestStationState.ERROR)
            {
                CurrentErrorCode = 0;
                CurrentErrMsg = "";
                state = TestStationState.STOPPED;
                OnPropertyChanged("TestStationState");
                PerformTestStationStateActions(state);
            }
        }

        /// <summary>
        ///     Reset the total error counter
        /// </summary>
        public void ResetErrorCounter()
        {
            // Frame 1 is the caller, so the debug log names the type and method that asked for the
            // reset.
            var t = new StackTrace();
            var mb = t.GetFrame(1).GetMethod();
            Bootstrap.AppLog.Debug($"ErrorOverview: ResetErrorCounter called from '{mb.DeclaringType.Name}.{mb.Name}' in station {TestStationIndex}");

            bool lockTaken = false;
            try
            {
                // Waits at most one second for the worker thread to finish an increment; on
                // timeout a TimeoutException is thrown, but the finally block still saves and
                // resets the error state.
                Monitor.TryEnter(_incDutErrorLock, 1000, ref lockTaken);
                if (!lockTaken)
                {
                    throw new System.TimeoutException();
                }

                // The reset is reported to the action logger with counter type BOTH and error
                // number 0 before any counter is touched.
                ServiceLocator.Resolve<IActionLogger>().ErrorCounterReset(this, (int)ErrorCounterType.BOTH, 0);

                foreach (var error in DutErrorData)
                {
                    error.ResetErrorCounter(ErrorCounterType.BOTH);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_incDutErrorLock);
                }

                // Runs whether or not the lock was taken, so a station in ERROR returns to STOPPED
                // even when the reset itself timed out.
                DataContext.SaveChanges();
                ResetErrorState();
            }
        }

        /// <summary>
        ///     Reset the temporary error counter
        /// </summary>
        public void ResetTempErrorCounter()
        {
            var t = new StackTrace();
            var mb = t.GetFrame(1).GetMethod();
            Bootstrap.AppLog.Debug($"ErrorOverview: ResetTempErrorCounter called from '{mb.DeclaringType.Name}.{mb.Name}' in station {TestStationIndex}");

            bool lockTaken = false;
            try
            {
                Monitor.TryEnter(_incDutErrorLock, 1000, ref lockTaken);
                if (!lockTaken)
                {
                    throw new System.TimeoutException();
                }

                ServiceLocator.Resolve<IActionLogger>().ErrorCounterReset(this, (int)ErrorCounterType.TEMP, 0);

                foreach (var error in DutErrorData)
                {
                    error.ResetErrorCounter(ErrorCounterType.TEMP);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_incDutErrorLock);
                }

                // Set in the finally block, so the reset time is updated even when the lock could
                // not be taken.
                LastTempErrReset = DateTime.Now;
                DataContext.SaveChanges();
                ResetErrorState();
            }
        }

        /// <summary>
        /// Resets the chosen counter of entries with the given number only; unlike the other resets
        /// it does not leave the ERROR state, and it updates LastTempErrReset whatever counter type
        /// is passed.
        /// </summary>
        public void ResetSpecificErrorCounter(int errorNr, ErrorCounterType errorCounterType)
        {
            bool lockTaken = false;
            try
            {
                Monitor.TryEnter(_incDutErrorLock, 1000, ref lockTaken);
                if (!lockTaken)
                {
                    throw new System.TimeoutException();
                }

                ServiceLocator.Resolve<IActionLogger>().ErrorCounterReset(this, (int)errorCounterType, errorNr);

                foreach (var error in DutErrorData.Where(x => x.ErrorNumber == errorNr))
                {
                    error.ResetErrorCounter(errorCounterType);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_incDutErrorLock);
                }

                LastTempErrReset = DateTime.Now;
                DataContext.SaveChanges();
            }
        }

        /// <summary>
        /// Called after enough cycles without a testplan error: the history message is queued first
        /// so it shows the temporary count of error 21 before the reset, e.g. "(3) because of 10
        /// cylces" when the limit is 10 cycles and three errors were counted; then the counter and
        /// the clean-cycle count go back to zero.
        /// </summary>
        private void ResetTestplanError()
        {
            var tempErrorCount = GetTemporaryErrorCount(21);
            _testResultQueue.Add(new TestResultWorkerData(string.Format("*** Reset testplan error counter ({0}) because of {1} cylces without any error", tempErrorCount, _cyclesWithoutTSErrorCounter), HistoryInfoCategory.System));
            ResetSpecificErrorCounter(21, ErrorCounterType.TEMP);
            _cyclesWithoutTSErrorCounter = 0;
        }

        /// <summary>
        /// Results are dropped unless the station is running, so late results after a stop never
        /// reach the worker.
        /// </summary>
        public void AddResultToHistoryQueue(TestResult result, HistoryInfoCategory type = HistoryInfoCategory.MEASUREMENT)
        {
            if (IsRunning)
            {
                _testResultQueue.Add(new TestResultWorkerData(result, type));
            }
        }

        /// <summary>
        /// Log messages are queued in any state unless onlyWhenRunning is set, and always get
        /// INFO_LOG_PREFIX.
        /// </summary>
        public void AddLogToHistoryQueue(string message, HistoryInfoCategory type, bool onlyWhenRunning = false)
        {
            if (!onlyWhenRunning || IsRunning)
            {
                _testResultQueue.Add(new TestResultWorkerData(INFO_LOG_PREFIX + message, type));
            }
        }

        /// <summary>
        /// Raises the trigger through a test execution command using this station's Bus and Slot;
        /// resultId is used only in the log line.
        /// </summary>
        public void ExecuteTrigger(int triggerIndex, int resultId)
        {
            _logger.Info("Set trigger {0} because of error {1}", triggerIndex, resultId);

            TestExec.Execute("LTT MesSy Raise Trigger", new object[] { Bus, Slot, triggerIndex });
        }

        /// <summary>
        /// Disabled errors never pass through the worker (it stops forwarding them), so each one is
        /// written straight to the history service as a result with a "disabled" description and
        /// the configured error text. The lookup by number throws if a disabled number is missing
        /// from DutErrorDataLookup.
        /// </summary>
        public void LogDisabledDutErrors()
        {
            foreach (var errorNr in DisabledDutErrors)
            {
                //add fake test result to datalogging service to default behaviour because error is not in limit collection when error is disabled
                var fakeResult = new TestResult
                {
                    ErrorNumber = errorNr,
                    Description = Resources.Resources.TXT_DISABLED + ": " + DutErrorDataLookup[errorNr].ErrorText
                };
                var resultContainer = new HistoryDataContainer(fakeResult, HistoryInfoCategory.MEASUREMENT);
                _histDataService.AddData(TestStationIndex, resultContainer);
            }
        }

        #endregion methods

        #region eventhandlers

        #region Resultworker doWork

        /// <summary>
        /// Runs on its own thread: takes queue items one by one, routes test results through
        /// ProcessTestResult and sends log messages straight to the history service. It ends on
        /// cancellation, or after reporting any other exception to the error service.
        /// </summary>
        private void TestResultWorker()
        {
            try
            {
                CancellationToken ct = _testResultQueueCancelToken.Token;
                var sw = new Stopwatch();

                while (true)
                {
                    // Blocks until an item arrives or the token is cancelled.
                    TestResultWorkerData data = _testResultQueue.Take(ct);

                    sw.Restart();

                    if (data.Result != null)
                    {
                        TestResult result = data.Result;

                        // find the error data structure
                        DutErrorViewModel errorInfo = null;
                        // Unknown error numbers leave errorInfo null, which ProcessTestResult
                        // treats as an unknown-number case.
                        DutErrorDataLookup.TryGetValue(result.ErrorNumber, out errorInfo);

                        // update result member if there was measurement data for processall
                        if (result.ProcessAll && errorInfo != null)
                        {
                            // ProcessAll results refresh the stored result even when they passed,
                            // so the latest measurement is kept for every configured error.
                            errorInfo.Result = result;
                        }

                        // Passed results stop here and never reach history. Error 21 is processed
                        // even while in ERROR, because OnExecutionError sets ERROR before it
                        // queues its synthetic error 21 result.
                        if ((result.Failed && TestStationState != TestStationState.ERROR) || result.ErrorNumber == 21)
                        {
                            ProcessTestResult(result, errorInfo);

                            // Results for unknown numbers and enabled errors are written to
                            // history; disabled errors are skipped here and logged by
                            // LogDisabledDutErrors at start instead.
                            if (errorInfo == null || errorInfo.ErrorEnabled)
                            {
                                // enqueue test result data
                                _histDataService.AddData(TestStationIndex, new HistoryDataContainer(result, data.InfoCategory));
                            }
                        }
                    }
                    else
                    {
                        _histDataService.AddData(TestStationIndex, new HistoryDataContainer(data.LogMessage, data.InfoCategory));
                    }

                    sw.Stop();
                    //  Only log the result processing time if it was anormaly long
                    if ((_testResultQueue.Count > 100) || (sw.ElapsedMilliseconds > 500))
                    {
                        Bootstrap.AppLog.Error("Station{0:D2}: test result worker finished in {1} ms - {2} items left in queue", TestStationIndex, sw.ElapsedMilliseconds, _testResultQueue.Count);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // signaled from Dispose()
            }
            catch (Exception e)
            {
                Bootstrap.AppLog.Error("Station{0:D2}: test result worker thread exception.", TestStationIndex);
                ServiceLocator.Resolve<IErrorService>().ErrorHandler(e);
            }
        }

        /// <summary>
        /// Handles one failed result (or any error 21 result): unknown numbers only get a
        /// description and may stop the station, mismatched ones are rejected, and known ones fire
        /// triggers, are counted and then checked for restart or error limits.
        /// </summary>
        private void ProcessTestResult(TestResult result, DutErrorViewModel errorInfo)
        {
            if (errorInfo == null)
            {
                // Numbers of 0 or below keep their own description; a positive unknown number gets
                // a message naming the step and sequence.
                if (result.ErrorNumber > 0)
                {
                    result.Description = INFO_LOG_PREFIX + string.Format("unknown error number {0} in step '{1}' of sequence '{2}'", result.ErrorNumber, result.StepName, result.SeqName);
                }
                // For an LTT limit test an unknown number is fatal: the station goes to ERROR and
                // the execution is terminated.
                if (result.IsLttLimitTest)
                {
                    TestStationState = TestStationState.ERROR;
                    StationStatus = Resources.Resources.TXT_LIMIT_NOT_FOUND;
                    ToolTip = result.Description;
                    Terminate();
                }
                return;
            }

            if (!IsValidResult(result, errorInfo))
                return;

            // Triggers fire before the enabled check, so a disabled error can still raise its
            // triggers.
            HandleTriggers(result);

            // The increment and result update happen under the same lock the reset methods take,
            // so a reset cannot run between them.
            lock (_incDutErrorLock)
            {
                errorInfo.IncrementErrorCount();
                errorInfo.Result = result;
            }

            // Disabled errors are counted but never restart or stop the station.
            if (!errorInfo.ErrorEnabled)
                return;

            // The flag is compared case-insensitively with "Global"; any other value makes the
            // temporary count decide the limit.
            bool useGlobalCounter = GlobalConfig.MainConfig.Flags.ErrCounterUsedForTestStop.Equals("Global", StringComparison.CurrentCultureIgnoreCase);

            if (result.ErrorNumber == 21)
            {
                HandleStationRestartOnTestplanError(errorInfo);
                return;
            }

            // An ErrorMaxCount of 0 disables the limit. With ErrorMaxCount 3 and "Global", the
            // third counted occurrence since the last total reset stops the station; otherwise the
            // third since the last temporary reset does.
            if ((errorInfo.ErrorMaxCount > 0 && errorInfo.ErrorTotalCount >= errorInfo.ErrorMaxCount && useGlobalCounter)
                || (errorInfo.ErrorMaxCount > 0 && errorInfo.ErrorTempCount >= errorInfo.ErrorMaxCount && !useGlobalCounter))
            {
                HandleErrorLimitReached(result, errorInfo);
            }
        }

        /// <summary>
        /// A result is accepted only when its signal and limit names equal the configured ones
        /// exactly (ordinal, case-sensitive); otherwise its description is replaced with the
        /// mismatch text and an LTT limit test puts the station into ERROR and terminates it.
        /// </summary>
        private bool IsValidResult(TestResult result, DutErrorViewModel errorInfo)
        {
            if (!errorInfo.SignalName.Equals(result.SignalName) || !errorInfo.LimitName.Equals(result.LimitName))
            {
                result.Description = INFO_LOG_PREFIX + string.Format(Resources.Resources.ERR_ERRNUM_MISMATCH, result.ErrorNumber, result.StepName, result.SeqName);
                if (result.IsLttLimitTest)
                {
                    TestStationState = TestStationState.ERROR;
                    StationStatus = Resources.Resources.TXT_ERR_NUM_MISMATCH;
                    Terminate();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Selects configured triggers with an index above 0 for this error number; all of them
        /// fire together only when more than five seconds passed since the last burst of this
        /// station. Example: a burst at 0 s blocks any other trigger at 3 s, and one at 6 s fires
        /// again.
        /// </summary>
        private void HandleTriggers(TestResult result)
        {
            var triggers = DutErrorTriggerConfig.Where(x => x.TriggerIndex > 0).Where(x => x.ErrorNumber == result.ErrorNumber);
            if (triggers.Any())
            {
                lock (_setTriggerLock)
                {
                    if (DateTime.Now - _lastTriggerSetTime > _triggerSetCooldown)
                    {
                        foreach (var trigger in triggers)
                        {
                            ExecuteTrigger(trigger.TriggerIndex, result.ErrorNumber);
                        }
                        _lastTriggerSetTime = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Decides what follows a counted testplan error: nothing if a stop was already pending, a
        /// restart on the next ready event while the temporary count is below ErrorMaxCount (or no
        /// limit is set), and otherwise only a history message. With ErrorMaxCount 3, the first two
        /// errors restart the station and the third leaves it stopped.
        /// </summary>
        private void HandleStationRestartOnTestplanError(DutErrorViewModel errorInfo)
        {
            if (_isStopRequestedDuringTestplanError)
                return;

            if (errorInfo.ErrorMaxCount == 0 || errorInfo.ErrorTempCount < errorInfo.ErrorMaxCount)
            {
                _restartStationAfterError = true;
                return;
            }

            if (errorInfo.ErrorTempCount >= errorInfo.ErrorMaxCount)
            {
                _testResultQueue.Add(new TestResultWorkerData(string.Format("*** Stopped because of test plan error limit {0} reached!", errorInfo.ErrorMaxCount), HistoryInfoCategory.System));
            }
        }

        /// <summary>
        /// Error numbers above MainViewModel.SYSTEM_ERROR_RANGE show the limit-reached text with
        /// the number; lower ones show "SYS-" plus the number and the result's description as
        /// tooltip.
        /// </summary>
        private void HandleErrorLimitReached(TestResult result, DutErrorViewModel errorInfo)
        {
            if (errorInfo.ErrorNumber > MainViewModel.SYSTEM_ERROR_RANGE)
            {
                StationStatus = Resources.Resources.TXT_ERR_LIM_REACHED + " [" + errorInfo.ErrorNumber + "]";
            }
            else
            {
                StationStatus = "SYS-" + result.ErrorNumber;
                ToolTip = result.Description;
            }

            // Tells the test plan through the RV location that the station is in error and why.
            var testExecParams = new TestExecParam[]
            {
                new TestExecParam() { Name = "LTT.Station.IsError", Value = "true", Type = TestExecParamType.BOOL },
                new TestExecParam() { Name = "LTT.Station.ErrorMsg", Value = string.Format("error limit reached [{0}]", errorInfo.ErrorNumber), Type = TestExecParamType.STRING }
            };
            TestExec.SetParameters(testExecParams, TestStationIndex, ParameterLocation.RV);

            // Only an exact "Stop" flag stops the run and then sets ERROR; any other value sets
            // ERROR first, so Terminate takes its ERROR branch and sends both a stop and a
            // terminate.
            if (GlobalConfig.MainConfig.Flags.MaxErrorStopBehaviour == "Stop")
            {
                Stop();
                TestStationState = TestStationState.ERROR;
                return;
            }

            TestStationState = TestStationState.ERROR;
            Terminate();
        }

        #endregion Resultworker doWork

        #region ExecutionError

        /// <summary>
        /// Remembers whether a stop was already pending when the last execution error arrived;
        /// HandleStationRestartOnTestplanError then skips the restart.
        /// </summary>
        private bool _isStopRequestedDuringTestplanError = false;

        /// <summary>
        /// Turns an execution error into the ERROR state; only the first error counts while already
        /// in ERROR, and errors during a max runtime stop are ignored.
        /// </summary>
        private void OnExecutionError(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            if (_maxRuntimeReached)
                return;

            // Line breaks in the message are replaced with "@" to keep each error on one log line.
            _logger.Error("OnExecutionError: code: '{0}' error: '{1}'", e.Step.ErrorCode, e.Step.ErrorMsg.Replace(Environment.NewLine, "@"));

            // DUT errors are marked as not running even when the station is already in ERROR and
            // the rest of the handler is skipped.
            foreach (var dutError in DutErrorData)
            {
                dutError.IsStationRunning = false;
            }
            if (TestStationState == TestStationState.ERROR)
                return;

            _isStopRequestedDuringTestplanError = TestStationState == TestStationState.STOP_REQUESTED;

            CurrentErrorCode = e.Step.ErrorCode;
            CurrentErrMsg = e.Step.ErrorMsg;

            TestStationState = TestStationState.ERROR;
            // Errors not raised by the test plan are shown as GUI errors; testplan errors also
            // restart the clean-cycle count used by OnExecutionCycleFinished.
            if (e.ErrorType != TestExecErrorType.TS_ERROR)
            {
                StationStatus = "GUI ERROR";
                ToolTip = e.Step.ErrorMsg;
            }
            else
            {
                StationStatus = "TESTPLAN ERROR";
                ToolTip = e.Step.ErrorMsg;
                _cyclesWithoutTSErrorCounter = 0;

                // Only an error for a specific socket becomes a counted result; a broadcast error
                // (socket index -1) changes state and status but adds no error 21.
                if (e.SocketIndex >= 0)
                {
                    // Synthetic failed result for error 21 whose actual value is the error code
                    // and whose expected values are both 0, using signal name SYS-21 and
                    // comparison type GELE; it goes through the same queue so limits, triggers and
                    // restarts apply to it.
                    var errorTestResult = new TestResult()
                    {
                        Failed = true,
                        ErrorNumber = 21,
                        ErrorCode = e.Step.ErrorCode,
                        ErrorMsg = e.Step.ErrorMsg,
                        Description = e.Step.ErrorMsg,
                        ActualValue = e.Step.ErrorCode,
                        FormattedActualValue = string.Format("{0:F2}", (double)e.Step.ErrorCode),
                        ExpectedValue1 = Convert.ToDouble(0, CultureInfo.InvariantCulture.NumberFormat),
                        FormatedExpectedValue1 = string.Format("{0:F2}", 0),
                        ExpectedValue2 = Convert.ToDouble(0, CultureInfo.InvariantCulture.NumberFormat),
                        FormatedExpectedValue2 = string.Format("{0:F2}", 0),
                        CompType = "GELE",
                        SignalName = string.Format("SYS-{0}", 21),


                    };
                    _testResultQueue.Add(new TestResultWorkerData(errorTestResult, HistoryInfoCategory.ERROR));
                }
            }
        }

        #endregion ExecutionError

        #region RefreshDutErrors

        /// <summary>
        /// Raised after RefreshDutErrors has replaced the DUT error and trigger collections.
        /// </summary>
        public event EventHandler OnRefreshDUTErrors;

        /// <summary>
        /// Rebuilds DutErrorData, DutErrorDataLookup and DutErrorTriggerConfig from the database
        /// for the active order, its DUT and its DUT type, sorted by error number. Counter change
        /// handlers are moved from the old entries to the new ones so only current entries update
        /// the error status.
        /// </summary>
        private void RefreshDutErrors()
        {
            var sw = new Stopwatch();

            foreach (var dutErrorCounter in DutErrorData)
            {
                dutErrorCounter.ErrorCounterChanged -= OnDutErrorCounterChanged;
            }

            // Opening the connection explicitly keeps one connection for the query instead of one
            // per command.
            DataContext.Database.Connection.Open();
            bool proxyState = DataContext.Configuration.ProxyCreationEnabled;
            bool changedState = DataContext.Configuration.AutoDetectChangesEnabled;
            // Proxies and change tracking are off only for this read; without proxies the entities
            // cannot lazy-load, so the Include paths must cover the Limit and Signal data the view
            // models use. Both settings are restored afterwards.
            DataContext.Configuration.ProxyCreationEnabled = false;
            DataContext.Configuration.AutoDetectChangesEnabled = false;
            sw.Restart();
            IList<DutError> dutErrors = DataContext.DutErrors.Include("GlobalError.Limit").Include("GlobalError.Limit.Signal2DutType.Signal")
                                                   .Where(x => x.OrderId == activeTestOrder.OrderId && x.DutId == activeTestOrder.DutId && x.GlobalError.Limit.DutTypeId == DutType.DutTypeId)
                                                   .OrderBy(x => x.ErrorNumber).ToList();
            sw.Stop();
            Bootstrap.AppLog.Debug("Station{0:D2}: queried DUT errors ({1} items) in {2} ms", TestStationIndex, dutErrors.Count, sw.ElapsedMilliseconds);

            IList<DutErrorViewModel> errorList = new List<DutErrorViewModel>();
            IList<DutErrorTriggerViewModel> triggerList = new List<DutErrorTriggerViewModel>();

            DutErrorDataLookup = new Dictionary<int, DutErrorViewModel>();
            foreach (DutError dutError in dutErrors)
            {
                var dutErrorVM = new DutErrorViewModel(dutError);
                errorList.Add(dutErrorVM);

                // A duplicate number stays in DutErrorData but only its first entry enters the
                // lookup and gets a trigger entry; the duplicate is logged.
                if (DutErrorDataLookup.ContainsKey(dutErrorVM.ErrorNumber))
                {
                    Bootstrap.AppLog.Error("Station{0:D2}: duplicate error number " + dutErrorVM.ErrorNumber, TestStationIndex);
                }
                else
                {
                    DutErrorDataLookup.Add(dutErrorVM.ErrorNumber, dutErrorVM);
                    // The previous trigger entry with the same number, if any, is handed to the
                    // new trigger view model.
                    var rec = DutErrorTriggerConfig.FirstOrDefault(x => x.ErrorNumber == dutErrorVM.ErrorNumber);
                    triggerList.Add(new DutErrorTriggerViewModel(dutErrorVM, triggerList, rec));
                }
            }

            DutErrorData = new ObservableCollection<DutErrorViewModel>(errorList);
            DutErrorTriggerConfig = new ObservableCollection<DutErrorTriggerViewModel>(triggerList);
            DataContext.Configuration.ProxyCreationEnabled = proxyState;
            DataContext.Configuration.AutoDetectChangesEnabled = changedState;
            DataContext.Database.Connection.Close();

            foreach (var dutErrorCounter in DutErrorData)
            {
                dutErrorCounter.ErrorCounterChanged += OnDutErrorCounterChanged;
            }

            OnRefreshDUTErrors?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Any counter change recomputes the status counts and colour.
        /// </summary>
        private void OnDutErrorCounterChanged(object sender, EventArgs e)
        {
            RefreshErrorStatus();
        }

        #endregion RefreshDutErrors

        #region RefreshErrorStatus

        /// <summary>
        /// Counts entries with a total count and entries with a temporary count, then picks the
        /// status; later checks override earlier ones. Example: three entries with totals and one
        /// with a temporary count gives FAILURE_CURRENT; totals without temporary counts give
        /// FAILURE_ACK; no totals give NOFAILURE.
        /// </summary>
        private void RefreshErrorStatus()
        {
            var totalErrorItems = 0;
            var tempErrorItems = 0;

            foreach (var dutError in DutErrorData)
            {
                if (dutError.ErrorTotalCount > 0)
                {
                    totalErrorItems++;
                }
                if (dutError.ErrorTempCount > 0)
                {
                    tempErrorItems++;
                }
            }
            NumberTotalErrorItems = totalErrorItems;
            NumberTempErrorItems = tempErrorItems;

            if (NumberTotalErrorItems == 0)
            {
                ErrorStatus = ErrorStatusState.NOFAILURE;
            }
            if (NumberTotalErrorItems > 0 && NumberTempErrorItems == 0)
            {
                ErrorStatus = ErrorStatusState.FAILURE_ACK;
            }
            if (NumberTempErrorItems > 0)
            {
                ErrorStatus = ErrorStatusState.FAILURE_CURRENT;
            }
        }

        /// <summary>
        /// Switches the red lamp through a test execution command addressed by this station's Bus
        /// and Slot.
        /// </summary>
        private void SetRedLamp()
        {
            _logger.Info("Set Red Lamp");

            TestExec.Execute("LTT MesSy Set Red Lamp", new object[] { Bus, Slot });
        }

        #endregion RefreshErrorStatus

        #region ModelSaveTimer

        /// <summary>
        /// Runs once a second while RUNNING; a successful save clears the failure count, and after
        /// ten failures in a row the exception is allowed out of the tick handler.
        /// </summary>
        private void ModelSaveTimer(object sender, EventArgs e)
        {
            try
            {
                DataContext.SaveChanges();
                _stationStatusSaveErrorCount = 0;
            }
            catch (Exception exception)
            {
                Bootstrap.AppLog.Error(exception, $"station {TestStationDisplayIndex}: failed to save station status to database");
                _stationStatusSaveErrorCount++;
                if (_stationStatusSaveErrorCount >= 10)
                {
                    throw;
                }
            }
        }
        #endregion ModelSaveTimer


        /// <summary>
        /// Swaps in a different test order and raises change notifications for every order-bound
        /// property; the DUT, DutType and TestGroup notifications are raised only when the DUT
        /// differs or either side is missing. Returns false when static Equals finds both orders
        /// equal.
        /// </summary>
        private bool CheckTestOrderChanged(TestOrder newTestOrder)
        {
            if (!Equals(activeTestOrder, newTestOrder))
            {
                var dutChanged = activeTestOrder == null || newTestOrder == null || activeTestOrder.DUT == null || !activeTestOrder.DUT.Equals(newTestOrder.DUT);
                activeTestOrder = newTestOrder;
                OnPropertyChanged("TestOrderId");
                OnPropertyChanged("ProjectId");
                OnPropertyChanged("CableId");
                OnPropertyChanged("TempChamberId");
                OnPropertyChanged("VibrationAxis");
                OnPropertyChanged("TotalRuntime");
                OnPropertyChanged("ElectricRuntime");
                OnPropertyChanged("Cycles");
                OnPropertyChanged("CombinedTimeCyclesErrorsStatus");
                if (dutChanged)
                {
                    OnPropertyChanged("DUT");
                    OnPropertyChanged("DutType");
                    OnPropertyChanged("TestGroup");
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        #region TotalRuntime

        /// <summary>
        /// Does nothing while the timer already runs, so repeated calls keep the original baseline.
        /// Otherwise it snapshots the stored totals and measures from now; the electrical clock
        /// restarts only for an active operation mode.
        /// </summary>
        private void StartTotalRuntime()
        {
            if (!_totalRuntimeTimer.IsEnabled)
            {
                _previousTotalRuntime = TotalRuntime;
                _previousElectricalRuntime = ElectricRuntime;
                _startTime = DateTime.Now;
                if (_isActiveOM)
                {
                    _startTimeElectrical = DateTime.Now;
                }
                _totalRuntimeTimer.Start();
            }
        }

        private void StopTotalRuntime()
        {
            _totalRuntimeTimer.Stop();
        }

        /// <summary>
        /// Totals are computed as baseline plus wall-clock time since start, not by adding one
        /// second per tick, so a late or skipped tick loses no time: with a 100 s baseline, a tick
        /// 30 s later sets 130 s. The TotalRuntime setter may stop the station when the test
        /// group's MaxRuntime is exceeded.
        /// </summary>
        private void TotalRunTimeTimer(object sender, EventArgs e)
        {
            if (ActiveTestOrder != null)
            {
                TotalRuntime = _previousTotalRuntime + DateTime.Now.Subtract(_startTime);
                // Electrical runtime grows only while the operation mode is active; while inactive
                // its stored value stays unchanged.
                if (_isActiveOM)
                {
                    ElectricRuntime = _previousElectricalRuntime + DateTime.Now.Subtract(_startTimeElectrical);
                    OnPropertyChanged("ElectricRuntime");
                }
                UpdateRuntimeParameters();
                OnPropertyChanged("TotalRuntime");
            }
        }
        #endregion TotalRuntime

        #region StationState

        /// <summary>
        /// Start of the current test step; StepTime measures from here and OnExecutionStatusMessage
        /// moves it when the status text changes.
        /// </summary>
        private DateTime _stepTime;

        /// <summary>
        /// Side effects of each state: STOPPED and NONE clear runtime values and stop both timers,
        /// RUNNING starts the save timer and (unless the test plan controls runtime) the runtime
        /// timer, ERROR stops both timers but keeps the runtime values.
        /// </summary>
        private void PerformTestStationStateActions(TestStationState state)
        {
            _logger.Info("STATE={0}", state.ToString());
            switch (state)
            {
                case TestStationState.STOPPED:
                    PendingActionStatus = string.Empty;
                    StationStatus = Resources.Resources.TXT_OFF;
                    ToolTip = null;
                    ClearRuntimeValue();
                    StopTotalRuntime();
                    _modelSaveTimer.Stop();
                    break;

                case TestStationState.START_REQUESTED:
                    PendingActionStatus = Resources.Resources.TXT_START_REQ_USER;
                    // Assigning the status to itself runs its setter, which copies the current
                    // status into previousStatus.
                    StationStatus = StationStatus;
                    break;

                case TestStationState.RUNNING:
                    PendingActionStatus = Resources.Resources.TXT_RUNNING;
                    StationStatus = Resources.Resources.TXT_ON;

                    if (GlobalConfig.MainConfig != null && !GlobalConfig.MainConfig.Flags.StationRuntimeControlledByTestplan)
                    {
                        StartTotalRuntime();
                    }

                    _stepTime = DateTime.Now;
                    _logger.Debug("step time start at " + _stepTime.ToString("HH:mm:ss.fff"));
                    _modelSaveTimer.Start();
                    break;

                case TestStationState.STOP_REQUESTED:
                    PendingActionStatus = Resources.Resources.TXT_STOP_REQ;
                    StationStatus = StationStatus;
                    break;

                case TestStationState.TERMINATION_REQUESTED:
                    PendingActionStatus = Resources.Resources.TXT_TERM_REQ;
                    StationStatus = StationStatus;
                    break;

                case TestStationState.ABORT_REQUESTED:
                    PendingActionStatus = Resources.Resources.TXT_ABORT_REQ;
                    StationStatus = StationStatus;
                    break;

                case TestStationState.ERROR:
                    PendingActionStatus = Resources.Resources.TXT_ERROR;
                    StationStatus = StationStatus;
                    StopTotalRuntime();
                    _modelSaveTimer.Stop();
                    break;

                case TestStationState.NONE:
                    PendingActionStatus = string.Empty;
                    StationStatus = string.Empty;
                    ToolTip = null;
                    ClearRuntimeValue();
                    StopTotalRuntime();
                    _modelSaveTimer.Stop();
                    break;

                default:
                    PendingActionStatus = string.Empty;
                    StationStatus = "INVALID STATE";
                    break;
            }
        }

        #endregion StationState

        #region GetRuntimeValue

        /// <summary>
        /// Searches a snapshot taken under the lock, comparing names case-insensitively; returns
        /// null when no value has that name.
        /// </summary>
        public TestStationRuntimeValue GetRuntimeValue(string name)
        {
            lock (_runtimeValuesLock)
            {
                return _runtimeValues.ToList().FirstOrDefault(x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Sends the runtime in whole seconds to the FG location and runtime plus electrical
        /// runtime to the RV location on every runtime tick.
        /// </summary>
        private void UpdateRuntimeParameters()
        {
            var testExecParams = new List<TestExecParam>();
            testExecParams.Add(new TestExecParam() { Name = "LTT.RV.Runtime", Value = ActiveTestOrder.CurrentRuntime, Type = TestExecParamType.NUMBER });
            TestExec.SetParameters(testExecParams.ToArray(), TestStationIndex, ParameterLocation.FG);

            testExecParams.Clear();
            testExecParams.Add(new TestExecParam() { Name = "LTT.Station.Runtime", Value = ActiveTestOrder.CurrentRuntime, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "LTT.Station.ElectricRuntime", Value = ActiveTestOrder.ElectricalRuntime, Type = TestExecParamType.NUMBER });
            TestExec.SetParameters(testExecParams.ToArray(), TestStationIndex, ParameterLocation.RV);
        }

        /// <summary>
        /// Sends station identity and order data to the FG location before a start; TestStation,
        /// TestStationDisplayIndex and MesSy.StationID carry the display index, while
        /// TestStationIndex carries the internal index.
        /// </summary>
        private void SetTestExecutionParameters()
        {
            var testExecParams = new List<TestExecParam>();
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.TestStation", Value = TestStationDisplayIndex, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.TestStationIndex", Value = TestStationIndex, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.TestStationDisplayIndex", Value = TestStationDisplayIndex, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "MesSy.StationID", Value = TestStationDisplayIndex, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "MesSy.V1.Bus", Value = Bus, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "MesSy.V1.Slot", Value = Slot, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.DutName", Value = DUT.Name, Type = TestExecParamType.STRING });
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.DutType", Value = DutType.Name, Type = TestExecParamType.STRING });
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.Group", Value = TestGroup.Name, Type = TestExecParamType.STRING });
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.OrderName", Value = ActiveTestOrder.TestOrderName, Type = TestExecParamType.STRING });
            testExecParams.Add(new TestExecParam() { Name = "LTT.CFG.QualName", Value = ActiveTestOrder.QualificationName, Type = TestExecParamType.STRING });
            testExecParams.Add(new TestExecParam() { Name = "LTT.RV.Runtime", Value = ActiveTestOrder.CurrentRuntime, Type = TestExecParamType.NUMBER });
            testExecParams.Add(new TestExecParam() { Name = "LTT.RV.Cycles", Value = Cycles, Type = TestExecParamType.NUMBER });
            TestExec.SetParameters(testExecParams.ToArray(), TestStationIndex, ParameterLocation.FG);
        }

        #endregion GetRuntimeValue

        #region EventHandling

        /// <summary>
        /// Socket indexes are zero-based and -1 addresses all stations; station index 3 accepts
        /// socket 2 and -1.
        /// </summary>
        private bool IsThisEventForThisTestStation(TestExecEventData e)
        {
            return (e.SocketIndex == -1 || e.SocketIndex == TestStationIndex - 1);
        }

        /// <summary>
        /// Clears the error parameters in the test plan, then either continues a requested start,
        /// restarts after a testplan error with Start(true), or refreshes all parameters so the
        /// idle station holds current data.
        /// </summary>
        private void OnStationReady(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            _logger.Info("OnExecutionReady - previous station state was {0}", TestStationState);

            var testExecParams = new TestExecParam[]
            {
                new TestExecParam() { Name = "LTT.Station.IsError", Value = "false", Type = TestExecParamType.BOOL },
                new TestExecParam() { Name = "LTT.Station.ErrorMsg", Value = "", Type = TestExecParamType.STRING }
            };
            TestExec.SetParameters(testExecParams, TestStationIndex, ParameterLocation.RV);

            if (TestStationState == TestStationState.START_REQUESTED)
            {
                Start();
            }
            else if (_restartStationAfterError)
            {
                Start(true);
            }
            else
            {
                //  Update DutType parameters
                UpdateDutTypeParameters();

                //  Update OperationMode parameters
                UpdateOperationModeParameters();

                //  Set Test Execution Parameters
                SetTestExecutionParameters();
            }

            // The setter leaves NONE and ERROR unchanged here; _ready then allows StartOrStop to
            // start the station.
            TestStationState = TestStationState.STOPPED;
            _ready = true;
        }

        private void OnStationStarted(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            _logger.Info("OnExecutionStarted");

            // The field is set without notification; the RUNNING assignment below raises the
            // ErrorStatus change, so the panel shows errors left from an earlier run.
            if (DutErrorData.Any(x => x.ErrorTotalCount > 0 || x.ErrorTempCount > 0))
            {
                errorStatus = ErrorStatusState.FAILURE_PREV;
            }

            TestStationState = TestStationState.RUNNING;
            ActiveTestOrder.LastStart = DateTime.Now;
            // These TST_BEGIN entries open the run in history: sequence file, GUI version,
            // project, test order and group.
            AddLogToHistoryQueue(TestExec.SequenceFileName, HistoryInfoCategory.TST_BEGIN);
            AddLogToHistoryQueue($"GUI {LttApp.Version}", HistoryInfoCategory.TST_BEGIN);
            AddLogToHistoryQueue(Resources.Resources.TXT_PROJECT_ID + " = " + ActiveTestOrder.QualificationName, HistoryInfoCategory.TST_BEGIN);
            AddLogToHistoryQueue(Resources.Resources.TXT_TESTORDER_ID + " = " + ActiveTestOrder.TestOrderName, HistoryInfoCategory.TST_BEGIN);
            AddLogToHistoryQueue(Resources.Resources.TXT_GROUP + " = " + TestGroup.Name, HistoryInfoCategory.TST_BEGIN);
        }

        private void OnStationStopped(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            _logger.Info("OnExecutionStopped");
            // A second stop event while already STOPPED is ignored, so the closing history entry
            // is written once.
            if (TestStationState != TestStationState.STOPPED)
            {
                // add final log message
                switch (TestStationState)
                {
                    case TestStationState.ERROR:
                        // The state at stop time selects the closing message: ERROR splits on
                        // whether the status text starts with the limit-reached text, requested
                        // stops split on whether max runtime caused them, and RUNNING means the
                        // test plan ended on its own.
                        if (StationStatus.StartsWith(Resources.Resources.TXT_ERR_LIM_REACHED))
                        {
                            AddLogToHistoryQueue(Resources.Resources.TXT_STATION_STOPPED_ERROR_LIMIT, HistoryInfoCategory.TST_END);
                        }
                        else
                        {
                            AddLogToHistoryQueue(Resources.Resources.TXT_STATION_STOPPED_ERROR, HistoryInfoCategory.TST_END);
                        }
                        break;
                    case TestStationState.STOP_REQUESTED:
                    case TestStationState.TERMINATION_REQUESTED:
                    case TestStationState.ABORT_REQUESTED:
                        if (_maxRuntimeReached)
                        {
                            AddLogToHistoryQueue(Resources.Resources.TXT_STATION_STOPPED_RUNTIME, HistoryInfoCategory.TST_END);
                        }
                        else
                        {
                            AddLogToHistoryQueue(Resources.Resources.TXT_STATION_STOPPED_USER, HistoryInfoCategory.TST_END);
                        }
                        break;
                    case TestStationState.RUNNING:
                        AddLogToHistoryQueue(Resources.Resources.TXT_STATION_STOPPED_TESTPLAN, HistoryInfoCategory.TST_END);
                        break;
                    default:
                        AddLogToHistoryQueue(Resources.Resources.TXT_STATION_STOPPED, HistoryInfoCategory.TST_END);
                        break;
                }

                // commit all remaining data before test order is closed
                ServiceLocator.Resolve<IHistoryDataService>().Flush(TestStationIndex);
                ActiveTestOrder.LastStop = DateTime.Now;
                DataContext.SaveChanges();

                // The setter ignores ERROR to STOPPED, so a station stopped by an error stays in
                // ERROR; TestStationStopped is raised either way.
                TestStationState = TestStationState.STOPPED;
                TestStationStopped.Invoke(this, e);
            }
        }

        public event EventHandler<TestExecEventData> TestStationStopped;

        /// <summary>
        /// Only used when the StationRuntimeControlledByTestplan flag is set: while RUNNING the
        /// event's flag starts or stops the runtime clock, and in any other state the clock is
        /// stopped.
        /// </summary>
        private void OnStationRuntimeEnabled(object sender, TestExecEventData e)
        {
            if (!GlobalConfig.MainConfig.Flags.StationRuntimeControlledByTestplan)
            {
                return;
            }

            if (!IsThisEventForThisTestStation(e))
                return;

            if (TestStationState == TestStationState.RUNNING)
            {
                if (e.BoolFlag)
                    StartTotalRuntime();
                else
                    StopTotalRuntime();
            }
            else
            {
                StopTotalRuntime();
            }
        }

        /// <summary>
        /// Matches on the execution's socket index, so broadcast events with -1 are not taken here.
        /// Unless the station is already STOPPED or NONE it records the stop time and saves; the
        /// state setter keeps ERROR.
        /// </summary>
        private void OnExecutionTerminated(object sender, TestExecTerminationEventData e)
        {
            if (e.Execution == null || e.Execution.SocketIndex != TestStationIndex - 1)
                return;

            if (TestStationState != TestStationState.STOPPED && TestStationState != TestStationState.NONE)
            {
                _logger.Info("OnExecutionTerminated");
                TestStationState = TestStationState.STOPPED;
                CommandRegistry["CMD_ABORT"].RaiseCommandCanExecuteChanged();
                ActiveTestOrder.LastStop = DateTime.Now;
                DataContext.SaveChanges();
            }
        }

        /// <summary>
        /// The status text follows test plan messages only in START_REQUESTED, RUNNING and
        /// STOP_REQUESTED; a changed text restarts the step time unless the old or new text starts
        /// with SYNC.
        /// </summary>
        private void OnExecutionStatusMessage(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            if (TestStationState == TestStationState.RUNNING || TestStationState == TestStationState.STOP_REQUESTED || TestStationState == TestStationState.START_REQUESTED)
            {
                StationStatus = e.StatusMessage;
            }

            if (previousStatus.StartsWith("SYNC") || stationStatus.StartsWith("SYNC"))
                return;

            if (stationStatus != previousStatus)
            {
                _stepTime = DateTime.Now;

                _logger.Debug("new status \"" + stationStatus + "\"");
                _logger.Debug("step time start at " + _stepTime.ToString("HH:mm:ss.fff"));
            }
        }

        /// <summary>
        /// Counts the cycle, resets error 21's temporary count after the configured number of clean
        /// cycles (when that number is above 0), drops the test plan's voltage and marks current
        /// errors as previous.
        /// </summary>
        private void OnExecutionCycleFinished(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            Cycles++;
            _cyclesWithoutTSErrorCounter++;

            // reset testplan error counter
            if (GlobalConfig.MainConfig.Flags.TestplanErrorCounterReset>0)
            {
                // A DUT type without error 21 has a temporary count of 0, so nothing is reset.
                if (GetTemporaryErrorCount(21) > 0 && _cyclesWithoutTSErrorCounter >= GlobalConfig.MainConfig.Flags.TestplanErrorCounterReset)
                {
                    ResetTestplanError();
                }
            }

            customDutVoltage = 0;

            if (NumberTempErrorItems > 0)
                ErrorStatus = ErrorStatusState.FAILURE_PREV;
        }

        /// <summary>
        /// Only events for a specific socket count. A TCC request shown by the TCC setter is
        /// cleared and logged as an operation mode change; the operation mode parameters are then
        /// recomputed from the stored TCC.
        /// </summary>
        private void OnExecutionTccValue(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            if (e.SocketIndex > -1)
            {
                if (PendingActionStatus == Resources.Resources.TXT_TCC_REQ)
                {
                    PendingActionStatus = string.Empty;
                    AddLogToHistoryQueue(Resources.Resources.TXT_OM_CHANGED, HistoryInfoCategory.OperationModeChanged, true);
                }
                UpdateOperationModeParameters();
            }
        }

        private void OnExecutionRuntimeValue(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            var value = e.RuntimeValue;
            UpdateRunTimeValue(value);
        }

        private void OnExecutionResetRuntimeValues(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            ClearRuntimeValue();
        }

        /// <summary>
        /// Clears under the same lock that GetRuntimeValue uses for its snapshot, through
        /// Utils.InvokeHelper.
        /// </summary>
        private void ClearRuntimeValue()
        {
            lock (_runtimeValuesLock)
            {
                Utils.InvokeHelper(() => _runtimeValues.Clear());
            }
        }

        /// <summary>
        /// Adds a value the first time its name appears and updates value and unit afterwards;
        /// names are compared case-sensitively here, while GetRuntimeValue ignores case.
        /// </summary>
        private void UpdateRunTimeValue(RuntimeValue rv)
        {
            var existingValue = RuntimeValues.Where(x => x.Name.Equals(rv.Name)).FirstOrDefault();
            if (existingValue == null)
            {
                RuntimeValues.Add(new TestStationRuntimeValue(rv.Name, rv.Value, rv.Unit));
            }
            else
            {
                existingValue.SetValue(rv.Value);
                existingValue.Unit = rv.Unit;
            }
        }

        private void RuntimeValuesViewRefreshTimer_Tick(object sender, EventArgs e)
        {
        }

        public ICollectionView RuntimeValuesView { get; private set; }

        /// <summary>
        /// StationStatus's setter stores the current text as previous, so restoring twice swaps:
        /// with status A followed by B, a restore shows A and leaves B as previous.
        /// </summary>
        private void OnRestorePreviousStatus(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            StationStatus = previousStatus;
        }

        /// <summary>
        /// Kept until the next finished cycle and returned by Voltage while non-zero.
        /// </summary>
        private void OnExecutionDutVoltage(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            customDutVoltage = e.NumParameter;
        }

        /// <summary>
        /// Results from the test plan go to the queue only while the station is running.
        /// </summary>
        private void OnExecutionTestResult(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            AddResultToHistoryQueue(e.TestResult);
        }

        private void OnExecutionLogMessage(object sender, TestExecEventData e)
        {
            if (!IsThisEventForThisTestStation(e))
                return;

            AddLogToHistoryQueue(e.StatusMessage, e.Category);
        }

        #endregion EventHandling

        #endregion eventhandlers

        #region properties

        /// <summary>
        /// Stored on the active order; a missing value is replaced by the default DateTime and
        /// written back. Without an order the getter returns the default DateTime and the setter
        /// does nothing.
        /// </summary>
        public DateTime LastTempErrReset
        {
            get
            {
                if (ActiveTestOrder == null)
                    return new DateTime();
                if (!ActiveTestOrder.LastTempErrReset.HasValue)
                {
                    ActiveTestOrder.LastTempErrReset = new DateTime();
                }
                return ActiveTestOrder.LastTempErrReset.Value;
            }
            set
            {
                if (ActiveTestOrder == null)
                    return;
                ActiveTestOrder.LastTempErrReset = value;
                OnPropertyChanged("LastTempErrReset");
            }
        }

        /// <summary>
        /// Two lines: two-digit day, month and year, then 24-hour time with seconds.
        /// </summary>
        public string LastTempErrResetString
        {
            get
            {
                return LastTempErrReset.ToString("dd.MM.yy\nHH:mm:ss");
            }
        }

        /// <summary>
        /// Internal station number used for the database row and, minus one, for the socket index.
        /// </summary>
        public int TestStationIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Number shown to users; Update reads it from the station's database row.
        /// </summary>
        public int TestStationDisplayIndex
        {
            get;
            set;
        }

        /// <summary>
        /// With MessyVersion 1 the bus comes from the station's database row (-1 when there is
        /// none); otherwise the display index is used.
        /// </summary>
        public int Bus
        {
            get
            {
                if (GlobalConfig.MainConfig.LttSettings.MessyVersion == 1)
                {
                    var bus = -1;
                    var testStation = DataContext.TestStations.Find(TestStationIndex);
                    if (testStation != null)
                        bus = testStation.Bus;
                    return bus;
                }
                else
                {
                    return TestStationDisplayIndex;
                }
            }
        }

        /// <summary>
        /// Read from the station's database row on every access; -1 when no row exists.
        /// </summary>
        public int Slot
        {
            get
            {
                var slot = -1;
                var testStation = DataContext.TestStations.Find(TestStationIndex);
                if (testStation != null)
                    slot = testStation.Slot;
                return slot;
            }
        }

        public TestGroupViewModel TestGroupVM
        {
            get;
            set;
        }

        /// <summary>
        /// A new list on every call of the numbers of entries whose stored DutError is disabled.
        /// </summary>
        public List<int> DisabledDutErrors
        {
            get { return DutErrorData.Where(x => !x.DutError.ErrorEnabled).Select(y => y.DutError.ErrorNumber).ToList(); }
        }

        /// <summary>
        /// Pushes the flag to the RV location only when it changes; the constructor sets false,
        /// which equals the field's default, so nothing is sent then.
        /// </summary>
        public bool ProcessAllResults
        {
            get { return processAllResults; }
            set
            {
                if (processAllResults != value)
                {
                    processAllResults = value;
                    TestExecParam testExecParams = new TestExecParam();

                    testExecParams.Name = "LTT.Station.ProcessAllResults";
                    testExecParams.Value = processAllResults;
                    testExecParams.Type = TestExecParamType.BOOL;
                    TestExec.SetParameters(new TestExecParam[] { testExecParams }, TestStationIndex, ParameterLocation.RV);
                }
            }
        }

        /// <summary>
        /// True only for a loaded, valid order; IsRunning requires it too.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return ActiveTestOrder != null && ActiveTestOrder.IsValid;
            }
        }

        /// <summary>
        /// Ignores same-value assignments and blocks NONE to ERROR, NONE to STOPPED and ERROR to
        /// STOPPED, so ERROR is left only through ResetErrorState or Update, which write the field
        /// directly. Each accepted change raises TestStationState and ErrorStatus and runs the
        /// state actions.
        /// </summary>
        public TestStationState TestStationState
        {
            get
            {
                return state;
            }
            private set
            {
                if (state != value)
                {
                    if (state == TestStationState.NONE && value == TestStationState.ERROR)
                    {
                        return;
                    }
                    if (state == TestStationState.NONE && value == TestStationState.STOPPED)
                    {
                        return;
                    }
                    if (state == TestStationState.ERROR && value == TestStationState.STOPPED)
                    {
                        return;
                    }
                    state = value;
                    OnPropertyChanged("TestStationState");
                    OnPropertyChanged("ErrorStatus");
                    PerformTestStationStateActions(state);
                }
            }
        }

        /// <summary>
        /// True for START_REQUESTED, RUNNING, STOP_REQUESTED, TERMINATION_REQUESTED and
        /// ABORT_REQUESTED with a valid order.
        /// </summary>
        public bool IsRunning
        {
            get { return Enabled && TestStationState != TestStationState.NONE && TestStationState != TestStationState.STOPPED && TestStationState != TestStationState.ERROR; }
        }

        public RENDANOR.LTT.Model.EF.LttConfigModel DataContext
        {
            get
            {
                if (ConfigContext != null)
                    return ConfigContext;
                else
                    return this.Model;
            }
        }

        /// <summary>
        /// Setting a context saves and disposes Model, drops the cached type and group and forgets
        /// the order, so the next read loads it through the new context; setting null returns
        /// DataContext to Model.
        /// </summary>
        public RENDANOR.LTT.Model.EF.LttConfigModel ConfigContext
        {
            get
            {
                return configContext;
            }
            set
            {
                cachedDutType = null;
                cachedTestGroup = null;
                Model.SaveChanges();
                Model.Dispose();
                activeTestOrder = null;
                configContext = value;
            }
        }

        public bool SkipDutAssignment
        {
            get;
            set;
        }

        /// <summary>
        /// The getter reads ActiveTestOrder without a null check and returns the context's empty
        /// DUT when the order has none.
        /// </summary>
        public DUT DUT
        {
            get
            {
                var testOrder = ActiveTestOrder;
                if (testOrder.DUT != null)
                {
                    return testOrder.DUT;
                }
                return DataContext.EmptyDUT;
            }
            set
            {
                // Null values, the skip flag and DUTs already assigned to a station are ignored.
                if (value == null || SkipDutAssignment)
                    return;

                if (value.TestStation != null)
                {
                    return;
                }

                var newDut = value;
                var activeTestOrder = ActiveTestOrder;
                if (!Equals(activeTestOrder.DUT, newDut))
                {
                    // A DUT without type or group takes the cached choice, else the current DUT's,
                    // else the empty DUT's.
                    if (newDut.DutType == null)
                        newDut.DutType = cachedDutType ?? (activeTestOrder.DUT != null ? activeTestOrder.DUT.DutType : DataContext.EmptyDUT.DutType);
                    if (newDut.TestGroup == null)
                        newDut.TestGroup = cachedTestGroup ?? (activeTestOrder.DUT != null ? activeTestOrder.DUT.TestGroup : DataContext.EmptyDUT.TestGroup);

                    DataContext.AssignDut(newDut, TestStationIndex);
                    // ChangeTestOrderProperty returns the order to use afterwards;
                    // CheckTestOrderChanged swaps it in and raises the notifications.
                    CheckTestOrderChanged(DataContext.ChangeTestOrderProperty(activeTestOrder, newDut, TestOrderProperty.DUT));
                }
            }
        }

        /// <summary>
        /// For the empty DUT the type lives only in cachedDutType and is applied when a real DUT is
        /// assigned. Id 0 maps to the empty DUT's type; other ids are looked up again with Find so
        /// the entity comes from DataContext.
        /// </summary>
        public DutType DutType
        {
            get
            {
                var dut = DUT;
                if (dut.IsEmptyDut && cachedDutType != null)
                    return cachedDutType;
                if (dut.DutType == null)
                    return DataContext.EmptyDUT.DutType;
                return dut.DutType;
            }
            set
            {
                if (value == null)
                    return;

                var dut = DUT;
                if (!dut.IsEmptyDut)
                {
                    if (dut.DutType == null || !dut.DutType.Equals(value))
                    {
                        dut.DutType = value.DutTypeId == 0 ? DataContext.EmptyDUT.DutType : DataContext.DutTypes.Find(value.DutTypeId);
                        OnPropertyChanged("DutType");
                    }
                }
                else
                {
                    if (cachedDutType == null || !cachedDutType.Equals(value))
                    {
                        cachedDutType = value.DutTypeId == 0 ? DataContext.EmptyDUT.DutType : DataContext.DutTypes.Find(value.DutTypeId);
                        OnPropertyChanged("DutType");
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as DutType, for the test group and cachedTestGroup.
        /// </summary>
        public RENDANOR.LTT.Model.EF.TestGroup TestGroup
        {
            get
            {
                var dut = DUT;
                if (dut.IsEmptyDut && cachedTestGroup != null)
                    return cachedTestGroup;
                if (dut.TestGroup == null)
                    return DataContext.EmptyDUT.TestGroup;
                return dut.TestGroup;
            }
            set
            {
                if (value == null)
                    return;

                var dut = DUT;
                if (!dut.IsEmptyDut)
                {
                    if (dut.TestGroup == null || !dut.TestGroup.Equals(value))
                    {
                        dut.TestGroup = value.TestGroupId == 0 ? DataContext.EmptyDUT.TestGroup : DataContext.TestGroups.Find(value.TestGroupId);
                        OnPropertyChanged("TestGroup");
                    }
                }
                else
                {
                    if (cachedTestGroup == null || !cachedTestGroup.Equals(value))
                    {
                        cachedTestGroup = value.TestGroupId == 0 ? DataContext.EmptyDUT.TestGroup : DataContext.TestGroups.Find(value.TestGroupId);
                        OnPropertyChanged("TestGroup");
                    }
                }
            }
        }

        /// <summary>
        /// Design mode returns fixed sample data. Otherwise a null field triggers a load of this
        /// station's active order, which CheckTestOrderChanged stores and announces.
        /// </summary>
        public TestOrder ActiveTestOrder
        {
            get
            {
                if (IsInDesignMode)
                    return new TestOrder()
                    {
                        TestOrderName = "MyTestOrder",
                        QualificationName = "MyProject",
                        CableId = "Cable-0815",
                        TempChamberId = "Chamber-04",
                        VibrationAxis = "X",
                        CurrentRuntime = 123456,
                        ElectricalRuntime = 123456,
                        Cycles = 33,
                        LastTempErrReset = DateTime.Now,
                        DUT = new DUT() { Name = "DUT1", DutType = new DutType() { Name = "Type1" }, TestGroup = new RENDANOR.LTT.Model.EF.TestGroup() { Name = "Group1" } }
                    };
                if (activeTestOrder == null)
                {
                    CheckTestOrderChanged(DataContext.GetActiveTestOrder(TestStationIndex, true));
                }
                return activeTestOrder;
            }
            set
            {
                CheckTestOrderChanged(value);
            }
        }

        /// <summary>
        /// Without an order the getter shows the none text and the setter does nothing; a different
        /// name goes through ChangeTestOrderProperty and CheckTestOrderChanged.
        /// </summary>
        public string TestOrderId
        {
            get
            {
                var testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return Resources.Resources.TXT_NONE1;
                return testOrderId.TestOrderName;
            }
            set
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null || value == null)
                    return;
                if (!testOrderId.TestOrderName.Equals(value))
                {
                    CheckTestOrderChanged(DataContext.ChangeTestOrderProperty(testOrderId, value, TestOrderProperty.TestOrderId));
                }
            }
        }

        /// <summary>
        /// Same pattern as TestOrderId, for the qualification name.
        /// </summary>
        public string ProjectId
        {
            get
            {
                var testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return Resources.Resources.TXT_NONE1;
                return testOrderId.QualificationName;
            }
            set
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null || value == null)
                    return;
                if (!testOrderId.QualificationName.Equals(value))
                {
                    CheckTestOrderChanged(DataContext.ChangeTestOrderProperty(testOrderId, value, TestOrderProperty.QualificationName));
                }
            }
        }

        /// <summary>
        /// Unlike TestOrderId, the returned order is stored directly and only CableId is announced.
        /// </summary>
        public string CableId
        {
            get
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return Resources.Resources.TXT_NONE1;
                return testOrderId.CableId;
            }
            set
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null || value == null)
                    return;
                if (!testOrderId.CableId.Equals(value))
                {
                    activeTestOrder = DataContext.ChangeTestOrderProperty(testOrderId, value, TestOrderProperty.CableId);
                    OnPropertyChanged("CableId");
                }
            }
        }

        /// <summary>
        /// Same pattern as CableId, for the temperature chamber id.
        /// </summary>
        public string TempChamberId
        {
            get
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return Resources.Resources.TXT_NONE1;
                return testOrderId.TempChamberId;
            }
            set
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null || value == null)
                    return;
                if (!testOrderId.TempChamberId.Equals(value))
                {
                    activeTestOrder = DataContext.ChangeTestOrderProperty(testOrderId, value, TestOrderProperty.TempChamberId);
                    OnPropertyChanged("TempChamberId");
                }
            }
        }

        /// <summary>
        /// Same pattern as CableId; without an order the getter returns null rather than the none
        /// text.
        /// </summary>
        public string VibrationAxis
        {
            get
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return null;
                return testOrderId.VibrationAxis;
            }
            set
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null || value == null)
                    return;
                if (!testOrderId.VibrationAxis.Equals(value))
                {
                    // Do not change order (no change of order id)
                    activeTestOrder = DataContext.ChangeTestOrderProperty(testOrderId, value, TestOrderProperty.VibrationAxis);
                    OnPropertyChanged("VibrationAxis");
                }
            }
        }

        /// <summary>
        /// Runtime is stored on the order in whole seconds, so fractions are dropped and
        /// assignments within the same second change nothing.
        /// </summary>
        public TimeSpan TotalRuntime
        {
            get
            {
                var testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return new TimeSpan();
                return TimeSpan.FromSeconds(testOrderId.CurrentRuntime);
            }
            set
            {
                var testOrderId = ActiveTestOrder;
                if (testOrderId.CurrentRuntime != (long)value.TotalSeconds)
                {
                    testOrderId.CurrentRuntime = (long)value.TotalSeconds;
                    OnPropertyChanged("TotalRuntime");
                    OnPropertyChanged("CombinedTimeAndCycles");
                    OnPropertyChanged("CombinedTimeCyclesErrorsStatus");

                    if (TestStationState == TestStationState.RUNNING)
                    {
                        // A MaxRuntime of 0 disables the check. With 3600 the first assignment of
                        // 3601 s or more while RUNNING marks the limit and stops, and also
                        // terminates when the flag is exactly Terminate.
                        if (TestGroup.MaxRuntime > 0 && testOrderId.CurrentRuntime > TestGroup.MaxRuntime)
                        {
                            // Set before Stop so OnExecutionError ignores the errors the stop may
                            // cause and OnStationStopped writes the runtime message.
                            _maxRuntimeReached = true;

                            Stop();

                            if (GlobalConfig.MainConfig.Flags.MaxRuntimeStopBehaviour == "Terminate")
                            {
                                Terminate();
                            }
                        }
                        else
                        {
                            _maxRuntimeReached = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Time since the current step started; not stored anywhere.
        /// </summary>
        public TimeSpan StepTime
        {
            get
            {
                return DateTime.Now - _stepTime;
            }
        }

        /// <summary>
        /// Electrical runtime in whole seconds on the active order.
        /// </summary>
        public TimeSpan ElectricRuntime
        {
            get
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return new TimeSpan();
                return TimeSpan.FromSeconds(testOrderId.ElectricalRuntime);
            }
            set
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId.ElectricalRuntime != (long)value.TotalSeconds)
                {
                    testOrderId.ElectricalRuntime = (long)value.TotalSeconds;
                    OnPropertyChanged("ElectricRuntime");
                }
            }
        }

        /// <summary>
        /// Cycles are stored as long on the order and shown as UInt32, so the getter keeps only the
        /// lower 32 bits.
        /// </summary>
        public UInt32 Cycles
        {
            get
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId == null)
                    return 0;
                return (UInt32)testOrderId.Cycles;
            }
            set
            {
                TestOrder testOrderId = ActiveTestOrder;
                if (testOrderId.Cycles != value)
                {
                    testOrderId.Cycles = (long)value;
                    OnPropertyChanged("Cycles");
                    OnPropertyChanged("CombinedTimeAndCycles");
                    OnPropertyChanged("CombinedTimeCyclesErrorsStatus");
                }
            }
        }

        /// <summary>
        /// SpecialMode shows hours with two decimals and dots for commas; otherwise hours are not
        /// wrapped at 24. 90061 s and 7 cycles give "25:01:01 h | 7" or "25.02 h | 7".
        /// </summary>
        public string CombinedTimeAndCycles
        {
            get
            {
                if (GlobalConfig.MainConfig.Flags.SpecialMode == true)
                {
                    return string.Format("{0:N2} h | {1}", this.TotalRuntime.TotalHours, this.Cycles).Replace(',', '.');
                }
                else
                    return string.Format("{0:D2}:{1:D2}:{2:D2} h | {3}", (int)this.TotalRuntime.TotalHours, this.TotalRuntime.Minutes, this.TotalRuntime.Seconds, this.Cycles);
            }
            // Parses text in either display format back into cycles and runtime; text without a
            // '|' or an 'h' throws.
            set
            {
                if (value != null)
                {
                    string time = GetTime(value);
                    this.Cycles = GetCycles(value);
                    if (this.IsContiModeTimeFormat(time))
                    {
                        this.TotalRuntime = this.ParseContiModeTime(time);
                    }
                    else
                    {
                        this.TotalRuntime = this.ParseNormalTimeMode(time);
                    }
                }
            }
        }

        /// <summary>
        /// Adds total and temporary error entry counts, e.g. "25:01:01 h | 7 | 3(1)".
        /// </summary>
        public string CombinedTimeCyclesErrorsStatus
        {
            get
            {
                if (IsInDesignMode)
                    return "03:14:15 | 13 | 0 (0)";


                if (GlobalConfig.MainConfig.Flags.SpecialMode == true)
                    return string.Format("{0:N2} h | {1} | {2}({3})", this.TotalRuntime.TotalHours, this.Cycles, this.NumberTotalErrorItems, this.NumberTempErrorItems).Replace(',', '.');

                else
                    return string.Format("{0:D2}:{1:D2}:{2:D2} h | {3} | {4}({5})", (int)this.TotalRuntime.TotalHours, this.TotalRuntime.Minutes, this.TotalRuntime.Seconds, this.Cycles, this.NumberTotalErrorItems, this.NumberTempErrorItems);
            }
        }

        /// <summary>
        /// Takes the part after the first '|'; Convert.ToUInt32 accepts the surrounding spaces of "
        /// 7".
        /// </summary>
        private UInt32 GetCycles(string value)
        {
            var split = value.Split('|');

            return Convert.ToUInt32(split[1]);
        }

        /// <summary>
        /// Cuts the first part at the 'h', so "25:01:01 h " becomes "25:01:01 " with the trailing
        /// space.
        /// </summary>
        private string GetTime(string value)
        {
            var split = value.Split('|');
            var timeString = split[0];

            return timeString.Remove(timeString.IndexOf('h'));
        }

        /// <summary>
        /// Fewer than three colon-separated parts means decimal hours, as in "25.02 ".
        /// </summary>
        private bool IsContiModeTimeFormat(string time)
        {
            return time.Split(':').Count() < 3;
        }

        private TimeSpan ParseContiModeTime(string value)
        {
            if (GlobalConfig.MainConfig.GuiSettings.Language.Equals("de"))
                value = value.Replace('.', ',');
            else
                value = value.Replace(',', '.');

            double valueDouble = Convert.ToDouble(value);

            int hours = (int)valueDouble;
            int minutes = (int)((valueDouble * 60) % 60);
            int seconds = (int)((valueDouble * 60 * 60) % 60);

            return new TimeSpan(hours, minutes, seconds);
        }

        /// <summary>
        /// Example: "25:01:01" gives 1 day, 1 hour, 1 minute and 1 second, the same span as 25
        /// hours.
        /// </summary>
        private TimeSpan ParseNormalTimeMode(string value)
        {
            var timeArray = value.Split(':');
            var totalHours = Convert.ToInt32(timeArray[0]);
            var minutes = Convert.ToInt32(timeArray[1]);
            var seconds = Convert.ToInt32(timeArray[2]);

            var days = totalHours / 24;
            var hours = totalHours % 24;

            return new TimeSpan(days, hours, minutes, seconds);
        }

        /// <summary>
        /// Always announces the value and the combined text, even when unchanged.
        /// </summary>
        public int NumberTotalErrorItems
        {
            get
            {
                return numberErrorsTotalCount;
            }
            set
            {
                numberErrorsTotalCount = value;
                OnPropertyChanged("NumberTotalErrorItems");
                OnPropertyChanged("CombinedTimeCyclesErrorsStatus");
            }
        }

        public int NumberTempErrorItems
        {
            get
            {
                return numberErrorsTempCount;
            }
            set
            {
                numberErrorsTempCount = value;
                OnPropertyChanged("NumberTempErrorItems");
                OnPropertyChanged("CombinedTimeCyclesErrorsStatus");
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Only set inside this class: by Update, UpdateOperationModeParameters and the TCC setter.
        /// </summary>
        public string OperationMode
        {
            get { return operationMode; }
            private set
            {
                if (operationMode != value)
                {
                    operationMode = value;
                    OnPropertyChanged("OperationMode");
                }
            }
        }

        /// <summary>
        /// Stores the raw value and masks it with the test group's TccMask; only a change of the
        /// masked value counts. With mask 0x0F, raw 0x13 to 0x23 leaves the mask result 0x3 and
        /// does nothing more.
        /// </summary>
        public ulong TCC
        {
            get { return unmaskedTccValue; }
            set
            {
                if (unmaskedTccValue != value)
                {
                    SetProperty(ref unmaskedTccValue, value);

                    var newMaskedTcc = unmaskedTccValue & (ulong)TestGroup.TccMask;
                    var maskedTcc = MaskedTCC;
                    if (newMaskedTcc != maskedTcc)
                    {
                        MaskedTCC = newMaskedTcc;
                        AddLogToHistoryQueue(Resources.Resources.TXT_TCC_CHANGE, HistoryInfoCategory.OperationModeChanged, true);
                        // While RUNNING the test plan is asked to apply the change and the pending
                        // TCC text stays until OnExecutionTccValue; otherwise the mode is looked
                        // up at once with a fresh context.
                        if (TestStationState == TestStationState.RUNNING)
                        {
                            PendingActionStatus = Resources.Resources.TXT_TCC_REQ;
                            var testExecParams = new TestExecParam[]
                            {
                                new TestExecParam() { Name = "LTT.Station.TccChange", Value = true, Type = TestExecParamType.BOOL }
                            };
                            TestExec.SetParameters(testExecParams, TestStationIndex, ParameterLocation.RV);
                        }
                        else
                        {
                            using (RENDANOR.LTT.Model.EF.LttConfigModel configReader = new RENDANOR.LTT.Model.EF.LttConfigModel())
                            {
                                OperationMode = configReader.GetOperationMode(TestStationIndex, unmaskedTccValue);
                            }
                        }
                    }
                }
            }
        }

        public ulong MaskedTCC
        {
            get { return maskedTCC; }
            set
            {
                SetProperty(ref maskedTCC, value);
            }
        }

        /// <summary>
        /// The test plan's voltage wins while non-zero; otherwise the first power supply value of
        /// the test group, or 0 without a test group view model or values.
        /// </summary>
        public double Voltage
        {
            get
            {
                if (customDutVoltage != 0)
                {
                    return customDutVoltage;
                }
                else
                {
                    if (TestGroupVM == null)
                        return 0;
                    return TestGroupVM.PsVoltages.Select(x => x.Value).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// First temperature value of the test group view model, or 0.
        /// </summary>
        public double Temperature
        {
            get
            {
                if (TestGroupVM == null)
                    return 0;
                return TestGroupVM.TempValues.Select(x => x.Value).FirstOrDefault();
            }
        }

        /// <summary>
        /// First humidity value of the test group view model, or 0.
        /// </summary>
        public double Humidity
        {
            get
            {
                if (TestGroupVM == null)
                    return 0;
                return TestGroupVM.HumValues.Select(x => x.Value).FirstOrDefault();
            }
        }

        /// <summary>
        /// Set by OnExecutionError and cleared by ResetErrorState.
        /// </summary>
        public int CurrentErrorCode
        {
            get;
            private set;
        }

        public string CurrentErrMsg
        {
            get;
            private set;
        }

        public string ToolTip
        {
            get
            {
                return toolTip;
            }
            private set
            {
                toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        public string PendingActionStatus
        {
            get
            {
                return pendingActionStatus;
            }
            private set
            {
                if (pendingActionStatus != value)
                {
                    pendingActionStatus = value;
                    OnPropertyChanged("PendingActionStatus");
                }
            }
        }

        /// <summary>
        /// Every assignment, even of the same text, copies the old text into previousStatus, which
        /// OnExecutionStatusMessage and OnRestorePreviousStatus read.
        /// </summary>
        public string StationStatus
        {
            get
            {
                return stationStatus;
            }
            private set
            {
                previousStatus = stationStatus;
                SetProperty(ref stationStatus, value);
            }
        }

        public ObservableCollection<TestStationRuntimeValue> RuntimeValues
        {
            get
            {
                return _runtimeValues;
            }
        }

        /// <summary>
        /// Shows OFF in design mode, when STOPPED or when colours are disabled; otherwise the value
        /// set by RefreshErrorStatus or the FAILURE_PREV updates.
        /// </summary>
        public ErrorStatusState ErrorStatus
        {
            get
            {
                if (IsInDesignMode)
                    return ErrorStatusState.OFF;
                if (TestStationState == TestStationState.STOPPED)
                {
                    return ErrorStatusState.OFF;
                }
                if (!GlobalConfig.MainConfig.Flags.ShowErrorStatusColors)
                    return ErrorStatusState.OFF;
                else
                    return errorStatus;
            }
            private set
            {
                if (errorStatus != value)
                {
                    errorStatus = value;
                    OnPropertyChanged("ErrorStatus");
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by RefreshDutErrors; may hold duplicate numbers, of which the lookup
        /// keeps the first.
        /// </summary>
        public ObservableCollection<DutErrorViewModel> DutErrorData
        {
            get;
            set;
        }

        public Dictionary<int, DutErrorViewModel> DutErrorDataLookup { get; set; }

        public ObservableCollection<DutErrorTriggerViewModel> DutErrorTriggerConfig { get; private set; }

        public System.Collections.ObjectModel.Collection<IUiCommand> TestStationContextMenuCommands
        {
            get;
            private set;
        }

        /// <summary>
        /// The configured width string is parsed with the invariant culture, so a dot is its
        /// decimal separator.
        /// </summary>
        public double DisplayWidth
        {
            get
            {
                if (IsInDesignMode)
                    return _designTimeWidth;
                return Convert.ToDouble(GlobalConfig.MainConfig.GuiSettings.TestStationDisplayWidth, CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        /// <summary>
        /// Name column gets half of one column's width; with width 300 and 3 columns full it is 50,
        /// with fewer values than columns 150.
        /// </summary>
        public double RunTimeValueNameMaxWidth
        {
            get
            {
                int numColumns = GlobalConfig.MainConfig.GuiSettings.NumColumnsForRuntimeValues;
                if (RuntimeValues.Count >= numColumns)
                {
                    return (DisplayWidth / numColumns) * 0.5;
                }
                else
                {
                    return DisplayWidth * 0.5;
                }
            }
        }

        /// <summary>
        /// Value column gets a quarter of one column's width: 25 for width 300 and 3 full columns,
        /// 75 otherwise.
        /// </summary>
        public double RunTimeValueMaxWidth
        {
            get
            {
                int numColumns = GlobalConfig.MainConfig.GuiSettings.NumColumnsForRuntimeValues;
                if (RuntimeValues.Count >= numColumns)
                {
                    return (DisplayWidth / numColumns) * 0.25;
                }
                else
                {
                    return DisplayWidth * 0.25;
                }
            }
        }

        /// <summary>
        /// Unit column gets the same quarter as the value column.
        /// </summary>
        public double RunTimeValueUnitMaxWidth
        {
            get
            {
                int numColumns = GlobalConfig.MainConfig.GuiSettings.NumColumnsForRuntimeValues;
                if (RuntimeValues.Count >= numColumns)
                {
                    return (DisplayWidth / numColumns) * 0.25;
                }
                else
                {
                    return DisplayWidth * 0.25;
                }
            }
        }

        /// <summary>
        /// Turning the mode active restarts the electrical measurement from the stored value, so
        /// inactive time is not counted: after 100 s and 60 s inactive, counting resumes from 100
        /// s.
        /// </summary>
        private bool _isActiveOM
        {
            get
            {
                return __isActiveOM;
            }
            set
            {
                if (__isActiveOM != value)
                {
                    __isActiveOM = value;
                    if (value)
                    {
                        _startTimeElectrical = DateTime.Now;
                        _previousElectricalRuntime = ElectricRuntime;
                    }
                }
            }
        }

        #endregion properties

        #region privates

        private string operationMode = String.Empty;

        private double runtimeValuesViewRefreshDelay = 1000d;

        /// <summary>
        /// The lock guards clearing and the snapshot in GetRuntimeValue.
        /// </summary>
        private volatile ObservableCollection<TestStationRuntimeValue> _runtimeValues = new ObservableCollection<TestStationRuntimeValue>();
        private readonly object _runtimeValuesLock = new object();

        private string pendingActionStatus = String.Empty;
        private string previousStatus = String.Empty;
        private string stationStatus = String.Empty;

        private double _designTimeWidth = 300;

        /// <summary>
        /// Cleared after the first Update that finds a valid order, so DUT errors are synchronised
        /// with the DUT type only once.
        /// </summary>
        private bool _firstTime = true;
        /// <summary>
        /// DispatcherTimer binds to the dispatcher of the thread that creates it, so the runtime
        /// and save ticks run on that thread.
        /// </summary>
        private DispatcherTimer _totalRuntimeTimer = new DispatcherTimer(
            DispatcherPriority.Normal
        );
        private DispatcherTimer _modelSaveTimer = new DispatcherTimer();
        /// <summary>
        /// Starts active, so electrical runtime counts until UpdateOperationModeParameters decides
        /// otherwise.
        /// </summary>
        private bool __isActiveOM = true;

        #endregion privates
    }
}
