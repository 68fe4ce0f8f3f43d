/*
 * Turns TestStand step results into pass/fail statuses, UI messages and persisted measurement
 * records for one test station. InitializeMeasurementRecording loads the configuration, builds the
 * shared TestContainerSpec and creates one recorder model per configured output type (database,
 * CSV, MDF4); AddRecorder and RemoveRecorder change that list later. ProcessResult filters out
 * skipped and non-test steps, wraps the step in a TestResult, posts failed or process-all results
 * to the UI, and passes recordable results through the RecordTracker to every model.
 * EvaluateLttStepStatus works separately, inside the running sequence, to compute a limit step's
 * status. Writes to the models go through one static lock, and COM references handed in by
 * TestStand are released explicitly.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using NationalInstruments.TestStand.Interop.API;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace RENDANOR.LTT.TS
{
    /// <summary>
    /// Derives from MarshalByRefObject so that callers in another application domain reach it
    /// through a proxy; how long that proxy stays alive is set by InitializeLifetimeService.
    /// </summary>
    public class ResultProcessor : MarshalByRefObject
    {
        /// <summary>
        /// Status strings written to Step.Result.Status by EvaluateLttStepStatus and returned by
        /// CheckLimits.
        /// </summary>
        private const string FAILED = "Failed";

        private const string PASSED = "Passed";

        /// <summary>
        /// Static, so it is shared by every ResultProcessor in the application domain:
        /// PersistRecord and WriteHistoryInfo from all instances are serialised through it.
        /// </summary>
        private static readonly object _lockObject = new object();

        private Logger _appLog = LogManager.GetLogger("ltt.app");

        /// <summary>
        /// Set by InitializeMeasurementRecording and null before that; ToString and
        /// IsMonitorStation check for null, and every model initializer passes it to
        /// CreateTestContainer.
        /// </summary>
        private TestContainerSpec _containerSpec;

        private LttDataRecordingConfig _recordingConfig;

        private LttHistoryColumnConfig _historyConfig;

        /// <summary>
        /// Decides, for each result factory, whether a record may be written in the current
        /// interval; created from the recording config during initialization.
        /// </summary>
        private RecordTracker _recordTracker;

        /// <summary>
        /// Active recorders. AddRecorder keeps at most one per concrete model type;
        /// InitializeMeasurementRecording appends them in the order database, CSV, MDF4.
        /// </summary>
        private List<IMesDatModel> _models = new List<IMesDatModel>();

        /// <summary>
        /// Copied into the container spec as StationID; the parameterless constructor sets "-1".
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// A new GUID per instance, used only in log lines to tell instances with the same ID
        /// apart.
        /// </summary>
        public string UID { get; private set; }

        public IMesDatModel Model
        {
            get
            {
                // With no recorder this returns null; otherwise it returns the first one, e.g. the
                // database model when both database and CSV output are configured.
                if (this._models.Count <= 0)
                {
                    return null;
                }

                return this._models[0];
            }
        }

        public override string ToString()
        {
            if (_containerSpec != null)
            {
                return _containerSpec.ToString();
            }

            return base.ToString();
        }

        #region Construction/Destruction/initialization

        /// <summary>
        /// Chains to the ID constructor with "-1", so an instance created this way logs and records
        /// as station "-1" until ID is set.
        /// </summary>
        public ResultProcessor()
            : this("-1")
        {
        }

        /// <summary>
        /// The finalizer only logs; models are disposed by CleanupMeasurementRecording, not here.
        /// </summary>
        ~ResultProcessor()
        {
            _appLog.Debug("ResultProcessor[" + ID + "](" + UID + "): destructed");
        }

        public ResultProcessor(string ID)
        {
            this.ID = ID;
            UID = Guid.NewGuid().ToString();
            _appLog.Debug("ResultProcessor[" + ID + "](" + UID + "): created");
        }

        /// <summary>
        /// Called when TestStand Session closes
        /// </summary>
        public void CleanupMeasurementRecording()
        {
            _appLog.Debug("ResultProcessor[" + ID + "](" + UID + "): cleanup");
            // Disposes every recorder currently in the list; the list itself is not cleared.
            foreach (var item in _models)
            {
                item.Dispose();
            }
        }

        #endregion Construction/Destruction/initialization

        #region TestStand Interfaces/Methods

        /// <summary>
        /// Called from within TestStand Test Sequence
        /// </summary>
        /// <param name="context"></param>
        public void EvaluateLttStepStatus(SequenceContext context)
        {
            // Substring match: DynamicLttLimitTest, DynamicLttLimitTestNoLog and
            // StaticLttLimitTest all pass; any other step only has its context reference released.
            if (!context.Step.StepType.Name.Contains("LttLimitTest"))
            {
                //is not an ltt limit test -> release com object and return
                ReleaseComObject(context);
                // Clears the local parameter only; the caller's reference is unaffected.
                context = null;
                return;
            }

            // Every step and result value below is read and written by lookup path through this
            // one PropertyObject view of the context.
            var propertyObject = context.AsPropertyObject();

            // The stored number is cast to the enum; a value outside NUMERIC and STRING sets
            // neither result nor status below.
            var dataType = (LimitDataType)(int)propertyObject.GetValNumber("Step.LimitStepData.LimitData.DataType", 0);

            // These four values are expression texts, not data; EvaluateEx below turns each into a
            // PropertyObject whose own value is then read with an empty lookup path.
            var dataSource = propertyObject.GetValString("Step.LimitStepData.DataSource", 0);
            var signalName = propertyObject.GetValString("Step.LimitStepData.LimitData.SignalName", 0);
            var limitName = propertyObject.GetValString("Step.LimitStepData.LimitData.LimitName", 0);
            var dutType = propertyObject.GetValString("Step.LimitStepData.LimitData.DutType", 0);

            PropertyObject dataSourcePropObj = propertyObject.EvaluateEx(dataSource, 0);
            PropertyObject signalPropObj = propertyObject.EvaluateEx(signalName, 0);
            PropertyObject limitPropObj = propertyObject.EvaluateEx(limitName, 0);
            PropertyObject dutTypePropObj = propertyObject.EvaluateEx(dutType, 0);

            // Exact name comparison, so Found is written only for the static step type; for the
            // dynamic types it keeps whatever value it already had.
            if (context.Step.StepType.Name.Equals("StaticLttLimitTest"))
            {
                //write found = true as static limit step will always find the limits
                propertyObject.SetValBoolean("Step.LimitStepData.LimitData.Found", 0, true);
            }

            //set unit
            var unit = propertyObject.GetValString("Step.LimitStepData.LimitData.Unit", 0);
            // The limit's unit becomes the result unit before the value is stored.
            propertyObject.SetValString("Step.Result.Units", 0, unit);

            //set result value
            switch (dataType)
            {
                case LimitDataType.NUMERIC:
                    // A data type other than NUMERIC or STRING matches neither case, so no result
                    // value is written.
                    propertyObject.SetValNumber("Step.Result.Numeric", 0, dataSourcePropObj.GetValNumber(string.Empty, 16));
                    break;

                case LimitDataType.STRING:
                    propertyObject.SetValString("Step.Result.String", 0, dataSourcePropObj.GetValString(string.Empty, 0));
                    break;
            }

            //write signal and limit name in custom used step result props
            propertyObject.SetValString("Step.LimitStepData.Signal", 0, signalPropObj.GetValString(string.Empty, 0));
            // The evaluated signal, limit and DUT type values replace their expression texts in
            // these step properties.
            propertyObject.SetValString("Step.LimitStepData.Limit", 0, limitPropObj.GetValString(string.Empty, 0));
            propertyObject.SetValString("Step.LimitStepData.DutType", 0, dutTypePropObj.GetValString(string.Empty, 0));

            //check limits
            switch (dataType)
            {
                case LimitDataType.NUMERIC:
                    {
                        // NumVal1 is the low limit and NumVal2 the high limit.
                        double value = propertyObject.GetValNumber("Step.Result.Numeric", 0);
                        // The value is read back from Step.Result.Numeric, which was written from
                        // the data source just above.
                        double low = propertyObject.GetValNumber("Step.LimitStepData.LimitData.NumVal1", 0);
                        double high = propertyObject.GetValNumber("Step.LimitStepData.LimitData.NumVal2", 0);
                        var comparator = propertyObject.GetValString("Step.LimitStepData.Comparator", 0);

                        // CheckLimits takes high before low. An unknown or empty comparator makes
                        // it return an empty string, which then becomes the status.
                        propertyObject.SetValString("Step.Result.Status", 0, CheckLimits(value, high, low, comparator));
                        break;
                    }
                case LimitDataType.STRING:
                    {
                        var value = propertyObject.GetValString("Step.Result.String", 0);
                        var expectedValue = propertyObject.GetValString("Step.LimitStepData.LimitData.StringVal", 0);
                        // An ordinal, case-sensitive comparison: "ABC" against "abc" gives Failed.
                        propertyObject.SetValString("Step.Result.Status", 0, value.Equals(expectedValue) ? PASSED : FAILED);
                        break;
                    }
            }

            //handle ltt ssv evaluation
            if (propertyObject.Exists("Step.LimitStepData.SsvErrorCounter", 0))
            {
                // When the counter property exists, it decides the status instead of the limit
                // check: 0 gives Passed, 3 gives Failed even for a value inside its limits, and a
                // negative count keeps the limit result.
                if (propertyObject.GetValNumber("Step.LimitStepData.SsvErrorCounter", 0) == 0)
                {
                    propertyObject.SetValString("Step.Result.Status", 0, PASSED);
                }
                else if (propertyObject.GetValNumber("Step.LimitStepData.SsvErrorCounter", 0) > 0)
                {
                    propertyObject.SetValString("Step.Result.Status", 0, FAILED);
                }
            }

            // Releases the four evaluated objects first, then the property object and the context;
            // ReleaseComObject leaves non-COM objects untouched.
            ReleaseComObject(dataSourcePropObj);
            ReleaseComObject(signalPropObj);
            ReleaseComObject(limitPropObj);
            ReleaseComObject(dutTypePropObj);
            ReleaseComObject(propertyObject);
            ReleaseComObject(context);

            // Nulling these locals removes the last managed references once their COM counts are
            // released.
            dataSourcePropObj = null;
            signalPropObj = null;
            limitPropObj = null;
            dutTypePropObj = null;
            propertyObject = null;
            context = null;
        }

        /// <summary>
        /// Called from within TestStand Test Sequence
        /// Create ltt measurement records folder in specified path (<see cref="LttTestConfig.DataLogsBasePath"/>).
        /// Also create TestContainer-file to write measurement data to.
        /// </summary>
        /// <param name="projectID">SAP project number</param>
        /// <param name="orderID">SAP test order number</param>
        /// <param name="dutType">type of device under test</param>
        /// <param name="dutName">name of device under test</param>
        public void InitializeMeasurementRecording(string projectID, string orderID, string dutType, string dutName)
        {
            // Used only to time each model's initialization for the debug log.
            Stopwatch _sw = new Stopwatch();

            // The model initializers below read database settings, the project name and the logs
            // path from GlobalConfig.MainConfig.
            GlobalConfig.LoadMainConfig(reset: false);
            _recordingConfig = GlobalConfig.LoadDataRecordingConfig();
            _historyConfig = GlobalConfig.LoadHistoryConfig();
            // The tracker is built from the recording config loaded on the previous line.
            _recordTracker = new RecordTracker(_recordingConfig);
            // Must be built before any model: every initializer passes it to CreateTestContainer,
            // and the MDF initializer filters measurements by its DutType.
            _containerSpec = new TestContainerSpec
            {
                StationID = ID,
                ProjectID = projectID,
                TestOrderID = orderID,
                DutType = dutType,
                DutName = dutName
            };
            _appLog.Debug("ResultProcessor[" + ID + "](" + UID + "): init " + projectID + ", " + orderID + ", " + dutType + ", " + dutName);

            // Each output type is checked on its own, so any combination can be active at once.
            // _models is not cleared here, so entries from an earlier call or from AddRecorder
            // stay in the list.
            if (this._recordingConfig.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Database))
            {
                _sw.Restart();
                IMesDatModel model = this.InitializeDbRecording();
                this._models.Add(model);
                _sw.Stop();
                _appLog.Debug($"ResultProcessor[{ID}]({UID}): init DB: {_sw.ElapsedMilliseconds} ms");
            }

            if (this._recordingConfig.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Csv))
            {
                _sw.Restart();
                IMesDatModel model = this.InitializeCSVRecording();
                this._models.Add(model);
                _sw.Stop();
                _appLog.Debug($"ResultProcessor[{ID}]({UID}): init CSV: {_sw.ElapsedMilliseconds} ms");
            }

            if (this._recordingConfig.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4))
            {
                _sw.Restart();
                IMesDatModel model = this.InitializeMDFRecording();
                this._models.Add(model);
                _sw.Stop();
                _appLog.Debug($"ResultProcessor[{ID}]({UID}): init MDF: {_sw.ElapsedMilliseconds} ms");
            }
        }

        /// <summary>
        /// Process test step result values and make them available in result UI
        /// and persist record
        /// </summary>
        /// <param name="context">Context variable from TestStand</param>
        /// <param name="step">The step which result is active</param>
        public void ProcessResult(SequenceContext context, Step step)
        {
            // ignoreConfig false is forwarded to MeasurementRecordSetFactory;
            // ProcessResultIgnoreConfig below passes true instead.
            ProcessResult(context, step, false);
        }

        public void ProcessResultIgnoreConfig(SequenceContext context, Step step)
        {
            ProcessResult(context, step, true);
        }

        public void WriteHistoryInfo(object[] values)
        {
            // Uses the same static lock as PersistRecord, so a history row is never written to a
            // model while another thread is writing a measurement to it.
            lock (_lockObject)
            {
                // Matches the exact runtime type, so only a MesDatMdfModel instance receives
                // history rows; without one the call does nothing.
                var mdfModel = this._models.FirstOrDefault(x => x.GetType() == typeof(MesDatMdfModel));
                // The channel depends on IsMonitorStation: a DUT type containing "monitor" in any
                // letter case writes to the monitor history channel, otherwise to the DUT history
                // channel.
                if (mdfModel != null)
                {
                    ((MesDatMdfModel)mdfModel).WriteStringData(this.IsMonitorStation() ? MesDatMdfModel.MONITOR_HISTORY_CHANNEL_NAME : MesDatMdfModel.DUT_HISTORY_CHANNEL_NAME, values);
                }
            }
        }

        #endregion TestStand Interfaces/Methods

        #region .NET Remoting Members

        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            // Lease settings can only be changed while the lease is still in its Initial state.
            // After that, each remote call renews it to at least 30 seconds, and a sponsor gets 5
            // seconds to answer before the object may be disconnected.
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.FromSeconds(30.0);
                lease.RenewOnCallTime = TimeSpan.FromSeconds(30.0);
                lease.SponsorshipTimeout = TimeSpan.FromSeconds(5.0);
            }
            return lease;
        }

        #endregion .NET Remoting Members

        /// <summary>
        /// adds a new recorder if the modelType does not already exist in this._models
        /// </summary>
        /// <param name="modelType"></param>
        public void AddRecorder(LttDataRecordingConfig.RecordingOutputTypeEnum modelType)
        {
            IMesDatModel model = null;

            // For None this gives a null type, which matches no model, so the switch below is
            // reached and returns.
            var recorderType = this.GetMeasDataType(modelType);
            // Duplicate requests are ignored: adding Csv while a CSV model exists creates nothing
            // new.
            if (this._models.Any(x => x.GetType() == recorderType))
            {
                return;
            }

            switch (modelType)
            {
                case LttDataRecordingConfig.RecordingOutputTypeEnum.Database:
                    model = this.InitializeDbRecording();
                    break;

                case LttDataRecordingConfig.RecordingOutputTypeEnum.Csv:
                    model = this.InitializeCSVRecording();
                    break;

                case LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4:
                    model = this.InitializeMDFRecording();
                    break;

                case LttDataRecordingConfig.RecordingOutputTypeEnum.None:
                    return;
            }

            // The new model uses the current _recordingConfig and _containerSpec, so
            // InitializeMeasurementRecording must have run first.
            this._models.Add(model);
        }

        /// <summary>
        /// removes an recorder from this._models
        /// </summary>
        /// <param name="modelType"></param>
        public void RemoveRecorder(LttDataRecordingConfig.RecordingOutputTypeEnum modelType)
        {
            var type = this.GetMeasDataType(modelType);
            // Removes every model of that exact type from the list; Dispose is not called on them
            // here.
            this._models.RemoveAll(x => x.GetType() == type);
        }

        /// <summary>
        /// Overwrites the name of the csv log files with the given string
        /// </summary>
        /// <param name="name"></param>
        public void OverwriteMeasurementFilename(string name)
        {
            foreach (var recModel in this._models)
            {
                // Only CSV models take the overriding container name; other recorders are skipped.
                if (recModel is MesDatCsvModel)
                {
                    ((MesDatCsvModel)recModel).SetOverwriteContainerName(name);
                }
            }
        }

        /// <summary>
        /// Resets the name value in the csv files to its default value
        /// </summary>
        public void ResetMeasurementFilename()
        {
            foreach (var recModel in this._models)
            {
                if (recModel is MesDatCsvModel)
                {
                    ((MesDatCsvModel)recModel).ResetOverwriteContainerName();
                }
            }
        }

        /// <summary>
        /// check if test step result are valid for ltt processing
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public static bool IsValidResult(Step step)
        {
            // The "Test" substring covers every limit step type name in LttTsConstants; the two
            // MesSy communication types do not contain "Test" and are accepted through their
            // prefixes. For example, "PassFailTest" passes and "Action" does not.
            return step.StepType.Name.Contains("Test")
                    || step.StepType.Name.StartsWith("MesSyI_CAN_Communication")
                    || step.StepType.Name.StartsWith("MesSyII_DUT_Communication");
        }

        /// <summary>
        /// Tries to apply the given format string to the given value, depending 
        /// on format string and value format string is a printf like string, with the notable exception of the %b specifier
        /// we do not support the following specifiers: o, n, e, E, g, G, A, a
        /// </summary>
        /// <param name="value">value to be formatted</param>
        /// <param name="formatString">format string</param>
        /// <returns>a string with the formatted value</returns>
        public static string GetFormattedValue(object value, string formatString)
        {
            // Any exception inside is swallowed and the method falls back to value.ToString().
            // That includes a null formatString reaching EndsWith, and a hex or binary specifier
            // used with a value that is not a boxed double.
            try
            {
                if (formatString != null)
                {
                    // Only exact specifier strings match here; "%5x" does not and goes on to the
                    // "f" check.
                    switch (formatString)
                    {
                        case "%i":
                            // Convert.ToInt32 rounds a double to the nearest even integer on ties,
                            // so 2.5 gives "2" and 3.5 gives "4".
                            int inumber = Convert.ToInt32(value);
                            return inumber.ToString();

                        case "%x":
                        case "%X":
                        case "%#x":
                        case "%#X":
                            // The value must be a boxed double for this chain of casts; 255.0
                            // gives "0xFF".
                            return "0x" + Convert.ToString((long)(uint)(double)value, 16).ToUpper();

                        case "%b":
                        case "%B":
                        case "%#b":
                        case "%#B":
                            // 5.0 gives "0b101"; no padding is applied.
                            return "0b" + Convert.ToString((long)(uint)(double)value, 2);
                    }
                }

                //check for f specifier
                if (formatString.EndsWith("f"))
                {
                    // The precision is whatever number Utils.ExtractNumberFromString finds in the
                    // format string, cast to int.
                    var precision = (int)Utils.ExtractNumberFromString(formatString);

                    // A non-zero precision formats with the invariant culture, e.g. 3 and 1.23456
                    // give "1.235". A precision of 0 uses "{0:F}" with the current culture and its
                    // default number of decimal digits.
                    return precision != 0 ? string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0:F" + precision.ToString() + "}", value) : string.Format("{0:F}", value);
                }
            }
            catch (Exception)
            {
            }

            //no matches, just return to default value
            return value.ToString();
        }

        #region Private Functions

        private void ProcessResult(SequenceContext context, Step step, bool ignoreConfig)
        {
            // Skipped steps produce neither a UI message nor a record.
            if (step.GetRunModeEx(Type.Missing).Equals("Skip") || step.ResultStatus == "Skipped")
            {
                return;
            }
            if (IsValidResult(step))
            {
                TestResult result = new TestResult(context, step);
                SendResultToGUI(context, result);
                // The UI message has already been sent at this point; a result whose ErrorNumber
                // is -1 is only kept out of recording.
                if (result.ErrorNumber != -1)
                {
                    this.RecordResult(new MeasurementRecordSetFactory(this._recordingConfig, context, result, ignoreConfig));
                }
            }
            ReleaseComObject(context);
            ReleaseComObject(step);
        }

        private void SendResultToGUI(SequenceContext context, TestResult result)
        {
            // Only failed results, or results marked to process all, reach the UI.
            if (result.Failed || result.ProcessAll)
            {
                int station = (int)context.AsPropertyObject().GetValNumber("Runstate.TestSockets.MyIndex", 0);
                // The socket index goes in as the numeric argument and the TestResult as the
                // object argument; false means the message is posted without waiting for the UI to
                // handle it.
                context.Thread.PostUIMessageEx(UIMessageCodes.UIMsg_UserMessageBase + 20, (double)station, "TestResult", result, false);
            }
        }

        /// <summary>
        /// Takes the given recordFactory and gives it to all active recorders. Therefore all available results are extracted from the recordFactory if it is necessary to record a result.
        /// The decission of wether or not a result needs to be recorded is done by checking for its value change - This checking is done with this._recordTracker.
        /// </summary>
        /// <param name="recordFactory"></param>
        private void RecordResult(MeasurementRecordSetFactory recordFactory)
        {
            // With no models, nothing is recorded, so processors that were never initialized just
            // skip recording.
            if (DataRecordingIsTurnedOn())
            {
                if (this._models.Count == 0)
                {
                    throw new InvalidOperationException("data recording is not initialized");
                }

                // The tracker gets a chance to reset before the record is built, so the persist
                // check that follows sees the current interval.
                this._recordTracker.CheckForTrackerReset(recordFactory);
                MeasurementRecordSet record = recordFactory.GetRecord();

                if (record != null && this._recordTracker.CanResultDataBePersisted(recordFactory))
                {
                    PersistRecord(record);
                    // The result is marked as persisted only after PersistRecord returns, so a
                    // write that throws leaves it unmarked.
                    this._recordTracker.SetResultAlreadyPersistenInCurrentIntervall(recordFactory);
                }
            }
        }

        private void PersistRecord(MeasurementRecordSet record)
        {
            lock (_lockObject)
            {
                // Models are written in list order; an exception from one stops the writes to the
                // models after it.
                foreach (var model in this._models)
                {
                    model.WriteMeasurement(this._containerSpec, record);
                }
            }
        }

        private bool DataRecordingIsTurnedOn()
        {
            return this._models.Count > 0;
        }

        /// <summary>
        /// Releases the COM object comes passed; an object that is no COM object has nothing to release.
        /// NOTE: Needed because the usual TestStand way to release the com object the process used is not working with a .NET-MDF dll in place.
        /// </summary>
        /// <param name="obj">The object</param>
        private void ReleaseComObject(object obj)
        {
            // Non-COM objects pass through untouched. Setting obj to null only clears this
            // parameter copy, which is why callers also null their own variables afterwards.
            if (Marshal.IsComObject(obj))
                Marshal.ReleaseComObject(obj);
            obj = null;
        }

        /// <summary>
        /// formats a given string into its correct double value
        /// hex or bin strings become int values
        /// comma and decimal separators are formatted
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double FormatedValueToDouble(string value)
        {
            if (value.StartsWith("0x"))
            {
                int temp = int.MinValue;
                bool isValue = int.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out temp);

                if (isValue)
                {
                    return temp;
                }
            }
            if (value.StartsWith("0b"))
            {
                return Convert.ToInt32(value.Substring(2), 2);
            }

            return Convert.ToDouble(value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        private string CheckLimits(double value, double high, double low, string comparisonType)
        {
            var checkResult = string.Empty;
            switch (comparisonType)
            {
                // The single-sided checks EQ, NE, GT and GE compare against low only.
                case "EQ":
                    checkResult = (value == low) ? PASSED : FAILED;
                    break;
                case "NE":
                    checkResult = (value != low) ? PASSED : FAILED;
                    break;
                case "GT":
                    checkResult = (value > low) ? PASSED : FAILED;
                    break;
                // LT and LE compare against high only.
                case "LT":
                    checkResult = (value < high) ? PASSED : FAILED;
                    break;
                case "GE":
                    checkResult = (value >= low) ? PASSED : FAILED;
                    break;
                case "LE":
                    checkResult = (value <= high) ? PASSED : FAILED;
                    break;
                // The two-sided codes from here to GTLE pass inside the range. For low 1 and high
                // 5, the value 5 fails GELT and passes GELE.
                case "GTLT":
                    checkResult = (value > low && value < high) ? PASSED : FAILED;
                    break;
                case "GELE":
                    checkResult = (value >= low && value <= high) ? PASSED : FAILED;
                    break;
                case "GELT":
                    checkResult = (value >= low && value < high) ? PASSED : FAILED;
                    break;
                case "GTLE":
                    checkResult = (value > low && value <= high) ? PASSED : FAILED;
                    break;

                // These four codes pass outside the range instead; for low 1 and high 5, the value
                // 5 passes LEGE but fails LTGT.
                case "LTGT":
                    checkResult = (value < low || value > high) ? PASSED : FAILED;
                    break;
                case "LEGE":
                    checkResult = (value <= low || value >= high) ? PASSED : FAILED;
                    break;
                case "LTGE":
                    checkResult = (value < low || value >= high) ? PASSED : FAILED;
                    break;
                case "LEGT":
                    checkResult = (value <= low || value > high) ? PASSED : FAILED;
                    break;
            }
            // An unrecognised comparison type returns the empty string set at the start.
            return checkResult;
        }

        private bool IsMonitorStation()
        {
            if (this._containerSpec == null)
            {
                return false;
            }

            // A case-insensitive substring test: "Monitor_A" gives true.
            return this._containerSpec.DutType.ToLower().Contains("monitor");
        }

        private Type GetMeasDataType(LttDataRecordingConfig.RecordingOutputTypeEnum modelType)
        {
            // None and any other value give null, which AddRecorder and RemoveRecorder then match
            // against no model.
            Type measDataType = null;
            switch (modelType)
            {
                case LttDataRecordingConfig.RecordingOutputTypeEnum.Database:
                    measDataType = typeof(MesDatDbModel);
                    break;

                case LttDataRecordingConfig.RecordingOutputTypeEnum.Csv:
                    measDataType = typeof(MesDatCsvModel);
                    break;

                case LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4:
                    measDataType = typeof(MesDatMdfModel);
                    break;
            }

            return measDataType;
        }

        private IMesDatModel InitializeDbRecording()
        {
            string station = Environment.MachineName;
            string projectName = GlobalConfig.MainConfig.LttSettings.ProjectName;
            string dbName = GlobalConfig.MainConfig.DbSettings.ConfigDbServer;
            string dbUser = GlobalConfig.MainConfig.DbSettings.ConfigDbUser;
            string dbPass = GlobalConfig.MainConfig.DbSettings.ConfigDbPass;
            // For machine "ST01" and project "P" the container is "LttMeas_ST01_P", so each
            // machine and project pair gets its own container.
            string containerName = $"LttMeas_{station}_{projectName}";

            IMesDatModel recDbModel = new MesDatDbModel(dbName, dbUser, dbPass);
            recDbModel.DecimalSeparator = this._recordingConfig.DecimalSeparator;
            recDbModel.FractSecondSeparator = this._recordingConfig.MillisecondsSeparator;
            // Initialize must run before CreateTestContainer; the separators are set first so that
            // they are in place for it.
            recDbModel.Initialize(containerName, ModelDirection.Writer);
            recDbModel.CreateTestContainer(this._containerSpec, false);

            return recDbModel;
        }

        private IMesDatModel InitializeCSVRecording()
        {
            IMesDatModel recCsvModel = new MesDatCsvModel();
            recCsvModel.DecimalSeparator = this._recordingConfig.DecimalSeparator;
            recCsvModel.FractSecondSeparator = this._recordingConfig.MillisecondsSeparator;
            // CSV output goes under DataLogsBasePath, with the same separator settings as the
            // database model.
            recCsvModel.Initialize(GlobalConfig.MainConfig.Paths.DataLogsBasePath, ModelDirection.Writer);
            recCsvModel.CreateTestContainer(this._containerSpec, false);

            return recCsvModel;
        }

        private IMesDatModel InitializeMDFRecording()
        {
            // A configured measurement with no DutType applies to every DUT; otherwise its DutType
            // must equal the container's DutType exactly.
            List<Measurement> measuraments = this._recordingConfig.Measurements
                .Where(x => x.DutType == null || x.DutType.Equals(this._containerSpec.DutType))
                .Select(x => new Measurement { ID = (uint)x.ID, Name = x.Name }).ToList();
            // Stored on the shared _containerSpec, which every model also receives in
            // WriteMeasurement.
            this._containerSpec.Measurements = measuraments;

            var model = new MesDatMdfModel();
            model.Initialize(GlobalConfig.MainConfig.Paths.DataLogsBasePath, ModelDirection.Writer);

            // get the names from the config, if a name doesn't exist use the name of the undefined column id
            List<string> columnNames = new List<string>();
            foreach (var columnId in LttHistoryColumnConfig.ColumnsForMdf)
            {
                var name = this._historyConfig.GetName(columnId);
                if (columnId == HistoryColumnID.Time)
                {
                    // The Time column is always named "Original Date", whatever the history config
                    // says.
                    name = "Original Date";
                }

                // A column with no configured name is labelled with the name of
                // HistoryColumnID.undefined.
                columnNames.Add(name ?? HistoryColumnID.undefined.ToString());
            }

            // Both history groups get the same columns and are defined before CreateTestContainer;
            // WriteHistoryInfo later picks one of them.
            model.DefineStringChannelGroup(MesDatMdfModel.DUT_HISTORY_CHANNEL_NAME, columnNames.ToArray());
            model.DefineStringChannelGroup(MesDatMdfModel.MONITOR_HISTORY_CHANNEL_NAME, columnNames.ToArray());
            model.CreateTestContainer(this._containerSpec, false);

            return model;
        }

        #endregion Private Functions
    }
}
