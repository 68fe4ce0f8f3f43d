/*
 * Drives a TestStand engine for a multi-socket test station. It loads a sequence file, starts one
 * controller execution of the process model's main entry point, and turns the UI messages posted
 * by that controller and its socket executions into .NET events, most of them marshalled to the
 * WPF dispatcher thread. Load, unload and shutdown run on a BackgroundWorker that first terminates
 * all executions and then waits on two ManualResetEvents, which the message handlers set when
 * sockets report ready or the last execution ends. Each socket's state is a number in the
 * TemporaryGlobals array LTT.StationStates: Start, Stop, Enable and Terminate write it and the
 * handlers check it, while testExecutions and execId2SocketIdx tie execution IDs to zero-based
 * socket indexes. Scanning a loaded file also synchronises opmode, DUT-type and group settings
 * into the LttConfigModel database.
 */
using RENDANOR.Common;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using TestStand = NationalInstruments.TestStand.Interop.API;
using TestStandUI = NationalInstruments.TestStand.Interop.UI.Ax;
using NationalInstruments.TestStand.Utility;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.TS;
using Execution = NationalInstruments.TestStand.Interop.API.Execution;
using NLog;

namespace RENDANOR.LTT.Services.TestExecution
{
    /// <summary>
    /// Implements ITestExecController on top of the TestStand ActiveX application manager. One
    /// instance owns the engine, the loaded sequence file and the single controller execution, so
    /// every handler below reads and writes the same shared fields.
    /// </summary>
    public class TsController : ITestExecController
    {
        /// <summary>
        /// UiMsg2String treats message ids at or above this value as application-defined, so every
        /// UserMsgCodes member must stay at or above it, while TestStand's own UI message codes lie
        /// below it.
        /// </summary>
        public const int USER_MESSAGE_BASE = 10000;
        private const int MAX_EXECUTIONS = 50;

        #region constants

        // name of the controller's main entry point
        private const string MODEL_ENTRY_POINT_NAME = "LTT Main";

        // name of the controller's socket entry point
        private const string SOCKET_ENTRY_POINT_NAME = "LTT Test Socket";

        // name of the execution model file
        private const string PROC_MODEL_NAME = "LTT Model.seq";

        // name of user messages sent from LabVIEW
        public enum UserMsgCodes
        {
            /// <summary>
            /// TestStandMessageHandler matches each member against the numeric event code of an
            /// incoming UI message, so the sequences that post these messages must use the same
            /// numbers. The first member is tied to USER_MESSAGE_BASE (10000); the rest are spelled
            /// out literally.
            /// </summary>
            UIMsg_StationReady = USER_MESSAGE_BASE,
            UIMsg_StationStarted = 10001,
            UIMsg_StationStopped = 10002,
            UIMsg_StationRuntime = 10003,
            UIMsg_Status = 10010,
            UIMsg_TestResult = 10020,
            UIMsg_Log = 10030,
            UIMsg_RuntimeValue = 10040,
            UIMsg_CycleFinished = 10050,
            UIMsg_TccValue = 10060,
            UIMsg_HwValue = 10070,
            UIMsg_DutVoltage = 10080,
            UIMsg_ResetRuntimeValues = 10090,
            UIMsg_RestorePreviousStatus = 10100,
        }

        // name of the inactive parameter
        public const string OM_INACTIVE_PARAM_NAME = "IsInactive";

        #region station global property names

        /// <summary>
        /// ContinueLoading reads this station global at the end of a load and overwrites it with
        /// the configured MesSy version, committing to disk, when the two differ. It is only
        /// touched when it already exists.
        /// </summary>
        public const string PROP_SG_MESSY_VERSION = "LTT.MESSY.VERSION";

        #endregion station global property names

        #region sequence names

        // name of the fixture control entry point
        public const string SEQ_ENTRY_POINT_NAME = "MainSequence";

        // name of the opmode fallback sequence
        public const string SEQ_OM_FALLBACK_NAME = "OPMODE Fallback";

        // name of the socket restart sequence
        public const string SEQ_SOCK_RESTART = "LTT Restart TestSocket";

        // name of the power supply control sequence
        public const string SEQ_PS_CONTROL = "LTT PS Control";

        // name of the thermal control sequence
        public const string SEQ_TS_CONTROL = "LTT TS Control";

        // name of the message send trigger sequence
        public const string SEQ_RAISE_TRIGGER = "LTT MesSy Raise Trigger";

        // name of the red lamp sequence
        public const string SEQ_RED_LAMP = "LTT MesSy Set Red Lamp";

        // name of the live values sequence
        public const string SEQ_LIVE_VALUES = "LTT MesSy Show Live Values";

        // name of the hardware panel show/hide sequence
        public const string SEQ_SHOW_HW_PANEL = "LTT Mod Show/Hide";

        #endregion sequence names

        #region sequence file global and global property names

        // Group property names
        public const string PROP_FG_MESSY_Bus = "MesSy.V1.Bus";

        public const string PROP_FG_MESSY_Slot = "MesSy.V1.Slot";
        public const string PROP_FG_MESSY_Station = "MesSy.StationID";
        public const string PROP_FG_Station = "LTT.CFG.TestStation";
        public const string PROP_FG_StationDisplayIndex = "LTT.CFG.TestStationDisplayIndex";
        public const string PROP_FG_StationIndex = "LTT.CFG.TestStationIndex";
        public const string PROP_FG_DutName = "LTT.CFG.DutName";
        public const string PROP_FG_DutType = "LTT.CFG.DutType";
        public const string PROP_FG_Group = "LTT.CFG.Group";
        public const string PROP_FG_OrderName = "LTT.CFG.OrderName";
        public const string PROP_FG_QualName = "LTT.CFG.QualName";
        public const string PROP_FG_OM_PREFIX = "LTT.OM";
        public const string PROP_FG_DT_PREFIX = "LTT.DT";
        public const string PROP_FG_GRP_CFG_PREFIX = "LTT.GRP_CFG";
        public const string PROP_FG_RUNTIME = "LTT.RV.Runtime"; // seconds
        public const string PROP_FG_CYCLES = "LTT.RV.Cycles";
        public const string PROP_FG_TCC_VALUE = "LTT.RV.HW.TCC";

        #endregion sequence file global and global property names

        #endregion constants

        #region enumerations

        // type of long-running async operation we're working on
        private enum AsyncOperationType
        {
            /// <summary>
            /// StartAsyncOperation refuses a new operation until TestStandAsyncOperationDone has
            /// reset this field to NONE. Message handlers consult it too: HandleEndExecution
            /// recreates the controller, and HandleError unloads the plan, only while it is NONE.
            /// </summary>
            NONE,
            ASYNC_LOAD,
            ASYNC_UNLOAD,
            ASYNC_SHUTDOWN
        };

        // state of single test station used internally
        private enum StationState
        {
            /// <summary>
            /// The numeric values, INVALID 0 up to TERMINATED 5, are what gets written into the
            /// TemporaryGlobals array LTT.StationStates, so member order is part of what the
            /// sequences reading that array see. This class writes STOPPED, START_REQUESTED,
            /// STOP_REQUESTED and TERMINATED itself. It never writes RUNNING; HandleStationStarted
            /// only checks that the array already holds it.
            /// </summary>
            INVALID,
            STOPPED,
            START_REQUESTED,
            RUNNING,
            STOP_REQUESTED,
            TERMINATED
        };

        #endregion enumerations

        #region private fields

        // underlying logger instance
        private Logger logger;

        // type of currently running async operation
        private volatile AsyncOperationType CurrentAsyncOperation;

        // objects for access to TestStand
        private TestStandUI.AxApplicationMgr tsAppManager = null;

        /// <summary>
        /// tsEngine comes from tsAppManager in the constructor and is cleared only in
        /// AppManagerShutdownFinished, and IsInitialized requires both. tsSeqFile is the test plan
        /// opened in ContinueLoading and cleared again in UnloadSequenceFile.
        /// </summary>
        private TestStand.Engine tsEngine = null;
        private TestStand.SequenceFile tsSeqFile = null;
        /// <summary>
        /// The process model file reported by the loaded test plan. ScanSequenceFile sets it and
        /// verifies that it contains the controller entry point, and both CreateControllerExecution
        /// and Execute run sequences from it.
        /// </summary>
        private TestStand.SequenceFile tsProcModSeqFile = null;

        // the current TestStand execution
        private TestStand.Execution tsMainExecution = null;

        // manual events used to sync with TestStand
        private volatile ManualResetEvent AllExecutionsLoaded = new ManualResetEvent(false);

        /// <summary>
        /// AllExecutionsLoaded is reset before the controller execution is created, and
        /// HandleStationReady sets it once every valid socket is STOPPED, which releases the wait
        /// in ContinueLoading. NoExecutionsRunning is reset at the start of every async operation
        /// and set by CheckExecutionsAreRunning when the execution counter reaches zero, which
        /// releases the wait in TestStandAsyncOperation.
        /// </summary>
        private volatile ManualResetEvent NoExecutionsRunning = new ManualResetEvent(false);

        // list of running executions
        private volatile List<TestExecutionInfo> testExecutions = new List<TestExecutionInfo>();

        // property object containing the test station states
        private TestStand.PropertyObject tsStationStates = null;

        // path of loaded sequence file
        private string currentSequenceFilePath = "";

        // first runtime error message during loading
        private string firstRuntimeErrorMsgDuringLoad = "";

        // number of test sockets the test plan should have
        private int numTestSockets = 0;

        // an array of valid test socket indizes
        private int[] validSocketIndizes;

        // number of running executions
        private volatile int executionCounter = 0;

        // used to extract step index from step identifier string
        // example: [0] SW1 polarity check
        private Regex stepNameRegEx = new Regex(@"\[(\d+)\] (.+)");

        // execution id to socket index mapping
        private Dictionary<int, int> execId2SocketIdx = new Dictionary<int, int>();

        private List<string> opModesWoOpModeParams = new List<string>();
        private List<string> opModeParamsWoOpModes = new List<string>();

        #endregion private fields

        #region events

        // event triggered when conversion of sequence file started
        public event EventHandler<TestConverterEventArgs> SequenceFileConversionStarted;

        /// <summary>
        /// Most raisers below follow this pattern. The delegate is copied first, so an unsubscribe
        /// between the null test and the call cannot null it. When a WPF application exists and the
        /// caller is off its dispatcher thread, Dispatcher.Invoke runs the handlers synchronously
        /// there, so the TestStand callback waits for every subscriber. Otherwise the handlers run
        /// directly on the calling thread.
        /// </summary>
        private void OnSequenceFileConversionStarted(string progressbarText)
        {
            var handler = SequenceFileConversionStarted;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestConverterEventArgs() { ProgressBarText = progressbarText });
                }
                else
                {
                    handler(this, new TestConverterEventArgs() { ProgressBarText = progressbarText });
                }
            }
        }

        // event triggered when conversion of sequence file finished
        public event EventHandler SequenceFileConversionFinished;

        private void OnSequenceFileConversionFinished()
        {
            var handler = SequenceFileConversionFinished;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new EventArgs());
                }
                else
                {
                    handler(this, new EventArgs());
                }
            }
        }

        // event triggered when TestStand sends us a message
        public event EventHandler<TestExecMessageData> MessageReceived;

        /// <summary>
        /// Called from the finally block of TestStandMessageHandler for every UI message, including
        /// those that no switch case matched or whose handler threw. The socket lookup uses
        /// execId2SocketIdx, which only AddExecution fills.
        /// </summary>
        private void OnMessageReceived(int msgId, string msg, int execId, string execName, double numericData, string stringData)
        {
            var handler = MessageReceived;

            if (handler != null)
            {
                int socketIndex;
                // A registered execution reports a one-based station index; for example, an
                // execution mapped to socket 2 yields TestStationIndex 3. Executions never passed
                // to AddExecution report -1.
                bool knownExecution = execId2SocketIdx.TryGetValue(execId, out socketIndex);

                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {

                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this,
                        new TestExecMessageData
                        {
                            Time = DateTime.Now,
                            MsgId = msgId,
                            MsgName = msg,
                            TestStationIndex = knownExecution ? socketIndex + 1 : -1,
                            ExecId = execId,
                            ExecName = execName,
                            NumericData = numericData,
                            StringData = stringData
                        });
                }
                else
                {
                    handler(this,
                        new TestExecMessageData
                        {
                            Time = DateTime.Now,
                            MsgId = msgId,
                            MsgName = msg,
                            TestStationIndex = knownExecution ? socketIndex + 1 : -1,
                            ExecId = execId,
                            ExecName = execName,
                            NumericData = numericData,
                            StringData = stringData
                        });
                }
            }
        }

        // event received when a test station has been started
        public event EventHandler<TestExecEventData> StationStarted;

        private void OnStationStarted(int socketIndex)
        {
            var handler = StationStarted;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData() { SocketIndex = socketIndex });
                }
                else
                {
                    handler(this, new TestExecEventData() { SocketIndex = socketIndex });
                }
            }
        }

        // event received when a test station is ready
        public event EventHandler<TestExecEventData> StationReady;

        private void OnStationReady(int socketIndex)
        {
            var handler = StationReady;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData() { SocketIndex = socketIndex });
                }
                else
                {
                    handler(this, new TestExecEventData() { SocketIndex = socketIndex });
                }
            }
        }

        // event received when a test station has been stopped
        public event EventHandler<TestExecEventData> StationStopped;

        private void OnStationStopped(int socketIndex)
        {
            var handler = StationStopped;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData() { SocketIndex = socketIndex });
                }
                else
                {
                    handler(this, new TestExecEventData() { SocketIndex = socketIndex });
                }
            }
        }

        // event received when a test station's runtime mode changed
        public event EventHandler<TestExecEventData> StationRuntimeEnabled;

        private void OnStationRuntimeEnabled(int socketIndex, bool flag)
        {
            var handler = StationRuntimeEnabled;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData() { SocketIndex = socketIndex, BoolFlag = flag });
                }
                else
                {
                    handler(this, new TestExecEventData() { SocketIndex = socketIndex, BoolFlag = flag });
                }
            }
        }

        // event received when an error occured on a test station
        public event EventHandler<TestExecEventData> ExecutionError;

        /// <summary>
        /// Raised both for TestStand runtime errors (TS_ERROR from HandleError) and for exceptions
        /// thrown by this class's own message handlers (HANDLER_ERROR from HandleException), so
        /// subscribers can tell the two sources apart.
        /// </summary>
        private void OnExecutionError(int socketIndex, TestStep step, TestExecErrorType type)
        {
            var handler = ExecutionError;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        Step = step,
                        ErrorType = type
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        Step = step,
                        ErrorType = type
                    });
                }
            }
        }

        // event received when a test station sent a status message
        public event EventHandler<TestExecEventData> StationStatusMessage;

        private void OnStationStatusMessage(int socketIndex, string message)
        {
            var handler = StationStatusMessage;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        StatusMessage = message
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        StatusMessage = message
                    });
                }
            }
        }

        // event received when a runtime value has been received
        public event EventHandler<TestExecEventData> StationRuntimeValue;

        private void OnStationRuntimeValue(int socketIndex, string name, string value, string unit)
        {
            var handler = StationRuntimeValue;

            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this,
                        new TestExecEventData()
                        {
                            SocketIndex = socketIndex,
                            RuntimeValue = new RuntimeValue()
                            {
                                Name = name,
                                Value = value,
                                Unit = unit
                            }
                        });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        RuntimeValue = new RuntimeValue()
                        {
                            Name = name,
                            Value = value,
                            Unit = unit
                        }
                    });
                }
            }
        }

        // event received when to reset all runtime values
        public event EventHandler<TestExecEventData> ResetRuntimeValues;

        /// <summary>
        /// Unlike most raisers in this class, this one and OnRestorePreviousStatus invoke
        /// subscribers directly on the calling thread, with no dispatcher marshalling.
        /// </summary>
        private void OnResetRuntimeValue(int socketIndex)
        {
            ResetRuntimeValues?.Invoke(this, new TestExecEventData()
            {
                SocketIndex = socketIndex,
            });
        }

        // event received to restore station status from previous entry
        public event EventHandler<TestExecEventData> RestorePreviousStatus;

        private void OnRestorePreviousStatus(int socketIndex)
        {
            RestorePreviousStatus?.Invoke(this, new TestExecEventData()
            {
                SocketIndex = socketIndex,
            });
        }

        // event received when a dut voltage has been measured
        public event EventHandler<TestExecEventData> StationDutVoltage;

        private void OnStationDutVoltage(int socketIndex, double voltage)
        {
            var handler = StationDutVoltage;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        NumParameter = voltage
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        NumParameter = voltage
                    });
                }
            }
        }

        // event received when the station gets the status of its temperature controller
        public event EventHandler<TestExecEventData> StationTccValue;

        private void OnStationTccValue(int socketIndex, ulong tcc)
        {
            var handler = StationTccValue;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        TccValue = tcc
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        TccValue = tcc
                    });
                }
            }
        }

        // event received when the station gets the status of its HW equipment
        public event EventHandler<TestExecEventData> StationHwValue;

        /// <summary>
        /// Here index is the module index taken from the message's numeric data, and values holds
        /// every number after the error text. HandleHwValue always passes -1 as socketIndex because
        /// it only accepts messages from the controller execution.
        /// </summary>
        private void OnStationHwValue(int socketIndex, int type, int index, double[] values, int errCode, string errTxt)
        {
            var handler = StationHwValue;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        HwValue = new HwValue()
                        {
                            HwType = type,
                            ModuleIndex = index,
                            Values = values,
                            ErrorCode = errCode,
                            ErrorText = errTxt
                        }
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        HwValue = new HwValue()
                        {
                            HwType = type,
                            ModuleIndex = index,
                            Values = values,
                            ErrorCode = errCode,
                            ErrorText = errTxt
                        }
                    });
                }
            }
        }

        // event received to log info, warning or error on station lvl
        public event EventHandler<TestExecEventData> StationLogMessage;

        private void OnStationLog(int socketIndex, HistoryInfoCategory type, string logMessage)
        {
            var handler = StationLogMessage;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        StatusMessage = logMessage,
                        Category = type
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        StatusMessage = logMessage,
                        Category = type
                    });
                }
            }
        }


        // event received the station has a test result
        public event EventHandler<TestExecEventData> StationTestResult;

        private void OnStationTestResult(int socketIndex, TestResult result)
        {
            var handler = StationTestResult;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        TestResult = result
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex,
                        TestResult = result
                    });
                }
            }
        }

        // event received when test cycle of a station was executed
        public event EventHandler<TestExecEventData> StationCycleFinished;

        private void OnStationCycleFinished(int socketIndex)
        {
            var handler = StationCycleFinished;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex
                    });
                }
                else
                {
                    handler(this, new TestExecEventData()
                    {
                        SocketIndex = socketIndex
                    });
                }
            }
        }

        // event received when a test plan was loaded or unloaded
        public event EventHandler<TestExecLoadEventData> LoadUnloadFinished;

        /// <summary>
        /// Serves both directions. For ASYNC_LOAD, isLoaded is true only when the worker finished
        /// without error; ASYNC_UNLOAD always reports false together with any error that occurred.
        /// </summary>
        private void OnLoadFinished(bool isLoaded, Exception error)
        {
            var handler = LoadUnloadFinished;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecLoadEventData(isLoaded, error));
                }
                else
                {
                    handler(this, new TestExecLoadEventData(isLoaded, error));
                }
            }
        }

        // event received when an execution was terminated
        public event EventHandler<TestExecTerminationEventData> ExecutionTerminated;

        /// <summary>
        /// HandleEndExecution raises this for every registered socket execution that ends, expected
        /// or not. It fires before the state becomes TERMINATED and before the IsTerminating flag
        /// is cleared, so subscribers still see the flag as it was when the execution ended.
        /// </summary>
        private void OnExecutionTerminated(TestExecutionInfo terminatedExecution)
        {
            var handler = ExecutionTerminated;
            if (handler != null)
            {
                if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                {
                    Application.Current.Dispatcher.Invoke(handler, DispatcherPriority.Normal, this, new TestExecTerminationEventData(terminatedExecution));
                }
                else
                {
                    handler(this, new TestExecTerminationEventData(terminatedExecution));
                }
            }

        }

        // event received when TestStand reaches entry point for shutdown 
        public event EventHandler ShutdownFinished;

        #endregion events

        #region TestStand message handling

        // called when the controller execution was started
        // or a socket execution has been entered
        private void HandleStartExecution(TestStand.UIMessage uiMsg)
        {
            // Counts every execution start, controller and sockets alike. HandleEndExecution
            // decrements the same counter, and CheckExecutionsAreRunning treats zero or below as
            // nothing left running.
            executionCounter++;
            if (uiMsg.Execution.DisplayName.Contains(MODEL_ENTRY_POINT_NAME))
            {
                logger.Info("controller execution started ({0} total)", executionCounter);
            }
        }

        // called when the controller execution was ended
        // or a socket execution was left
        private void HandleEndExecution(TestStand.UIMessage uiMsg)
        {
            // Starts as true, so an ending execution without a registered socket entry, such as
            // the controller itself, is never reported as unexpected and never throws below.
            bool expected = true;

            // find out from which thread the message was sent
            int socketIndex = GetSocketIndex(uiMsg);

            // get corresponding execution info
            TestExecutionInfo execInfo = GetExecutionInfoForSocket(socketIndex);

            // Decremented before CheckExecutionsAreRunning is called further down, so that check
            // sees the new count; values below zero are clamped back to zero there.
            executionCounter--;

            if (execInfo != null)
            {
                // check if this socket ended as expected (power reset, timeout, abort, remote exit)
                if (GetStationState(socketIndex) != StationState.INVALID && execInfo.IsTerminating == false)
                {
                    // An end is unexpected when the socket had been registered (state not INVALID)
                    // and neither Terminate nor TestStandAsyncOperation had set IsTerminating. For
                    // example, a RUNNING socket whose execution ends on its own gives false, while
                    // one ended through Terminate(index) gives true.
                    expected = false;
                }

                logger.Info("execution ended {0} on socket {1} ({2} remaining)",
                    expected ? "" : "unexpectedly", execInfo.SocketIndex, executionCounter);

                if (!expected)
                {
                    logger.Info("\tunexpected reason: state={0}, terminating={1}",
                        GetStationState(socketIndex), execInfo.IsTerminating);
                }

                // notify the engine about the dropout
                OnExecutionTerminated(execInfo);

                // reset the flag
                execInfo.IsTerminating = false;

                // set state to terminated
                SetStationState(execInfo.SocketIndex, StationState.TERMINATED);

                // SRQ: dispose COM object
                ReleaseComObject(execInfo.Execution);
                // With the reference cleared, GetExecutionForSocket returns null for this socket,
                // so SetParameters and the stop flag in SetStationState skip it until a new
                // execution for the socket is registered.
                execInfo.Execution = null;
            }

            // check if there are any executions running
            // that have not been detected as terminating
            // but have in fact terminated
            CheckExecutionsAreRunning();

            // controller execution has ended is being reloaded
            if (uiMsg.Execution.DisplayName.Contains(MODEL_ENTRY_POINT_NAME))
            {
                // Only the controller's own end takes this path. While no async operation runs,
                // the controller is recreated if sockets are configured, valid indexes exist and
                // its error code is 0; in every other case the whole plan is unloaded. During a
                // load, unload or shutdown the end is expected, and nothing is restarted here.
                logger.Info("controller execution ended ({0} remaining)", executionCounter);

                // get the error code of the execution
                int errorCode = (int)uiMsg.Execution.ErrorObject.GetValNumber("Code", 0);

                // check if it is a reload
                if (CurrentAsyncOperation == AsyncOperationType.NONE)
                {
                    // is there any reason to recreate?
                    if (numTestSockets > 0 && validSocketIndizes.Length > 0 && errorCode == 0)
                    {
                        CreateControllerExecution();
                    }
                    else
                    {
                        // no execution will be started, then ...
                        Unload();
                    }
                }
            }

            // This runs after the controller handling above, so a recreated controller or a
            // started unload is already in place before the exception is thrown.
            if (!expected)
            {
                // Every socket, including socket 0, gets the STOPPED state and the StationStopped
                // event on an unexpected end.
                if (socketIndex >= 0)
                {
                    SetStationState(socketIndex, StationState.STOPPED);
                    OnStationStopped(socketIndex);
                }

                // TestStandMessageHandler catches this and passes it to HandleException, which
                // reports it and calls Terminate for the socket. The state was just set to
                // STOPPED, so Terminate returns at once, and the visible effect is the error
                // report plus a HANDLER_ERROR ExecutionError event.
                throw new CustomException(string.Format(
                    "Socket {0} terminated unexpectedly.", socketIndex), true);
            }
        }

        // called when a test station is ready
        private void HandleStationReady(TestStand.UIMessage uiMsg)
        {
            // The socket index comes from the message's numeric data, not from the execution's
            // name. This is the only place a socket execution is registered, so any message a
            // socket execution posts before StationReady makes GetSocketIndex throw.
            int socketIndex = (int)uiMsg.NumericData;

            // update the execution info
            AddExecution(uiMsg.Execution, socketIndex);

            logger.Debug("socket {0} is ready", socketIndex);

            // update the station state
            if (validSocketIndizes.Contains(socketIndex) && GetStationState(socketIndex) != StationState.START_REQUESTED)
            {
                // A socket that was already asked to start keeps its START_REQUESTED state; any
                // other valid socket becomes STOPPED, meaning ready and idle. Indexes outside
                // validSocketIndizes keep whatever state they had.
                SetStationState(socketIndex, StationState.STOPPED);
            }

            // proceed loading if all execs are loaded
            if (CurrentAsyncOperation == AsyncOperationType.ASYNC_LOAD)
            {
                // During a load, the wait in ContinueLoading is released only when every valid
                // socket reads STOPPED. A valid socket still in START_REQUESTED or INVALID does
                // not count as loaded.
                var _allLoaded = true;

                foreach (var socket in validSocketIndizes)
                {
                    if (GetStationState(socket) != StationState.STOPPED)
                    {
                        _allLoaded = false;
                    }
                }

                if (_allLoaded)
                {
                    // If validSocketIndizes is empty, the loop checks nothing, so the first
                    // StationReady received during a load sets the event.
                    AllExecutionsLoaded.Set();
                }
            }

            // notify listeners
            OnStationReady(socketIndex);

            // reset restart request
            GetExecutionInfoForSocket(socketIndex).RestartRequested = false;
        }

        // called when the station changes runmode
        private void HandleStationRuntime(TestStand.UIMessage uiMsg)
        {
            int socketIndex = (int)uiMsg.NumericData;
            // Convert.ToBoolean on a string accepts only True or False, case-insensitive and with
            // surrounding blanks allowed. Anything else throws FormatException, which
            // TestStandMessageHandler routes to HandleException.
            bool runtime = Convert.ToBoolean(uiMsg.StringData);

            OnStationRuntimeEnabled(socketIndex, runtime);
        }

        // called when a test station executed its main sequence
        private void HandleStationStarted(TestStand.UIMessage uiMsg)
        {
            // Negative results, -1 for the controller and -2 for foreign or execution-less
            // messages, are ignored, so only registered socket executions raise StationStarted.
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            logger.Info("socket {0} started", socketIndex);

            // The event fires before the state check, so listeners learn of the start even when
            // the check below throws and HandleException then terminates the socket.
            OnStationStarted(socketIndex);

            // check if the station has entered RUNNING state
            if (GetStationState(socketIndex) != StationState.RUNNING)
            {
                throw new CustomException(
                    string.Format("socket {0} state should be RUNNING but is {1}",
                    socketIndex, GetStationState(socketIndex)), false);
            }
        }

        // called when a test station left its main sequence
        // this is not the same as when the execution ends
        // the station may still execute cleanup sequences afterwards
        private void HandleStationStopped(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            logger.Info("socket {0} stopped", socketIndex);

            // As in HandleStationStarted, listeners are notified first. The socket must already be
            // STOPPED here; otherwise the thrown exception goes through HandleException, which
            // also calls Terminate for it.
            OnStationStopped(socketIndex);

            // check if station has entered STOPPED state
            if (GetStationState(socketIndex) != StationState.STOPPED)
            {
                throw new CustomException(
                    string.Format("socket {0} state should be STOPPED but is {1}",
                    socketIndex, GetStationState(socketIndex)), false);
            }
        }

        // called when a test station raised a runtime error
        private void HandleError(TestStand.UIMessage uiMsg)
        {
            // Unlike most handlers, this one accepts -1, so runtime errors in the controller
            // execution are reported too; only execution-less or foreign messages (-2) are
            // dropped.
            int socketIndex = -1;

            // test if the message is from the process model or the adapter socket
            if ((socketIndex = GetSocketIndex(uiMsg)) == -2)
                return;

            // get the step where the error occurred
            TestStep step = GetStepData(uiMsg.Thread);

            // store the first runtime error message obtained during loading
            if (CurrentAsyncOperation == AsyncOperationType.ASYNC_LOAD && string.IsNullOrEmpty(firstRuntimeErrorMsgDuringLoad))
            {
                // Only the first error of a load is kept. TestStandAsyncOperation later turns a
                // non-empty value into the worker's error, and OnLoadFinished then reports
                // isLoaded false with this message.
                firstRuntimeErrorMsgDuringLoad = step.ErrorMsg;
            }

            logger.Error("Error (code {0}) received from socket {1}:\n{2}", step.ErrorCode, socketIndex, step.ErrorMsg);

            // MesSy errors can occure during offline controller loading algorithm
            if (CurrentAsyncOperation != AsyncOperationType.NONE)
            {
                AllExecutionsLoaded.Set();
                NoExecutionsRunning.Set();
            }

            OnExecutionError(socketIndex, step, TestExecErrorType.TS_ERROR);
            // This execution is set to continue past runtime errors and is then resumed,
            // overriding the station default RTEOption_ShowDialog set in the constructor. While an
            // async operation runs, the two events set just above let the waits in ContinueLoading
            // and TestStandAsyncOperation go on instead of running into their 120 s and 60 s
            // timeouts.
            uiMsg.Execution.RTEOptionForThisExecution = TestStand.RTEOptions.RTEOption_Continue;
            uiMsg.Execution.Resume();

            // unload test plan if the error occured offline
            if (CurrentAsyncOperation == AsyncOperationType.NONE && socketIndex == -1)
            {
                // A controller error while idle unloads the whole test plan; a socket error while
                // idle only raises ExecutionError.
                Unload();
            }
        }

        // called when a test station sends a status message
        private void HandleStatusMessage(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            OnStationStatusMessage(socketIndex, uiMsg.StringData);
        }

        // called when a test station has its test result ready
        private void HandleTestResult(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            // The payload is expected as ActiveX data of type TestResult. The as cast yields null
            // for anything else, and that null is passed to listeners unchanged.
            var result = uiMsg.ActiveXData as TestResult;

            OnStationTestResult(socketIndex, result);
        }

        // called when a test station sends a log message
        private void HandleLog(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            // string format: <message>@<category-name>
            string log_msg = uiMsg.StringData;

            HistoryInfoCategory category = HistoryInfoCategory.INFO;

            // Only the last field is taken as the category, so the text may contain @ itself. For
            // example, "U=5V @ pin 3@INFO" gives the text "U=5V @ pin 3" with category INFO. A
            // message without any @ is passed on whole with category INFO.
            var msg_parts = log_msg.Split('@').ToList();

            if (msg_parts.Count >= 2)
            {
                string cat_name = msg_parts.LastOrDefault();
                msg_parts.Remove(cat_name);
                log_msg = String.Join("@", msg_parts);

                Enum.TryParse(cat_name, out category);
            }

            // notify listeners
            OnStationLog(socketIndex, category, log_msg);
        }

        // called when a test station sends a runtime status value
        private void HandleRuntimeValue(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            // string format: <val_name>@<value>@<unit>
            string rv = uiMsg.StringData;
            string name = "";
            string value = "";
            string unit = "";

            var parts = rv.Split('@');
            // Exactly three @-separated fields are required. "Cycle@12@s" gives name Cycle, value
            // 12 and unit s, all passed on as unconverted strings. "Cycle@12@" still has three
            // fields and gives an empty unit, while "Cycle@12" has two and throws.
            if (parts.Length == 3)
            {
                try
                {
                    name = parts[0];
                    value = parts[1];
                    unit = parts[2];
                }
                catch (Exception ex)
                {
                    throw new CustomException(string.Format(
                        "Socket {0} sent an invalid runtime value: '{1}'", socketIndex, rv), ex, false);
                }

                // notify listeners
                OnStationRuntimeValue(socketIndex, name, value, unit);
            }
            else
            {
                throw new CustomException(string.Format(
                    "Socket {0} sent an invalid runtime value: '{1}'", socketIndex, rv), false);
            }
        }

        // reset runtime values
        private void HandleResetRuntimeValues(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            OnResetRuntimeValue(socketIndex);
        }

        // restore previous station status
        private void HandleRestorePreviousStatus(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            OnRestorePreviousStatus(socketIndex);
        }

        // called when a test station sends a measured dut voltage
        private void HandleDutVoltage(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            try
            {
                // Parsed with the invariant culture, so the sequence must use a dot as the decimal
                // separator whatever the PC's regional settings; "13.8" becomes 13.8. Text that
                // does not parse is wrapped with the socket and the raw string.
                double voltageValue = Convert.ToDouble(uiMsg.StringData, CultureInfo.InvariantCulture.NumberFormat);

                // notify listeners
                OnStationDutVoltage(socketIndex, voltageValue);
            }
            catch (Exception ex)
            {
                throw new CustomException(string.Format(
                    "Socket {0} sent an invalid voltage value: '{1}'", socketIndex, uiMsg.StringData), ex, false);
            }
        }

        // called when a test station got its current hw values
        private void HandleHwValue(TestStand.UIMessage uiMsg)
        {
            // we only expect socket values from the process model
            if (GetSocketIndex(uiMsg) != -1)
                return;

            // Only the controller execution (-1) may send hardware values; messages from sockets
            // or foreign executions are dropped without an error.
            string hw_value = uiMsg.StringData;

            // format: <hw type>@<error code>@<error txt>@<val1>@<val2>@<val3>@...@<valn> 

            int type = 0;
            // The message's numeric data is passed on as the ModuleIndex of the HwValue, not used
            // to size the values array.
            int count = (int)uiMsg.NumericData;
            int error = 0;
            string errorTxt = "";
            var values = new List<double>();
            var ind = 0;

            // Layout is type@error@text@v1@...@vn, so at least four fields means at least one
            // value. For example, "2@@@1.5@3" splits into five fields and gives type 2, error 0
            // (an empty error field counts as 0), empty text and values [1.5, 3]. "2@0@ok" has
            // only three fields and throws below.
            var parts = hw_value.Split(new char[] { '@' }, StringSplitOptions.None);

            if (parts.Length >= 4)
            {
                try
                {
                    type = Convert.ToInt32(parts[ind++]);
                    error = (parts[ind] == string.Empty ? 0 : Convert.ToInt32(parts[ind]));
                    ind++;
                    errorTxt = parts[ind++];

                    // Runs Length - 3 times, once for each field after the error text, starting at
                    // ind 3. Values are parsed with the invariant culture, and a non-numeric value
                    // throws and is wrapped together with the raw string.
                    for (int i = 0; i < parts.Length - 4 + 1; i++)
                    {
                        values.Add(Convert.ToDouble(parts[ind++], CultureInfo.InvariantCulture.NumberFormat));
                    }
                }
                catch (Exception ex)
                {
                    throw new CustomException(string.Format(
                        "Invalid HW value received: '{0}'", hw_value), ex, false);
                }

                // notify listeners
                OnStationHwValue(-1, type, count, values.ToArray(), error, errorTxt);
            }
            else
            {
                throw new CustomException(string.Format(
                    "Invalid HW value received: '{0}'", hw_value), false);
            }
        }

        // called when a test station finished one overall cycle
        private void HandleCycleFinished(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            if ((socketIndex = GetSocketIndex(uiMsg)) < 0)
                return;

            OnStationCycleFinished(socketIndex);
        }

        // called when a test station got its current temperature
        private void HandleTccValue(TestStand.UIMessage uiMsg)
        {
            int socketIndex = -1;

            // Accepts registered sockets and the controller; a controller value is forwarded with
            // socketIndex -1.
            if ((socketIndex = GetSocketIndex(uiMsg)) == -2)
                return;

            UInt64 value = 0;
            try
            {
                // Convert.ToUInt64 rejects negative numbers, fractions and empty text. Each of
                // these becomes a CustomException quoting the raw string, which HandleException
                // then reports.
                value = Convert.ToUInt64(uiMsg.StringData);
            }
            catch (Exception ex)
            {
                throw new CustomException(string.Format(
                    "Invalid TCC value received: {0}", uiMsg.StringData), ex, false);
            }

            OnStationTccValue(socketIndex, value);
        }

        // reports an exception raised while handling a TestStand message
        // and terminates the affected socket execution
        private void HandleException(TestStand.UIMessage uiMsg, Exception ex)
        {
            // Runs inside the catch block of TestStandMessageHandler. Non-custom exceptions are
            // wrapped first, so the error service always receives a CustomException.
            if (!(ex is CustomException))
            {
                ex = new CustomException(ex.Message, ex, false);
            }

            ServiceLocator.Resolve<RENDANOR.LTT.Services.ErrorService.IErrorService>().ErrorHandler(ex);

            // The socket is looked up by execution ID. The controller, foreign executions and
            // messages without an execution all give -1, in which case the error is only reported
            // and nothing is terminated.
            int socketIndex = GetSocketForExecution(uiMsg.Execution);

            if (socketIndex != -1)
            {
                var step = new TestStep();
                step.ErrorCode = ex.HResult;
                step.ErrorMsg = string.Format("Step: {0}" + Environment.NewLine + "Sequence: {1}" + Environment.NewLine,
                    step.StepName, step.SeqName);
                step.ErrorMsg += ex.Message;

                OnExecutionError(socketIndex, step, TestExecErrorType.HANDLER_ERROR);
                // Terminate takes a one-based index, hence the + 1, and does nothing for a socket
                // that is STOPPED.
                Terminate(socketIndex + 1);
            }
        }

        #endregion TestStand message handling

        #region controller management

        // decrements reference count to TestStand object or
        // sets reference to COM object to null if counter is zero
        private void ReleaseComObject(object o)
        {
            // Marshal.ReleaseComObject decrements the runtime callable wrapper's reference count,
            // and the wrapper must not be used afterwards. Assigning null to o changes only this
            // method's parameter, which is why callers null their own variables right after the
            // call.
            if (o != null && Marshal.IsComObject(o))
            {
                Marshal.ReleaseComObject(o);
                o = null;
            }
        }

        // (re)create the controller execution from the process model
        private void CreateControllerExecution()
        {
            logger.Info("create controller execution");

            // Without this, old execution IDs would keep mapping to sockets. Sockets are
            // registered again as their StationReady messages arrive from the new controller.
            execId2SocketIdx.Clear();

            // SRQ: clean up executions if we are reloading the process model
            foreach (var ei in testExecutions)
            {
                ReleaseComObject(ei.Execution);
                ei.Execution = null;
            }
            testExecutions.Clear();

            // Runs before NewExecution, so every socket already reads INVALID when the new
            // controller's first messages arrive.
            InitStationStates();

            // execute process mode
            var options = 2;
            // Runs the controller entry point of the test plan with the process model file as its
            // model. The returned execution becomes tsMainExecution, whose foreground thread
            // IsReady checks and to which StartThread adds threads.
            tsMainExecution = tsEngine.NewExecution(tsSeqFile, MODEL_ENTRY_POINT_NAME, tsProcModSeqFile, false, options,
                Type.Missing, Type.Missing, Type.Missing);

            // keep execution traces disabled to avoid memory overflow
            tsMainExecution.TracingDisabled = true;

            logger.Info("create controller execution finished");
        }

        // create temporary global variables
        private void InitStationStates()
        {
            // Runs on every controller (re)creation, so every state goes back to INVALID.
            // GetStationState and SetStationState both go through tsStationStates, which
            // UnloadSequenceFile sets to null.
            tsEngine.TemporaryGlobals.NewSubProperty("LTT.StationStates",
                TestStand.PropertyValueTypes.PropValType_Number, true, "", 4);

            tsStationStates = tsEngine.TemporaryGlobals.GetPropertyObject("LTT.StationStates", 0);
            // The array is sized from numTestSockets, the database station count read in Load.
            // With zero sockets the array is empty and the loop below does nothing.
            tsStationStates.SetNumElements(numTestSockets, 0);

            for (int i = 0; i < numTestSockets; i++)
            {
                tsStationStates.SetValNumberByOffset(i, 0, (int)StationState.INVALID);
            }
        }

        // set the state of a test station
        private void SetStationState(int socketIndex, StationState state)
        {
            // Before the first controller execution, or after an unload, there is no state array,
            // and state changes are dropped.
            if (tsStationStates == null)
                return;

            // Indexes at or above numTestSockets are ignored without an error.
            if (socketIndex < numTestSockets)
            {
                tsStationStates.SetValNumberByOffset(socketIndex, 0, (int)state);
                logger.Debug("socket {0} is now in state {1}", socketIndex, state.ToString());

                // set stop flag
                if (state == StationState.STOP_REQUESTED)
                {
                    // Besides the array entry, a stop request sets the boolean LTT.Station.Stop in
                    // the socket execution's runtime variables. If the socket has no live
                    // execution, only the array changes.
                    var exec = GetExecutionForSocket(socketIndex);
                    if (exec != null)
                    {
                        exec.RunTimeVariables.SetValBoolean("LTT.Station.Stop", 1, true);
                        logger.Debug("stop flag for socket {0} is set", socketIndex);
                    }
                }
            }
        }

        // get the state of a test station
        private StationState GetStationState(int socketIndex)
        {
            if (tsStationStates == null)
                return StationState.INVALID;

            // States are stored as TestStand numbers and cast back. A stored number with no enum
            // member is returned as an unnamed StationState value instead of throwing.
            return (StationState)tsStationStates.GetValNumberByOffset(socketIndex, 0);
        }

        // start the restart socket sequence
        private void RestartTestSocket(int socketIndex)
        {
            // Needs a controller execution with a foreground thread. The restart sequence gets its
            // model data and plugin configuration from call-stack frame 0 of that thread, so it
            // works with the same objects the controller uses.
            if (IsReady)
            {
                int errorCode = 0;

                var mainContext = tsMainExecution.ForegroundThread.
                    GetSequenceContext(0, out errorCode);

                if (mainContext != null)
                {
                    var execInfo = GetExecutionInfoForSocket(socketIndex);

                    if (execInfo != null)
                    {
                        // get main callstack sequence context to pass data to restart seq
                        var seqName = mainContext.Sequence.Name;
                        var backgroundObj = mainContext.AsPropertyObject();
                        var modelData = backgroundObj.GetPropertyObject("Locals.ModelData", 0);
                        var pluginConfig = backgroundObj.GetPropertyObject("Locals.ModelPluginConfiguration", 0);

                        logger.Info("socket {0} restart", socketIndex);
                        // RestartRequested is set and the state forced to STOPPED before the
                        // restart sequence is launched. HandleStationReady clears RestartRequested
                        // when the socket reports ready again.
                        execInfo.RestartRequested = true;

                        SetStationState(socketIndex, StationState.STOPPED);

                        // The arguments arrive in the restart sequence as param1 to param4, as
                        // built by StartThread, and timeout 0 returns without waiting. Execute
                        // applies the single-instance check, so while a restart sequence is still
                        // running this call starts nothing.
                        Execute(SEQ_SOCK_RESTART, new object[]
                        {
                            socketIndex,
                            modelData,
                            pluginConfig,
                            tsMainExecution.ForegroundThread
                        }, 0);

                        // The wrappers obtained above are released once the restart thread has
                        // been created with them.
                        ReleaseComObject(backgroundObj);
                        ReleaseComObject(modelData);
                        ReleaseComObject(pluginConfig);
                        backgroundObj = null;
                        modelData = null;
                        pluginConfig = null;
                    }
                }

                ReleaseComObject(mainContext);
                mainContext = null;
            }
        }

        #endregion controller management

        #region sequence file handling

        // read properties from loaded sequence file
        private void ScanSequenceFile(TestStand.SequenceFile file)
        {
            logger.Info("scan sequence file");

            // All public lists are rebuilt from scratch, so a reload never mixes entries from the
            // previous file with those of the new one.
            Errors.Clear();
            ExportedLimitTestSteps.Clear();

            AvailableOpModes.Clear();
            AvailableSequences.Clear();

            opModesWoOpModeParams.Clear();
            opModeParamsWoOpModes.Clear();

            // extract all sequences and limit test steps information 
            for (int i = 0; i < tsSeqFile.NumSequences; i++)
            {
                // Visits every sequence once to fill AvailableSequences, AvailableOpModes and
                // ExportedLimitTestSteps. The opmode, parameter and group scans below depend on
                // AvailableOpModes, so this loop must finish first.
                TestStand.Sequence sequence = tsSeqFile.GetSequence(i);
                AvailableSequences.Add(sequence.Name);

                // opmode sequences belong to list AvailableOpModes
                if (!AvailableSequences[i].Equals(SEQ_OM_FALLBACK_NAME))
                {
                    // A sequence is an opmode if its name starts with any configured prefix,
                    // ignoring case; the fallback sequence is excluded even when it matches. The
                    // break keeps a name that matches several prefixes from being added twice.
                    foreach (var prefix in LttTestConfig.OPMODE_PREFIX_LIST)
                    {
                        if (AvailableSequences[i].StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                        {
                            AvailableOpModes.Add(AvailableSequences[i]);
                            break;
                        }
                    }
                }

                // extract limit test steps from the MAIN tab
                int numSteps = sequence.GetNumSteps(TestStand.StepGroups.StepGroup_Main);
                for (int ii = 0; ii < numSteps; ii++)
                {
                    TestStand.Step step = sequence.GetStep(ii, TestStand.StepGroups.StepGroup_Main);

                    // Only the Main step group is examined, and steps whose run mode is Skip are
                    // left out, so Setup, Cleanup and skipped steps never appear in
                    // ExportedLimitTestSteps.
                    if (step.GetRunModeEx(Type.Missing) == "Skip")
                        continue;

                    // The three built-in step types are matched by exact name and the two MesSy
                    // types by prefix, so types whose names extend those prefixes are exported as
                    // well.
                    if (step.StepType.Name.Equals("NumericLimitTest")     // scalar numeric limit test step
                    || (step.StepType.Name.Equals("PassFailTest"))        // scalar Boolean limit test step
                    || (step.StepType.Name.Equals("StringValueTest"))     // scalar string value test step
                    || step.StepType.Name.StartsWith("MesSyI_CAN_Communication") // custom MessyCom step
                    || step.StepType.Name.StartsWith("MesSyII_DUT_Communication") // custom MessyDUT step
                    )
                    {
                        ExportedLimitTestSteps.Add(new LimitTestStep(step));
                    }

                    ReleaseComObject(step);
                    step = null;
                }

                // release TestStand steps
                ReleaseComObject(sequence);
                sequence = null;
            }

            // check if at least one opmode sequence is there
            if (AvailableOpModes.Count() == 0)
            {
                // A plan without any opmode sequence is rejected before the process model is
                // examined, and the message lists the configured prefixes separated by commas.
                throw new CustomException(
                    string.Format(Resources.Resources.ERR_SEQ_NO_OPMODES, string.Join(",", LttTestConfig.OPMODE_PREFIX_LIST)),
                    showAsMsgBox: true);
            }

            // get path to main model file
            string type = "";
            // The model type string returned through out is not used; only the file matters.
            tsProcModSeqFile = tsSeqFile.GetModelSequenceFile(out type);

            // check if model sequence exists
            if (tsProcModSeqFile == null)
            {
                // These two checks ensure that CreateControllerExecution can later run
                // MODEL_ENTRY_POINT_NAME from tsProcModSeqFile.
                throw new CustomException(
                    string.Format(Resources.Resources.ERR_SEQ_NO_PROC_MODEL, PROC_MODEL_NAME), showAsMsgBox: true);
            }

            // check if model sequence contains entry point
            if (!CheckIfSequenceExists(tsProcModSeqFile, MODEL_ENTRY_POINT_NAME))
            {
                throw new CustomException(
                    string.Format(Resources.Resources.ERR_SEQ_NO_ENTRY_POINT, MODEL_ENTRY_POINT_NAME), showAsMsgBox: true);
            }

            // get opmode file global properties
            ScanOperationModeParameters(file);

            // get dut type file global properties
            ScanDutTypeParameters(file);

            // get opmode per group file global properties
            GetOpModePerGroupConfig(file);
        }

        private void ScanDutTypeParameters(TestStand.SequenceFile file)
        {
            // DUT-type parameters are optional. Without the LTT.DT file global nothing is
            // synchronised, and the database keeps its current entries.
            if (!file.FileGlobalsDefaultValues.Exists(PROP_FG_DT_PREFIX, 0))
            {
                return;
            }

            using (LttConfigModel model = new LttConfigModel())
            {

                // create and edit the project file properties
                var dutTypeParamContainer = file.FileGlobalsDefaultValues.GetPropertyObject(
                    PROP_FG_DT_PREFIX, 0);

                var count = dutTypeParamContainer.GetNumElements();
                for (var i = 0; i < count; i++)
                {
                    var dutTypeContainer = dutTypeParamContainer.GetPropertyObjectByOffset(i, 0);
                    // Each element of LTT.DT is a container named after a DUT type. Containers
                    // whose name matches no DutTypes row are skipped, so this scan never creates
                    // DUT types.
                    var dtFromModel = model.DutTypes.Where(x => x.Name.Equals(dutTypeContainer.Name)).FirstOrDefault();

                    var dutParamCount = dutTypeContainer.GetNumSubProperties("");
                    var dtParamsInFile = new List<TestStand.PropertyObject>();

                    // For a known DUT type, parameters missing from the database are added with
                    // the file's value, type and comment. Existing ones only get their description
                    // refreshed and keep their stored value. Afterwards, every stored parameter of
                    // that type that is absent from the file is removed.
                    if (dtFromModel != null)
                    {
                        for (var dpI = 0; dpI < dutParamCount; dpI++)
                        {
                            var dtParamInFile = dutTypeContainer.GetNthSubProperty("", dpI, 0);
                            dtParamsInFile.Add(dtParamInFile);
                            var dtParamFromModel = dtFromModel.DutTypeParameters.Where(x => x.Name.Equals(dtParamInFile.Name)).FirstOrDefault();

                            if (dtParamFromModel == null)
                            {
                                // Types other than number, string, boolean and enum throw here,
                                // which aborts the load before SaveChanges.
                                var dataType = GetModelParameterDataType(dtParamInFile.Name, dtParamInFile.Type.ValueType);
                                var valAsString = dtParamInFile.GetValVariant("", 0).ToString();
                                var dtModel = model.DutTypes.Where(x => x.Name == dutTypeContainer.Name).FirstOrDefault();

                                model.DutTypeParameters.Add(new DutTypeParameter()
                                {
                                    Name = dtParamInFile.Name,
                                    Value = valAsString,
                                    DutTypeId = dtModel.DutTypeId,
                                    Type = dataType.ToString(),
                                    Description = dtParamInFile.Comment
                                });
                            }
                            else
                            {
                                dtParamFromModel.Description = dtParamInFile.Comment;
                            }
                        }

                        //Check parameter are removed

                        foreach (var dtParam in model.DutTypeParameters.Where(x => x.DutTypeId == dtFromModel.DutTypeId).ToList())
                        {
                            if (!dtParamsInFile.Any(x => x.Name == dtParam.Name))
                            {
                                model.DutTypeParameters.Remove(dtParam);
                            }
                        }
                    }
                }
                model.SaveChanges();
            }
        }

        private void GetOpModePerGroupConfig(TestStand.SequenceFile file)
        {
            // Group names come from the database, not from the file, so file entries for groups
            // unknown to the database are ignored.
            List<String> groups = new List<string>();
            using (LttConfigModel model = new LttConfigModel())
            {
                groups = model.TestGroups.Select(x => x.Name).Distinct().ToList();
            }

            // Without a group config in the file, every group gets all opmodes. The dictionary is
            // cleared first, so a reload starts from an empty map.
            if (!file.FileGlobalsDefaultValues.Exists(PROP_FG_GRP_CFG_PREFIX, 0))
            {
                OperationModesForGroup.Clear();
                foreach (var group in groups)
                {
                    OperationModesForGroup.Add(group, AvailableOpModes.ToList());
                }
                return;
            }

            OperationModesForGroup.Clear();

            var grpConfigContainer = file.FileGlobalsDefaultValues.GetPropertyObject(
                    PROP_FG_GRP_CFG_PREFIX, 0);

            var numGroupsInFile = grpConfigContainer.GetNumElements();

            // A matching container with an OpModes list yields the names from that list that are
            // real opmodes, in file order. A matching container without OpModes, or no match at
            // all, yields every available opmode. For example, with opmodes [A, B] available and
            // the file list [B, X], the group gets [B], and an empty file list gives an empty
            // list.
            foreach (var group in groups)
            {
                var omList = new List<string>();
                var groupFound = false;
                for (var i = 0; i < numGroupsInFile; i++)
                {
                    var groupContainer = grpConfigContainer.GetPropertyObjectByOffset(i, 0);
                    if (groupContainer.Name.Equals(group))
                    {
                        omList = new List<string>();
                        if (!groupContainer.Exists("OpModes", 0))
                        {
                            break;
                        }
                        groupFound = true;
                        var omListObj = groupContainer.GetPropertyObject("OpModes", 0);
                        var numOmsInGroup = omListObj.GetNumElements();

                        for (var j = 0; j < numOmsInGroup; j++)
                        {
                            var omName = omListObj.GetValStringByOffset(j, 0);
                            if (AvailableOpModes.Contains(omName))
                            {
                                omList.Add(omName);
                            }
                        }

                        break;
                    }
                }

                if (!groupFound)
                {
                    OperationModesForGroup.Add(group, AvailableOpModes.ToList());
                }
                else
                {
                    OperationModesForGroup.Add(group, omList);
                }
            }
        }

        // get opmode parameters and add/update/remove them in the database
        private void ScanOperationModeParameters(TestStand.SequenceFile file)
        {
            // Synchronises the LTT.OM file-global containers with the database's opmode tables.
            // Each container named after an existing opmode sequence supplies that opmode's
            // parameters as subproperties. The LTT.OM global is mandatory, and a plan without it
            // fails to load.
            var opModesWithOpModeParams = new List<string>();
            var opModesWithoutParams = new List<string>();
            var paramDefinitionsWithoutOpModes = new List<string>();

            // create and edit the project file properties
            using (LttConfigModel model = new LttConfigModel())
            {
                // check the project file contains global definitions for opmode parameters
                if (!file.FileGlobalsDefaultValues.Exists(PROP_FG_OM_PREFIX, 0))
                {
                    throw new CustomException(string.Format(Resources.Resources.ERR_SEQ_FG_OPMODES, PROP_FG_OM_PREFIX), showAsMsgBox: true);
                }

                var opModeParams = file.FileGlobalsDefaultValues.GetPropertyObject(
                    PROP_FG_OM_PREFIX, 0);

                // go through available opmodes
                var count = opModeParams.GetNumElements();

                for (var i = 0; i < count; i++)
                {
                    var opModeContainer = opModeParams.GetPropertyObjectByOffset(i, 0);

                    // check the definition refers to an existing opmode
                    if (AvailableOpModes.FirstOrDefault(x => x.Equals(opModeContainer.Name)) != null)
                    {
                        // Recorded so that the pass after this loop can tell which opmodes had a
                        // parameter container.
                        opModesWithOpModeParams.Add(opModeContainer.Name);

                        // model layer is responsible to create dynamic types not existing yet
                        var opModeModel = model.InsertOperationMode(opModeContainer.Name);
                        var parametersInFile = new List<Parameter>();

                        // add/update/remove opmode parameters
                        for (var op = 0; op < opModeContainer.GetNumSubProperties(""); op++)
                        {
                            var opModeParam = opModeContainer.GetNthSubProperty("", op, 0);
                            // Each subproperty's TestStand type is mapped to a ParameterType, and
                            // unsupported types throw and stop the load.
                            var dataType = GetModelParameterDataType(opModeParam.Name, opModeParam.Type.ValueType);
                            object value = null;

                            if (dataType == ParameterType.ENUM)
                            {
                                // Enum parameters are read by name, and the comment of their type
                                // definition is copied onto the parameter. That comment is then
                                // read as the list of allowed names, separated by commas with
                                // optional blanks, for example "Low, Mid,High".
                                value = opModeParam.GetValString("", 192);
                                opModeParam.Comment = opModeParam.GetTypeDefinition("", 0).Comment;
                                var enums = new List<string>(opModeParam.Comment.Split(new[] { ", ", ",", " ," }, StringSplitOptions.None));
                                foreach (var opmparam in model.OperationModeParameters.Where(x => x.Name.Contains(opModeParam.Name)
                                                                                               && x.OperationMode.Name.Equals(opModeModel.Name)).ToList())
                                {
                                    // A stored value for this opmode is overwritten with the
                                    // file's current value when its parameter name contains the
                                    // file parameter's name and the value is not among the listed
                                    // names. This replaces stored choices that the enum no longer
                                    // offers.
                                    if (!enums.Contains(opmparam.Value))
                                    {
                                        opmparam.Value = value.ToString();
                                    }
                                }
                            }
                            else
                            {
                                value = opModeParam.GetValVariant("", 0);
                            }

                            var strValue = value.ToString();

                            // convert to string with dot as decimal separator
                            try
                            {
                                // Numbers are stored in invariant format and booleans as True or
                                // False, so stored strings do not depend on the PC's culture; 2.5
                                // is stored as "2.5" even where a comma is the decimal separator.
                                // Strings and enum names keep their ToString form.
                                switch (dataType)
                                {
                                    case ParameterType.NUMBER:
                                        double dVal = Convert.ToDouble(value);
                                        strValue = dVal.ToString(CultureInfo.InvariantCulture.NumberFormat);
                                        break;
                                    case ParameterType.BOOL:
                                        bool bVal = Convert.ToBoolean(value);
                                        strValue = bVal.ToString();
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new CustomException(string.Format(Resources.Resources.ERROR_SEQ_INVALID_PARAM,
                                    opModeParam.Name, dataType.ToString(), strValue), ex, showAsMsgBox: true);
                            }

                            parametersInFile.Add(new Parameter
                            {
                                Name = opModeParam.Name,
                                Value = strValue,
                                Description = opModeParam.Comment,
                                Type = dataType
                            });

                            ReleaseComObject(opModeParam);
                            opModeParam = null;
                        }

                        // The model layer decides how the collected parameters are merged with
                        // what the database already holds for this opmode.
                        model.SyncOpModeParametersWithTestSequence(opModeModel, parametersInFile.ToArray());
                    }
                    else
                    {
                        paramDefinitionsWithoutOpModes.Add(opModeContainer.Name);
                    }

                    ReleaseComObject(opModeContainer);
                    opModeContainer = null;
                }

                // are there opmodes without opmode parameter definitions?
                foreach (var opModeName in AvailableOpModes)
                {
                    // Opmodes in the file without a parameter container are still created in the
                    // database, but all their stored parameters are deleted.
                    if (!opModesWithOpModeParams.Contains(opModeName))
                    {
                        var opModeModel = model.InsertOperationMode(opModeName);

                        model.OperationModeParameters.RemoveRange(opModeModel.OperationModeParameters.ToList());

                        opModesWithoutParams.Add(opModeName);
                    }
                }

                foreach (var opModeEntry in model.OperationModes.ToList())
                {
                    // Database opmodes that no longer exist as sequences in the loaded file are
                    // deleted, so the table mirrors the current plan.
                    if (!AvailableOpModes.Contains(opModeEntry.Name))
                    {
                        model.OperationModes.Remove(opModeEntry);

                    }
                }

                model.SaveChanges();

                ReleaseComObject(opModeParams);
                opModeParams = null;
            }
        }

        // checks for a named sequence in the specified file
        private bool CheckIfSequenceExists(TestStand.SequenceFile file, string name)
        {
            // Compares names exactly and case-sensitively across every sequence of the given file.
            for (int i = 0; i < file.NumSequences; i++)
            {
                if (file.GetSequence(i).Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        }

        // get the data of the current step in the thread's execution
        private TestStep GetStepData(TestStand.Thread thread)
        {
            // A message without a thread gives an empty TestStep instead of null, so callers can
            // read ErrorCode and ErrorMsg without a check.
            if (thread == null)
                return new TestStep();

            int errCode = 0;
            // Uses call-stack frame 0 of the thread. The TestStep is built from that context
            // before its wrapper is released.
            var context = thread.GetSequenceContext(0, out errCode);
            var step = new TestStep(context);

            ReleaseComObject(context);
            context = null;

            return step;
        }

        // convert TestStand data type to one used in data model
        private ParameterType GetModelParameterDataType(string name, TestStand.PropertyValueTypes type)
        {
            switch (type)
            {
                case TestStand.PropertyValueTypes.PropValType_Number:
                    return ParameterType.NUMBER;
                case TestStand.PropertyValueTypes.PropValType_String:
                    return ParameterType.STRING;
                case TestStand.PropertyValueTypes.PropValType_Boolean:
                    return ParameterType.BOOL;
                case TestStand.PropertyValueTypes.PropValType_Enum:
                    return ParameterType.ENUM;
                default:
                    // The message names the parameter, its TestStand type and the supported types,
                    // and it is shown as a message box. Callers let it propagate, which fails the
                    // load.
                    throw new CustomException(
                        string.Format(Resources.Resources.ERROR_SEQ_INVALID_PARAM_TYPE, name, type.ToString(), LttConfigModel.PossibleParamTypes), showAsMsgBox: true);
            }
        }

        // starts a sequence on the foreground thread of the process model execution
        // seqFile: file reference of the sequence file
        // seqName: name of the sequence
        // seqParams: sequence parameter
        // msTimeout: time to wait for sequence end, -1 for infinite, 0 for no wait
        private void StartThread(TestStand.SequenceFile seqFile, string seqName, object[] seqParams, int msTimeout, bool singleInst = true)
        {
            // Does nothing while there is no controller execution. New threads are always added to
            // tsMainExecution.
            if (tsMainExecution != null)
            {
                TestStand.Thread thread = null;
                TestStand.PropertyObject pObj = null;

                if (seqParams.Length > 0)
                {
                    pObj = tsEngine.NewPropertyObject(
                        TestStand.PropertyValueTypes.PropValType_Container,
                        false,
                        "", 1);

                    // Parameters are named by position starting at 1. Booleans, ints and doubles
                    // (stored as numbers), strings and property objects are stored; other types
                    // are skipped but still use up a position. For example, {true, 2, "x"} gives
                    // param1 true, param2 2.0 and param3 "x".
                    int count = 1;
                    foreach (var param in seqParams)
                    {
                        if (param is bool)
                        {
                            pObj.SetValBoolean("param" + count.ToString(), 1, Convert.ToBoolean(param));
                        }
                        else if ((param is int) || (param is double))
                        {
                            pObj.SetValNumber("param" + count.ToString(), 1, Convert.ToDouble(param));
                        }
                        else if (param is string)
                        {
                            pObj.SetValString("param" + count.ToString(), 1, param.ToString());
                        }
                        else if (param is TestStand.PropertyObject)
                        {
                            pObj.SetPropertyObject("param" + count.ToString(), 513,
                                param as TestStand.PropertyObject);
                        }

                        count++;
                    }
                }

                // In single-instance mode, a controller thread whose display name contains seqName
                // counts as the sequence already running, and nothing new is started.
                if (singleInst)
                {
                    for (int i = 0; i < tsMainExecution.NumThreads; i++)
                    {
                        thread = tsMainExecution.GetThread(i);

                        if (thread.DisplayName.Contains(seqName))
                        {
                            ReleaseComObject(thread);
                            thread = null;
                            return;
                        }

                        ReleaseComObject(thread);
                        thread = null;
                    }
                }

                logger.Debug("start thread {0}", seqName);

                // The parameter container is passed as the new thread's arguments, or null when
                // seqParams is empty.
                thread = tsMainExecution.NewThread(seqFile, seqName, 0, null, pObj);

                // wait until the sequence was executed
                // if no timeout was specified do not wait
                if (msTimeout != 0)
                {
                    // A non-zero timeout blocks the caller until the thread ends. Reaching the
                    // timeout throws, but the thread itself is not stopped here.
                    if (thread.WaitForEnd(msTimeout, true, Type.Missing, Type.Missing) != true)
                    {
                        throw new CustomException(string.Format(
                            "timeout executing sequence {0}", seqName), showAsMsgBox: true);
                    }
                }

                ReleaseComObject(thread);
                ReleaseComObject(pObj);
                thread = null;
                pObj = null;
            }
        }

        // converts an TestStand or user message id to a string
        private string UiMsg2String(int id)
        {
            // For example, 10020 maps to UIMsg_TestResult. An id in the user range without a
            // member, such as 10005, comes back as the text 10005, because Enum.ToString does that
            // for undefined values.
            if (id >= USER_MESSAGE_BASE)
            {
                return ((UserMsgCodes)id).ToString();
            }
            else
            {
                return ((TestStand.UIMessageCodes)id).ToString();
            }
        }

        // add execution of a ready test socket
        private void AddExecution(TestStand.Execution exec, int socketIndex)
        {
            // Negative execution IDs or socket indexes are ignored. An execution that is already
            // known must keep its socket index, and a mismatch throws.
            if (exec.Id < 0 || socketIndex < 0)
                return;

            TestExecutionInfo info = testExecutions.Where(x => x.ExecutionID == exec.Id).FirstOrDefault();

            // already in collection?
            if (info != null)
            {
                if (info.SocketIndex != socketIndex)
                {
                    throw new CustomException(
                        string.Format("Socket index {0} does not match execution ID {1}.",
                        socketIndex, exec.Id), showAsMsgBox: true);
                }

                info.Execution = exec;
            }
            else
            {
                // A new execution for a socket replaces any older entry for that socket, so
                // testExecutions holds at most one entry per socket. The ID mapping uses
                // Dictionary.Add, which throws for an ID that is already present.
                logger.Info("execution started on socket {0} ({1} total)", socketIndex, executionCounter);

                // drop an entry left from an earlier execution of this socket
                testExecutions.RemoveAll(x => x.SocketIndex == socketIndex);

                // keep index for event handling
                execId2SocketIdx.Add(exec.Id, socketIndex);

                // create a new entry
                testExecutions.Add(new TestExecutionInfo(exec, socketIndex, exec.Id));
            }
        }

        // gets the socket index from a given ui message
        private int GetSocketIndex(TestStand.UIMessage uiMsg)
        {

            // Returns -2 for messages without an execution or from executions that are neither the
            // controller nor a socket, -1 for the controller, and otherwise the zero-based socket
            // index. The classification goes by display name, and the controller name is checked
            // first.
            if (uiMsg.Execution == null)
            {
                return -2;
            }


            // check if it concerns the process model
            if (uiMsg.Execution.DisplayName.Contains(MODEL_ENTRY_POINT_NAME))
            {
                return -1;
            }

            // this is not from the controller or its socket executions?
            if (!uiMsg.Execution.DisplayName.Contains(SOCKET_ENTRY_POINT_NAME))
            {
                return -2;
            }

            // extract the socket indexand check if it is valid
            TestExecutionInfo info = testExecutions.Where(x => x.ExecutionID == uiMsg.Execution.Id).FirstOrDefault();

            // unexpected execution found?
            if (info == null)
            {
                // A socket execution that never went through AddExecution is treated as an error
                // rather than ignored.
                throw new CustomException(
                    string.Format("Message {0} received from invalid socket execution {1}",
                    UiMsg2String((int)uiMsg.Event), uiMsg.Execution.Id), showAsMsgBox: true);
            }

            // unexpected socket index found?
            if (numTestSockets > 0 && info.SocketIndex >= numTestSockets && !info.IsTerminating)
            {
                // An out-of-range index throws only while the socket is not terminating and the
                // station count is non-zero. With numTestSockets 3, a registered index 3 throws.
                throw new CustomException(
                    string.Format("Message {0} received from Invalid test socket index {1}",
                        UiMsg2String((int)uiMsg.Event), info.SocketIndex), showAsMsgBox: true);
            }

            return info.SocketIndex;
        }

        // get the socket execution by its index
        private TestStand.Execution GetExecutionForSocket(int index)
        {
            // Returns null both for an unknown socket and for one whose execution reference was
            // cleared when it ended.
            var value = GetExecutionInfoForSocket(index);
            if (value == null)
            {
                return null;
            }
            return (TestStand.Execution)value.Execution;
        }

        // get corrresponding execution info by its socket index
        private TestExecutionInfo GetExecutionInfoForSocket(int index)
        {
            return testExecutions.Where(x => x.SocketIndex == index).FirstOrDefault();
        }

        // get the socket index for the given TestStand execution
        private int GetSocketForExecution(TestStand.Execution exec)
        {
            // Used by HandleException. Unlike GetSocketIndex it never throws, and it returns -1
            // for anything that is not a registered socket.
            if (exec == null)
                return -1;

            // get corresponding execution info
            TestExecutionInfo info = testExecutions.Where(x => x.ExecutionID == exec.Id).FirstOrDefault();

            if (info == null)
                return -1;

            return info.SocketIndex;
        }

        // check if there are executions where no one waits for the end flag
        // return true if there are executions running
        private bool CheckExecutionsAreRunning()
        {
            // Zero or below means every counted execution has ended. The counter is reset to 0 and
            // NoExecutionsRunning is signalled, which lets TestStandAsyncOperation continue after
            // TerminateAll.
            if (executionCounter <= 0)
            {
                executionCounter = 0;
                NoExecutionsRunning.Set();

                logger.Info("no executions are running");

                return false;
            }

            return true;
        }

        // this handler is called when TestStand sends a message we are registered for
        private void TestStandMessageHandler(object sender, TestStandUI._ApplicationMgrEvents_UIMessageEventEvent e)
        {
            // Entry point for every UI message TestStand posts. Whatever the handler does, the
            // finally block raises MessageReceived and acknowledges the message. On an exception,
            // the message is also acknowledged before HandleException runs, so the posting side is
            // released before the error report and any Terminate call.
            int msg_id = 0;

            try
            {
                msg_id = (int)e.uiMsg.Event;

                switch (msg_id)
                {
                    // entered controller or socket execution
                    case (int)TestStand.UIMessageCodes.UIMsg_StartExecution:
                        HandleStartExecution(e.uiMsg);
                        break;

                    // controller or socket execution ended
                    case (int)TestStand.UIMessageCodes.UIMsg_EndExecution:
                        HandleEndExecution(e.uiMsg);
                        break;

                    // error
                    case (int)TestStand.UIMessageCodes.UIMsg_BreakOnRunTimeError:
                    // The numeric code 45 is handled exactly like UIMsg_BreakOnRunTimeError.
                    case 45:
                        HandleError(e.uiMsg);
                        break;

                    // station runtime state
                    case (int)UserMsgCodes.UIMsg_StationRuntime:
                        HandleStationRuntime(e.uiMsg);
                        break;

                    // station ready
                    case (int)UserMsgCodes.UIMsg_StationReady:
                        HandleStationReady(e.uiMsg);
                        break;

                    // station started
                    case (int)UserMsgCodes.UIMsg_StationStarted:
                        HandleStationStarted(e.uiMsg);
                        break;

                    // station stopped
                    case (int)UserMsgCodes.UIMsg_StationStopped:
                        HandleStationStopped(e.uiMsg);
                        break;

                    // send station status message
                    case (int)UserMsgCodes.UIMsg_Status:
                        HandleStatusMessage(e.uiMsg);
                        break;

                    // station finished a test result
                    case (int)UserMsgCodes.UIMsg_TestResult:
                        HandleTestResult(e.uiMsg);
                        break;

                    // station send log message with specified category
                    case (int)UserMsgCodes.UIMsg_Log:
                        HandleLog(e.uiMsg);
                        break;

                    // station send livecycle sequence status
                    case (int)UserMsgCodes.UIMsg_RuntimeValue:
                        HandleRuntimeValue(e.uiMsg);
                        break;

                    // station sends hw values
                    case (int)UserMsgCodes.UIMsg_HwValue:
                        HandleHwValue(e.uiMsg);
                        break;

                    // station send end cycle status
                    case (int)UserMsgCodes.UIMsg_CycleFinished:
                        HandleCycleFinished(e.uiMsg);
                        break;

                    // station send temperature
                    case (int)UserMsgCodes.UIMsg_TccValue:
                        HandleTccValue(e.uiMsg);
                        break;

                    // station send measured dut voltage
                    case (int)UserMsgCodes.UIMsg_DutVoltage:
                        HandleDutVoltage(e.uiMsg);
                        break;

                    // station resets runtime values
                    case (int)UserMsgCodes.UIMsg_ResetRuntimeValues:
                        HandleResetRuntimeValues(e.uiMsg);
                        break;

                    // station restores previous status
                    case (int)UserMsgCodes.UIMsg_RestorePreviousStatus:
                        HandleRestorePreviousStatus(e.uiMsg);
                        break;
                }
            }
            catch (Exception ex)
            {
                e.uiMsg.Acknowledge();
                HandleException(e.uiMsg, ex);
            }
            finally
            {
                // msg_id stays 0 if reading the event code failed; the first argument reads the
                // code straight from the message again.
                OnMessageReceived((int)e.uiMsg.Event, UiMsg2String(msg_id), e.uiMsg.Execution != null ? e.uiMsg.Execution.Id : 0,
                    e.uiMsg.Execution != null ? e.uiMsg.Execution.DisplayName : "",
                    e.uiMsg.NumericData, e.uiMsg.StringData);


                e.uiMsg.Acknowledge();
            }
        }

        #endregion sequence file handling

        #region test station interface

        // if disabled test station start and stop sequences are not executed
        // however they are reported through UI messages if reached
        public void Enable(int index, bool flag)
        {
            // index is one-based. The state lookup subtracts one, while Terminate gets the
            // original value because it subtracts one itself. Enabling restarts only INVALID or
            // TERMINATED sockets, and disabling calls Terminate for any other state. Because
            // Terminate ignores STOPPED sockets, disabling an idle socket has no effect.
            if (IsReady)
            {
                StationState state = GetStationState(index - 1);

                // reset the test station to enable it again
                if (flag)
                {
                    if (state == StationState.INVALID || state == StationState.TERMINATED)
                    {
                        RestartTestSocket(index - 1);
                    }
                }
                // terminate the test station execution if any
                else
                {
                    switch (state)
                    {
                        case StationState.INVALID:
                        case StationState.TERMINATED:
                            break;
                        default:
                            Terminate(index);
                            break;
                    }
                }
            }
        }

        #endregion test station interface

        #region ITestExecController implementation

        public TsController()
        {
            // The lists are created before TestStand is started, so these properties are never
            // null, even if the engine start below throws.
            Errors = new List<string>();
            AvailableOpModes = new List<string>();
            AvailableSequences = new List<string>();
            OperationModesForGroup = new Dictionary<string, List<string>>();
            ExportedLimitTestSteps = new List<LimitTestStep>();

            logger = LogManager.GetLogger("ltt.testexec");

            // Get access to TestStand
            tsAppManager = new TestStandUI.AxApplicationMgr();
            // Reading Handle forces the ActiveX host control to create its window; the value
            // itself is not used.
            IntPtr h = tsAppManager.Handle;
            tsAppManager.LoginOnStart = false;

            // register for events
            tsAppManager.ExitApplication += AppManagerShutdownFinished;
            // Both handlers are attached before Start, so no early UI message or exit event is
            // missed.
            tsAppManager.UIMessageEvent += TestStandMessageHandler;

            // Start the TestStand Application Manager
            tsAppManager.Start();

            tsAppManager.AutomaticallyReloadModifiedFiles = (NationalInstruments.TestStand.Interop.UI.AutomaticallyReloadModifiedFilesOptions)1;

            // Obtain TestStand Engine object
            tsEngine = (TestStand.Engine)tsAppManager.GetEngine();
            tsEngine.LoadTypePaletteFilesEx((TestStand.TypeConflictHandlerTypes)3, 0);
            logger.Info($"TestStand license type is {tsEngine.LicenseType}");
            logger.Info($"TestStand application license is {tsEngine.ApplicationLicense}");
            logger.Info("TestStand license description is " + tsEngine.GetLicenseDescription(0));

            // Disable breaking on the first step
            tsAppManager.BreakOnFirstStep = false;

            // Define Time Limit Over StationOption
            tsEngine.StationOptions.SetTimeLimitEnabled((TestStand.TimeLimitTypes)0, (TestStand.TimeLimitOperations)2, true);
            // The time-limit settings are passed as raw enum values. Shutdown later disables this
            // limit and sets a different action.
            tsEngine.StationOptions.SetTimeLimit((TestStand.TimeLimitTypes)0, (TestStand.TimeLimitOperations)2, 2);
            tsEngine.StationOptions.SetTimeLimitAction((TestStand.TimeLimitTypes)0,
                (TestStand.TimeLimitOperations)2, (TestStand.TimeLimitActions)1);

            // set pause on failure to false
            tsEngine.StationOptions.StationID = GlobalConfig.MainConfig.LttSettings.ProjectName;
            tsEngine.StationOptions.RTEOption = TestStand.RTEOptions.RTEOption_ShowDialog;
            tsEngine.StationOptions.BreakOnSequenceFailure = false;
            tsEngine.StationOptions.BreakOnStepFailure = false;
            tsEngine.StationOptions.BreakpointsEnabled = false;
            tsEngine.StationOptions.TracingEnabled = false;
            tsEngine.StationOptions.UIMessageMinDelay = 0;
            tsEngine.StationOptions.UIMessageDelay = 0;
            tsEngine.DotNetGarbageCollectionInterval = 3000;

            // do not store result sets done by the controller thread
            tsEngine.StationOptions.DisableResults = true;

            // check if the station global properties exist
            if (!tsEngine.Globals.Exists("LTT", 0))
            {
                // Creates the LTT station global only if it does not exist yet. The types file is
                // read from the TestStand base path and put at the front of the type palette, so
                // that its LTT_Global_Settings type is found, and then an instance of that type is
                // added under Globals.
                var sw = new Stopwatch();
                sw.Start();

                // SP properties are initialized on the first user interface message
                // which triggers the call of LTT Load Globals.seq - which uses the LTT.Parameters global property
                tsEngine.LoadTypePaletteFilesEx((TestStand.TypeConflictHandlerTypes)4, 0);

                var typesFile = (TestStand.PropertyObjectFile)tsEngine.NewPropertyObjectFile(
                    (TestStand.PropertyObjectFileTypes)2);

                typesFile.Path = System.IO.Path.Combine(GlobalConfig.TestStandBasePath, "config\\RENDANOR.LTT.Types.ini");
                typesFile.ReadFile((TestStand.TypeConflictHandlerTypes)4);

                var palette = tsEngine.GetTypePaletteFileList().ToList();

                palette.Insert(0, typesFile);

                tsEngine.SetTypePaletteFileList(palette.ToArray());

                tsEngine.Globals.NewSubProperty("LTT", TestStand.PropertyValueTypes.PropValType_NamedType, false,
                    "LTT_Global_Settings", 0);

                // Once the global exists, the types file and palette wrappers are released and the
                // palette files unloaded again.
                ReleaseComObject(typesFile);

                foreach (var typePal in palette)
                {
                    ReleaseComObject(typePal);
                }

                tsEngine.UnloadTypePaletteFiles();

                sw.Stop();
                logger.Info($"StationGlobals created in {sw.ElapsedMilliseconds} ms");
            }
        }

        // returns true if TsController is initialized
        public bool IsInitialized
        {
            get
            {
                return tsAppManager != null && tsEngine != null;
            }
        }

        public bool IsSequenceLoaded
        {
            get
            {
                return IsInitialized && tsSeqFile != null;
            }
        }

        public string SequenceFileName
        {
            get
            {
                if (!IsSequenceLoaded)
                    return "";

                return Path.GetFileName(tsSeqFile.Path);
            }
        }

        public string SequenceFilePath
        {
            get
            {
                if (!IsSequenceLoaded)
                    return "";

                return tsSeqFile.Path;
            }
        }

        public bool IsReady
        {
            get
            {
                // Also requires a controller execution with a foreground thread. Without one,
                // Start, Stop, Terminate, Enable, Execute and the FG and RV cases of SetParameters
                // all do nothing.
                return IsSequenceLoaded && tsMainExecution != null && tsMainExecution.ForegroundThread != null;
            }
        }

        // list of available operation mode sequences
        public IList<string> AvailableOpModes
        {
            get;
            private set;
        }

        // list of available sequences
        public IList<string> AvailableSequences
        {
            get;
            private set;
        }

        // list of exportable test steps with limits
        public IList<LimitTestStep> ExportedLimitTestSteps
        {
            get;
            private set;
        }

        // list of validation errors
        public IList<string> Errors
        {
            get;
            private set;
        }

        // valid operation modes
        public IList<string> ValidOpModes { get; private set; }
        public Dictionary<string, List<string>> OperationModesForGroup { get; private set; }

        // loads a test plan from path
        public void Load(string path)
        {
            // A null or empty path is silently ignored, which also makes Reload a no-op before the
            // first Load.
            if (path == null || path.Equals(""))
                return;

            if (!File.Exists(path))
            {
                throw new CustomException(Resources.Resources.ERR_FILE_NOT_FOUND, showAsMsgBox: true);
            }

            // start the stopwatch
            RENDANOR.Common.Utils.GlobalStopWatch.Restart();

            Bootstrap.AppLog.Info("loading testplan {0}", path);

            // reset first runtime error
            firstRuntimeErrorMsgDuringLoad = "";

            // path of the sequence file to load
            currentSequenceFilePath = path;

            using (LttConfigModel model = new LttConfigModel())
            {
                // The station count and the valid socket indexes are read here, before the worker
                // starts, and stay fixed for this load; ContinueLoading publishes the count as
                // LTT.NumStations.
                numTestSockets = model.TestStations.Count();

                // get a list of indizes of all valid testsockets
                validSocketIndizes = model.GetValidTestStationIndizes(true);
            }

            // Returns at once, and the result arrives later through LoadUnloadFinished. If another
            // async operation is still running, the request is only logged as rejected and no
            // event follows.
            StartAsyncOperation(AsyncOperationType.ASYNC_LOAD);
        }

        // unloads test plan
        public void Unload()
        {
            // start the stopwatch
            RENDANOR.Common.Utils.GlobalStopWatch.Restart();

            Bootstrap.AppLog.Debug("unloading testplan {0}", currentSequenceFilePath);
            // Runs the same worker as a load: all executions are terminated and the file is
            // closed, and then LoadUnloadFinished reports isLoaded false.
            StartAsyncOperation(AsyncOperationType.ASYNC_UNLOAD);
        }

        public void Reload()
        {
            Load(currentSequenceFilePath);
        }

        // starts execution of test steps inside the specified test socket
        public void Start(int index)
        {
            // For example, Start(1) addresses socket 0. A TERMINATED socket is restarted rather
            // than started, so it has to report ready and be started again.
            index--; // TsController addresses socket index from 0

            if (IsReady)
            {
                if (GetStationState(index) == StationState.TERMINATED)
                {
                    RestartTestSocket(index);
                }
                else
                {
                    StationState state = GetStationState(index);
                    logger.Info("socket {0} start request - current state is {1}", index, state.ToString());

                    // Only a STOPPED socket accepts the request; any other state, including
                    // INVALID before the socket is ready, just gets logged.
                    if (state == StationState.STOPPED)
                    {
                        SetStationState(index, StationState.START_REQUESTED);
                    }
                }
            }
        }

        // stops execution of test steps inside the specified test socket
        public void Stop(int index)
        {
            index--; // TsController addresses socket index from 0

            if (IsReady)
            {
                StationState state = GetStationState(index);
                logger.Info("socket {0} stop request - current state is {1}", index, state.ToString());

                // Stopping is only a request. The state and the stop flag set by SetStationState
                // are left for the socket's own execution to act on.
                if (state == StationState.RUNNING || state == StationState.START_REQUESTED)
                {
                    SetStationState(index, StationState.STOP_REQUESTED);
                }
            }
        }

        // terminates execution of the specified test socket
        public void Terminate(int index, bool abort = false)
        {
            index--; // TsController addresses socket index from 0

            if (IsReady)
            {
                StationState state = GetStationState(index);
                logger.Info("socket {0} terminate request - current state is {1}", index, state.ToString());
                // A STOPPED socket is left running its execution; nothing is terminated.
                if (state == StationState.STOPPED)
                    return;

                TestExecutionInfo execInfo = GetExecutionInfoForSocket(index);

                if (execInfo != null)
                {
                    // IsTerminating is set before the execution is ended, so HandleEndExecution
                    // treats the end as expected. Abort ends the execution without running
                    // cleanup, while Terminate lets TestStand run it.
                    execInfo.IsTerminating = true;

                    // If the socket's execution already ended, the flag stays set but nothing is
                    // called on TestStand.
                    if (execInfo.Execution == null) return;
                    if (abort == true)
                    {
                        logger.Info("start aborting socket {0}", execInfo.SocketIndex);
                        ((TestStand.Execution)execInfo.Execution).Abort();
                    }
                    else
                    {
                        logger.Info("start terminating socket {0}", execInfo.SocketIndex);
                        ((TestStand.Execution)execInfo.Execution).Terminate();
                    }
                }
            }
        }

        // sets values of sequence parameters in TestStand group specfied by the loc argument
        // parameter names are used as keys, missing parameters are ignored
        public void SetParameters(TestExecParam[] parameters, int index = 1, ParameterLocation loc = ParameterLocation.FG)
        {
            // index is one-based and only matters for FG and RV, which act on that socket's
            // execution. TG and SG act on engine-wide globals and work even without a controller.
            index--; // TsController addresses socket index from 0

            if (loc == ParameterLocation.FG && !IsReady)
            {
                return;
            }
            else if (loc == ParameterLocation.RV && !IsReady)
            {
                return;
            }

            TestStand.PropertyObject group = null;

            if (loc == ParameterLocation.FG)
            {
                TestStand.Execution exec = GetExecutionForSocket(index);

                if (exec == null)
                    return;

                group = exec.GetFileGlobals(tsSeqFile);
            }
            else if (loc == ParameterLocation.RV)
            {
                TestStand.Execution exec = GetExecutionForSocket(index);

                if (exec == null)
                    return;

                group = exec.RunTimeVariables;
            }
            else if (loc == ParameterLocation.TG)
            {
                group = tsEngine.TemporaryGlobals;
            }
            else if (loc == ParameterLocation.SG)
            {
                group = tsEngine.Globals;
            }
            else
            {
                return;
            }

            // set parameters
            foreach (TestExecParam param in parameters)
            {
                // File-global parameters that do not exist in the file are skipped silently; for
                // the other locations the name is passed straight to the setter.
                if (loc == ParameterLocation.FG && !group.Exists(param.Name, 0))
                {
                    continue;
                }

                switch (param.Type)
                {
                    case TestExecParamType.STRING:
                        group.SetValString(param.Name, 1, param.Value.ToString());
                        break;

                    case TestExecParamType.NUMBER:
                        try
                        {
                            // Numbers are converted with the invariant culture, so "0.5" means 0.5
                            // on any PC, and a conversion error becomes a CustomException naming
                            // the parameter.
                            group.SetValNumber(param.Name, 1, Convert.ToDouble(param.Value, CultureInfo.InvariantCulture.NumberFormat));
                        }
                        catch (Exception ex)
                        {
                            throw new CustomException(Resources.Resources.TXT_INVALID_VALUE_OM_PARAMATER + ": " + param.Name + ". " + Resources.Resources.TXT_ONLY_NUM_ALLOWED + " [Exception: " + ex.Message + "]", true);
                        }
                        break;

                    case TestExecParamType.BOOL:
                        try
                        {
                            group.SetValBoolean(param.Name, 1, Convert.ToBoolean(param.Value));
                        }
                        catch (Exception ex)
                        {
                            throw new CustomException(Resources.Resources.TXT_INVALID_VALUE_OM_PARAMATER + ": " + param.Name + ". " + Resources.Resources.TXT_ONLY_BOOL_ALLOWED + " [Exception: " + ex.Message + "]", true);
                        }
                        break;

                    case TestExecParamType.ENUM:
                        try
                        {
                            // Enum values are set by their name string, and a name the enum does
                            // not define ends in the exception below.
                            group.SetValString(param.Name, 24, param.Value.ToString());
                        }
                        catch (Exception ex)
                        {
                            throw new CustomException(Resources.Resources.TXT_INVALID_VALUE_OM_PARAMATER + ": " + param.Name + ". " + Resources.Resources.TXT_ONLY_ENUM_ALLOWED + " [Exception: " + ex.Message + "]", true);
                        }
                        break;
                }
            }

            if (loc == ParameterLocation.SG)
            {
                // Only station globals are committed to disk, so only changes to them are written
                // back to the stored globals.
                tsEngine.CommitGlobalsToDisk(true);
            }

            ReleaseComObject(group);
            group = null;
        }

        // retrieves the value of a global parameter
        // currently only implemented for StationGlobal parameters
        public TestExecParam GetParameter(TestExecParam param, ParameterLocation loc = ParameterLocation.SG)
        {
            if (loc != ParameterLocation.SG)
            {
                throw new NotImplementedException("this method is currently only implemented for ParameterLocation SG");
            }

            // Values are read from station globals by name. An ENUM parameter keeps its Value
            // unchanged, and the passed object itself is updated and returned.
            switch (param.Type)
            {
                case TestExecParamType.STRING:
                    param.Value = tsEngine.Globals.GetValString(param.Name, 1);
                    break;

                case TestExecParamType.NUMBER:
                    param.Value = tsEngine.Globals.GetValNumber(param.Name, 1);
                    break;

                case TestExecParamType.BOOL:
                    param.Value = tsEngine.Globals.GetValBoolean(param.Name, 1);
                    break;
            }

            return param;
        }

        // executes a sequence of the main model
        public void Execute(string seqName, object[] seqParams, int msTimeout)
        {
            // Runs the sequence from the process model file with the single-instance check of
            // StartThread, and does nothing when no controller is running.
            if (IsReady)
            {
                StartThread(tsProcModSeqFile, seqName, seqParams, msTimeout);
            }
        }

        // renames limit test steps if they could not be imported
        public void RenameInvalidSteps(IList<ImportedLimitTestStep> steps)
        {
            if (!IsSequenceLoaded)
                return;

            if (steps.Count == 0)
                return;

            // CanSaveSequenceFile saves the file as its test, and if that fails nothing is
            // renamed.
            if (!CanSaveSequenceFile(tsSeqFile))
                return;

            List<string> names = steps.Select(x => x.StepName).ToList();

            for (int i = 0; i < tsSeqFile.NumSequences; i++)
            {
                TestStand.Sequence seq = tsSeqFile.GetSequence(i);

                // setup, main and cleanup
                foreach (TestStand.StepGroups grp in ((TestStand.StepGroups[])Enum.GetValues(typeof(TestStand.StepGroups))))
                {
                    for (int j = 0; j < seq.GetNumSteps(grp); j++)
                    {
                        TestStand.Step step = seq.GetStep(j, grp);

                        // Every step group of every sequence is searched by exact step name. The
                        // prefix is added only once, so repeated calls leave steps that are
                        // already marked unchanged.
                        if (names.Contains(step.Name))
                        {
                            if (!step.Name.StartsWith("*** INVALID ***"))
                            {
                                step.Name = "*** INVALID *** " + step.Name;
                            }
                        }
                    }
                }
            }

            // The last write time read here is put back after the save below.
            DateTime modTime = File.GetLastWriteTime(tsSeqFile.Path);

            tsSeqFile.IncChangeCount();
            tsSeqFile.Save(tsSeqFile.Path);

            File.SetLastWriteTime(tsSeqFile.Path, modTime);
        }

        // performs version specific update of the sequence file
        private void UpdateSequenceFile()
        {
            // exit if updates are disabled
            if (!GlobalConfig.MainConfig.Flags.AutoUpdateTestplan)
                return;

            // section needed to avoid TestStand message "An error was encountered loading the selected file." if older version is loaded
            tsEngine.LoadTypePaletteFilesEx((TestStand.TypeConflictHandlerTypes)4, 0);

            // open the sequence file for update
            tsSeqFile = tsEngine.GetSequenceFileEx(currentSequenceFilePath, 0x10, (TestStand.TypeConflictHandlerTypes)4);

            // exit if loading failed
            if (tsSeqFile == null)
                return;

            // save last modify time stamp
            DateTime timeStampBeforeChanges = File.GetLastWriteTime(tsSeqFile.Path);

            // get sequence version
            var seqVersion = new Version("0.0.0");
            // Versions are compared on three fields. The file's version is read from a "*** LTT
            // GUI x.y.z ***" marker in its comment, and without a marker it counts as 0.0.0. A
            // marker whose text is not a version makes the Version constructor throw outside the
            // try block below, which fails the load.
            var appVersion = new Version(GlobalConfig.AppVersion.ToString(3));
            var versionString = "*** LTT GUI " + GlobalConfig.AppVersion.ToString(3) + " ***";
            var comment = tsSeqFile.AsPropertyObjectFile().Data.Comment;

            var result = Regex.Match(comment, @"\*\*\* LTT GUI (.+) \*\*\*");

            if (result.Success && result.Groups.Count > 1)
            {
                seqVersion = new Version(result.Groups[1].Value);
                logger.Info($"sequence file version is '{seqVersion}'");
            }
            else
            {
                logger.Info($"sequence file contains no valid testplan version: '{comment}'");
            }

            // An up-to-date file is closed again at once, and ContinueLoading then opens it
            // through the application manager.
            if (seqVersion.Equals(appVersion))
            {
                // close the sequence file
                tsEngine.UnloadAllModules();
                tsEngine.UnloadTypePaletteFiles();
                tsEngine.ReleaseSequenceFileEx(tsSeqFile, 0);
                ReleaseComObject(tsSeqFile);
                tsSeqFile = null;

                return;
            }
            else if (!CanSaveSequenceFile(tsSeqFile))
            {
                // An outdated file that cannot be saved is not updated, and loading goes on with
                // the file as it is.
                logger.Info("sequence file needs an update but it cannot be saved.");

                return;
            }

            try
            {
                // inform user about update taking action
                OnSequenceFileConversionStarted("Updating sequence file to version " + appVersion.ToString(3) + "...");
                logger.Info("update sequence file to '" + appVersion.ToString(3) + "'");

                // For example, a file marked 1.3.2 opened by version 2.1.0 gets the 2.0.0 step
                // update and the external VI updater, while a file marked 2.0.5 only gets its
                // marker rewritten.
                if (seqVersion < new Version("2.0.0"))
                {
                    Perform_2_0_0_Update();
                    RunViUpdater();
                }

                // add the version string to the file's comment
                if (comment.Contains("***"))
                {
                    // An existing "*** ... ***" marker on one line is replaced. An empty comment
                    // becomes just the marker, and any other comment gets the marker prepended on
                    // its own line.
                    comment = Regex.Replace(comment, @"\*\*\* .+ \*\*\*", versionString);
                }
                else if (string.IsNullOrEmpty(comment))
                {
                    comment = versionString;
                }
                else
                {
                    comment = versionString + Environment.NewLine + comment;
                }

                tsSeqFile.AsPropertyObjectFile().Data.Comment = comment;

                // IncChangeCount marks the file as modified before it is saved, and the original
                // write time is restored afterwards.
                tsSeqFile.IncChangeCount();
                tsSeqFile.Save(tsSeqFile.Path);

                // restore modify time stamp
                File.SetLastWriteTime(tsSeqFile.Path, timeStampBeforeChanges);

                logger.Info("update finished");
            }
            catch (Exception ex)
            {
                logger.Error("sequence file update error:" + ex.ToString());
            }
            finally
            {
                // close and reload the sequence file to use in the controller
                tsEngine.UnloadAllModules();
                // Update errors are only logged. In every case the update copy is released and
                // tsSeqFile cleared, so the OpenSequenceFile that follows in ContinueLoading opens
                // the file fresh.
                tsEngine.UnloadTypePaletteFiles();
                bool released = tsEngine.ReleaseSequenceFileEx(tsSeqFile, 0);
                logger.Info("sequence file released? {0}", released);
                ReleaseComObject(tsSeqFile);
                tsSeqFile = null;

                OnSequenceFileConversionFinished();
            }
        }

        // update routine for TestStand versions prior to 2.0.x
        private void Perform_2_0_0_Update()
        {
            logger.Info("perform 2.0.0 update ...");

            // Works on the file opened by UpdateSequenceFile. Changes are made in memory and reach
            // the disk through the saves that follow.
            if (!IsSequenceLoaded)
                return;

            for (int i = 0; i < tsSeqFile.NumSequences; i++)
            {
                TestStand.Sequence seq = tsSeqFile.GetSequence(i);

                // setup, main and cleanup tab
                foreach (TestStand.StepGroups grp in ((TestStand.StepGroups[])Enum.GetValues(typeof(TestStand.StepGroups))))
                {
                    // contains IDs of steps where the TRUE case must be deleted
                    var invalidTrueCases = new List<string>();

                    for (int j = 0; j < seq.GetNumSteps(grp); j++)
                    {
                        TestStand.Step step = seq.GetStep(j, grp);
                        TestStand.PropertyObject stepProp = step.AsPropertyObject();

                        // Only steps that call VIs through the adapter named here are touched, and
                        // namespace and path are rewritten independently of each other.
                        if (step.AdapterKeyName.Equals("G Flexible VI Adapter"))
                        {
                            // update namespace (note: needs to be checked as it was empty in 1.3.x)
                            string ns = stepProp.GetValString("TS.SData.ViCall.Namespace", 0);
                            // Namespaces that already contain lvlibp, or that do not end in
                            // .lvlib, are left unchanged, so running the update twice does not add
                            // a second prefix.
                            if (!ns.Contains("lvlibp") && ns.EndsWith(".lvlib"))
                            {
                                ns = ns.Replace("RENDANOR.LTT.LOG.lvlib", "RENDANOR.LTT.TS.API.lvlibp");
                                ns = ns.Replace("RENDANOR.LTT.API.lvlib", "RENDANOR.LTT.TS.API.lvlibp");
                                ns = ns.Replace("RENDANOR.LTT.UserLib.lvlib", "RENDANOR.LTT.TS.UserLib.lvlibp");
                                ns = ns.Replace("RENDANOR.LTT.CFG.lvlib", "RENDANOR.LTT.Mod.API.lvlibp:RENDANOR.LTT.CFG.lvlib");
                                ns = ns.Replace("RENDANOR.LTT.PS.lvlib", "RENDANOR.LTT.Mod.API.lvlibp:RENDANOR.LTT.PS.lvlib");
                                ns = ns.Replace("RENDANOR.LTT.TCC.lvlib", "RENDANOR.LTT.Mod.API.lvlibp:RENDANOR.LTT.TCC.lvlib");
                                ns = ns.Replace("RENDANOR.LTT.TS.lvlib", "RENDANOR.LTT.Mod.API.lvlibp:RENDANOR.LTT.TS.lvlib");

                                stepProp.SetValString("TS.SData.ViCall.Namespace", 0, ns);
                            }

                            // update path to VIs
                            string path = stepProp.GetValString("TS.SData.ViCall.VIPath", 0);
                            // Logger VIs from either old LOG folder are moved into the Logger
                            // folder of the packed API library, and Get Path.vi is renamed to Get
                            // Log Path.vi. Other paths not yet inside a packed library get their
                            // library folder prefixed.
                            if (path.Contains(@"RENDANOR.LTT.Mod\API\LOG\") || path.Contains(@"RENDANOR.LTT.Mod\Public\LOG\"))
                            {
                                path = path.Replace("Get Path.vi", "Get Log Path.vi");
                                path = path.Replace(@"RENDANOR.LTT.Mod\API\LOG\", @"RENDANOR.LTT.TS.API.lvlibp\RENDANOR.LTT.API\Logger\");
                                path = path.Replace(@"RENDANOR.LTT.Mod\Public\LOG\", @"RENDANOR.LTT.TS.API.lvlibp\RENDANOR.LTT.API\Logger\");
                                stepProp.SetValString("TS.SData.ViCall.VIPath", 0, path);
                            }
                            else if (!path.Contains("lvlibp"))
                            {
                                path = path.Replace(@"RENDANOR.LTT.API\", @"RENDANOR.LTT.TS.API.lvlibp\RENDANOR.LTT.API\");
                                path = path.Replace(@"RENDANOR.LTT.Mod\", @"RENDANOR.LTT.Mod.API.lvlibp\RENDANOR.LTT.Mod\");
                                path = path.Replace(@"RENDANOR.LTT.UserLib\", @"RENDANOR.LTT.TS.UserLib.lvlibp\RENDANOR.LTT.UserLib\");

                                // Paths that are still outside a packed library after prefixing
                                // are checked against four known VIs, each mapped to a fixed
                                // location in the packed user library. A path matching none of
                                // them keeps its current value.
                                if (!path.Contains("lvlibp"))
                                {
                                    if (path.Contains(@"PWM_Measurement.vi"))
                                    {
                                        path = @"RENDANOR.LTT.TS.UserLib.lvlibp\RENDANOR.LTT.UserLib\Numeric\PWM_Measurement.vi";
                                    }
                                }

                                if (!path.Contains("lvlibp"))
                                {
                                    if (path.Contains(@"FFT_Evaluate.vi"))
                                    {
                                        path = @"RENDANOR.LTT.TS.UserLib.lvlibp\RENDANOR.LTT.UserLib\Numeric\FFT_Evaluate.vi";
                                    }
                                }

                                if (!path.Contains("lvlibp"))
                                {
                                    if (path.Contains(@"Wfm_To_TDMS.vi"))
                                    {
                                        path = @"RENDANOR.LTT.TS.UserLib.lvlibp\RENDANOR.LTT.UserLib\Utilities\Wfm_To_TDMS.vi";
                                    }
                                }

                                if (!path.Contains("lvlibp"))
                                {
                                    if (path.Contains(@"Message_Popup.vi"))
                                    {
                                        path = @"RENDANOR.LTT.TS.UserLib.lvlibp\RENDANOR.LTT.UserLib\Utilities\Message_Popup.vi";
                                    }
                                }

                                stepProp.SetValString("TS.SData.ViCall.VIPath", 0, path);
                            }
                        }

                        ReleaseComObject(stepProp);
                        ReleaseComObject(step);
                    }

                    // delete true case of the invalid steps
                    foreach (var id in invalidTrueCases)
                    {
                        TestStand.Step step = seq.GetStepByUniqueId(id);
                        seq.RemoveStep(step.StepIndex, grp);
                    }
                }

                ReleaseComObject(seq);
            }

            logger.Info("... done.");
        }

        // Updates vi calls.
        private void RunViUpdater()
        {
            if (!IsSequenceLoaded)
                return;

            // CanSaveSequenceFile writes the in-memory changes made by Perform_2_0_0_Update to
            // disk, so the external updater below works on the updated file.
            if (!CanSaveSequenceFile(tsSeqFile))
                return;

            logger.Info("updating vi calls");

            string updaterExecPath = GlobalConfig.MainConfig.Paths.ToolsPath + @"RENDANOR.TS.Updater\RENDANOR.TS.Updater.exe";
            Process proc = new Process();
            // The path is quoted so that a path containing spaces reaches the updater as one
            // argument. The call blocks until the process exits, and its exit code is not
            // examined.
            proc.StartInfo = new ProcessStartInfo(updaterExecPath, "\"" + tsSeqFile.Path + "\"");
            proc.Start();
            proc.WaitForExit();
            logger.Info("... done.");

            // The updater changed the file on disk, so the in-memory copy is released and the file
            // reopened with the same options UpdateSequenceFile used.
            tsEngine.UnloadAllModules();
            tsEngine.UnloadTypePaletteFiles();
            var success = tsEngine.ReleaseSequenceFileEx(tsSeqFile, 0);
            logger.Info("sequence file released? {0}", success);

            tsSeqFile = tsEngine.GetSequenceFileEx(currentSequenceFilePath, 0x10, (TestStand.TypeConflictHandlerTypes)4);
            logger.Info("sequence file reloaded");
        }

        // check if the current sequence file could be saved
        private bool CanSaveSequenceFile(TestStand.SequenceFile seqFile)
        {
            // Saving to the file's own path serves as the test. As a side effect it writes the
            // current in-memory contents to disk, and any exception, such as a read-only file,
            // gives false.
            try
            {
                seqFile.Save(seqFile.Path);
            }
            catch (Exception ex)
            {
                logger.Error("error saving sequence file '" + seqFile.Path + "': " + ex.Message);
                return false;
            }

            return true;
        }

        // start an asynchronous operation
        private void StartAsyncOperation(AsyncOperationType type)
        {
            // Allows only one operation at a time: the type is stored before the worker starts and
            // reset in TestStandAsyncOperationDone. BackgroundWorker raises RunWorkerCompleted on
            // the synchronization context that was current when RunWorkerAsync was called.
            if (IsInitialized && CurrentAsyncOperation == AsyncOperationType.NONE)
            {
                logger.Debug("start async. operation '" + type.ToString() + "'");

                CurrentAsyncOperation = type;

                var worker = new BackgroundWorker();
                worker.DoWork += TestStandAsyncOperation;
                worker.RunWorkerCompleted += TestStandAsyncOperationDone;
                worker.RunWorkerAsync();
            }
            else
            {
                logger.Error("start of async. operation '" + type.ToString() + "' rejected");
            }
        }

        // called in the background thread to handle the time-consuming operations
        private void TestStandAsyncOperation(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. Every operation first ends all executions and closes the
            // sequence file; a load then continues with ContinueLoading, a shutdown stops the
            // application manager, and an unload needs nothing more.
            bool terminationFailed = false;

            // change thread name
            Thread.CurrentThread.Name = "TestStand Async Operation";

            // will be reset after all socket executions were terminated
            NoExecutionsRunning.Reset();

            // terminate the master execution to kill all socket sequences
            if (executionCounter != 0)
            {
                logger.Info("start terminating all executions ...");

                // set termination flag to recognize unexpected terminations
                foreach (TestExecutionInfo execInfo in testExecutions)
                {
                    // Marking every socket as terminating makes HandleEndExecution count their
                    // ends as expected. Because CurrentAsyncOperation is not NONE, the ending
                    // controller is not recreated either.
                    execInfo.IsTerminating = true;
                }

                // end all activity
                tsEngine.TerminateAll();

                // Waits up to 60 s for CheckExecutionsAreRunning to signal. A timeout is only
                // logged, and the unload goes ahead anyway.
                terminationFailed = !NoExecutionsRunning.WaitOne(60000);

                if (terminationFailed)
                {
                    logger.Info("termination timed out");
                }
                else
                {
                    logger.Info("termination completed");
                }
            }
            else
            {
                logger.Info("terminate completed");
            }

            // opmode sequences are only read from the sequence file that loaded
            // therefore it has to be unloaded anyway, even when reactivating MesSys's
            UnloadSequenceFile();

            switch (CurrentAsyncOperation)
            {
                case AsyncOperationType.ASYNC_LOAD:
                    ContinueLoading(); // load the sequence file

                    // unload because it has been left loaded during if a runtime error was occurred
                    if (!string.IsNullOrEmpty(firstRuntimeErrorMsgDuringLoad))
                    {
                        // A load that hit a runtime error is undone here. Throwing makes
                        // RunWorkerCompleted carry the first error message as e.Error, so
                        // OnLoadFinished reports isLoaded false with that message.
                        UnloadSequenceFile();
                        e.Result = CurrentAsyncOperation;

                        // this will cause error event to be displayed properly as WorkerCompleted error parameter
                        throw new System.InvalidOperationException(firstRuntimeErrorMsgDuringLoad);
                    }
                    break;

                case AsyncOperationType.ASYNC_SHUTDOWN:
                    tsAppManager.Shutdown();
                    break;
            }

            e.Result = CurrentAsyncOperation;
        }

        // called when an async operation was finished
        private void TestStandAsyncOperationDone(object sender, RunWorkerCompletedEventArgs e)
        {
            // report the last state as the current state should always have been reset to NONE
            AsyncOperationType lastState = CurrentAsyncOperation;

            // reset the current async operation type
            CurrentAsyncOperation = AsyncOperationType.NONE;

            // reset load evnet on error
            if (e.Error != null)
            {
                // On error both events are reset, so the next operation starts from a known state.
                AllExecutionsLoaded.Reset();
                NoExecutionsRunning.Reset();
            }

            // Nothing is raised for a shutdown here; its end is reported by
            // AppManagerShutdownFinished once the application manager exits.
            switch (lastState)
            {
                case AsyncOperationType.ASYNC_LOAD:
                    OnLoadFinished(e.Error == null, e.Error);
                    break;

                case AsyncOperationType.ASYNC_UNLOAD:
                    OnLoadFinished(false, e.Error);
                    break;
            }
        }

        // loading function executed on the background thread
        private void ContinueLoading()
        {
            // set number of stations as a global so controller sequence will know it
            tsEngine.TemporaryGlobals.SetValNumber("LTT.NumStations", 1, numTestSockets);

            logger.Info("start loading of sequence file '{0}'", currentSequenceFilePath);

            // version specific updates
            UpdateSequenceFile();

            // open the sequence file
            tsSeqFile = tsAppManager.OpenSequenceFile(currentSequenceFilePath);

            if (tsSeqFile != null)
            {
                // retrieve infos from sequence file
                ScanSequenceFile(tsSeqFile);

                // will be set once all sockets are loaded or an error occurs!
                AllExecutionsLoaded.Reset();

                // start execution of main model seq through special controller seq
                CreateControllerExecution();

                logger.Info("wait for all executions loaded");
                // The 120 s wait ends early when HandleStationReady sees all valid sockets STOPPED
                // or when HandleError signals. A timeout is only logged, and the load still counts
                // as successful unless a runtime error was recorded.
                var timedOut = !AllExecutionsLoaded.WaitOne(120 * 1000); // we have 120 seconds overall for all executions
                logger.Info(timedOut ? "loading timed out" : "loading finished");

                // Exists is checked first, so the comparison never reads a missing station global.
                if (tsEngine.Globals.Exists(PROP_SG_MESSY_VERSION, 0) &&
                        tsEngine.Globals.GetValNumber(PROP_SG_MESSY_VERSION, 0) != GlobalConfig.MainConfig.LttSettings.MessyVersion)
                {
                    logger.Info("set MesSy version in station globals to {0}", GlobalConfig.MainConfig.LttSettings.MessyVersion);
                    tsEngine.Globals.SetValNumber(PROP_SG_MESSY_VERSION, 0, GlobalConfig.MainConfig.LttSettings.MessyVersion);
                    tsEngine.CommitGlobalsToDisk(true);
                }
            }
            else
            {
                // an error is returned when type conflict occurs
                throw new CustomException(Resources.Resources.ERR_SEQ_TYPE_CONFLICT, showAsMsgBox: true);
            }
        }

        /// <summary>
        /// Called before every load and during unload and shutdown, whether or not a file is
        /// loaded. Modules and type palettes are unloaded first, and then the file is closed
        /// through the application manager. If that fails, the code collects garbage, pauses one
        /// second, unloads again and releases the file through the engine instead.
        /// </summary>
        private void UnloadSequenceFile()
        {
            // unload sequence file if loaded
            try
            {
                logger.Info("unload and close sequence file");

                // avoid ActiveX exception if model is still executing
                tsEngine.UnloadAllModules();

                // unload all currently registered test type definitions
                tsEngine.UnloadTypePaletteFiles();

                TSHelper.DoSynchronousGCForCOMObjectDestruction();

                try
                {
                    if (tsSeqFile != null)
                    {
                        bool closed = tsAppManager.CloseSequenceFile(tsSeqFile);

                        logger.Debug(closed ? "sequence file was closed" : "sequence file was not closed");

                        if (!closed)
                        {
                            TSHelper.DoSynchronousGCForCOMObjectDestruction();
                            Thread.Sleep(1000);
                            tsEngine.UnloadAllModules();
                            tsEngine.UnloadTypePaletteFiles();

                            bool released = tsEngine.ReleaseSequenceFileEx(tsSeqFile, 0);

                            logger.Debug(released ? "sequence file was released" : "sequence file was not released");
                        }
                    }
                    else
                    {
                        logger.Debug("sequence file is null");
                    }
                }

                catch (Exception)
                {
                    logger.Debug("sequence file was null");
                }

                // The controller execution, both files and the state array are dropped together,
                // so IsReady and IsSequenceLoaded become false and GetStationState returns INVALID
                // afterwards.
                ReleaseComObject(tsMainExecution);
                ReleaseComObject(tsSeqFile);
                ReleaseComObject(tsProcModSeqFile);
                ReleaseComObject(tsStationStates);

                tsMainExecution = null;
                tsSeqFile = null;
                tsProcModSeqFile = null;
                tsStationStates = null;

                TSHelper.DoSynchronousGCForCOMObjectDestruction();
            }
            catch (Exception ex)
            {
                // Errors are reported through the error service and not rethrown, so the async
                // operation goes on to load or shut down.
                ServiceLocator.Resolve<RENDANOR.LTT.Services.ErrorService.IErrorService>().ErrorHandler(ex);
            }
        }
        #region IDispose implementation

        // shut down procedure which releases TestStand resources
        // returns true if the controller was not initialized
        public bool Shutdown()
        {
            // Returns false when an asynchronous shutdown was requested, in which case
            // ShutdownFinished follows later, and true when the controller was never initialized.
            if (IsInitialized)
            {
                logger.Info("start shutdown");

                // get current values of TestStand runtime settings
                // then enable breakpoints to be sure that user can intercept it
                tsEngine.StationOptions.DisableResults = false;
                // Reverses the runtime settings made in the constructor: results are enabled,
                // breakpoints switched on, and the time limit disabled with a different action.
                tsEngine.StationOptions.BreakpointsEnabled = true;

                // disable time limit
                tsEngine.StationOptions.SetTimeLimitEnabled((TestStand.TimeLimitTypes)0, (TestStand.TimeLimitOperations)2, false);
                tsEngine.StationOptions.SetTimeLimitAction((TestStand.TimeLimitTypes)0,
                    (TestStand.TimeLimitOperations)2, (TestStand.TimeLimitActions)2);

                StartAsyncOperation(AsyncOperationType.ASYNC_SHUTDOWN);

                return false;
            }

            return true;
        }

        // called when the AxApplicationManager has shut down
        private void AppManagerShutdownFinished(object sender, EventArgs e)
        {
            // Runs when the application manager raises ExitApplication after the worker called
            // tsAppManager.Shutdown. Every remaining COM reference is released before the control
            // is disposed, and ShutdownFinished is raised directly on this thread, without
            // dispatcher marshalling.
            logger.Info("shutdown finished");

            // release all socket executions
            foreach (TestExecutionInfo execInfo in testExecutions)
            {
                ReleaseComObject(execInfo.Execution);
                execInfo.Execution = null;
            }

            ReleaseComObject(tsMainExecution);
            ReleaseComObject(tsSeqFile);
            ReleaseComObject(tsProcModSeqFile);
            ReleaseComObject(tsEngine);

            tsMainExecution = null;
            tsSeqFile = null;
            tsProcModSeqFile = null;
            tsEngine = null;

            // dispose the application manager
            tsAppManager.Dispose();

            // Release all COM objects
            TSHelper.DoSynchronousGCForCOMObjectDestruction();

            // notify caller
            if (ShutdownFinished != null)
            {
                ShutdownFinished(this, new EventArgs());
            }
        }

        #endregion IDispose implementation

        #endregion ITestExecController implementation
    }
}
