/*
 * Presents one test group: it resolves the group's stations, power supplies and temperature
 * sensors from a new LttConfigModel on every read, and collects live readings pushed by the static
 * TestExec.StationHwValue event. The constructor subscribes to that event and calls Update. Update
 * refreshes the simulation flags, reselects the first enabled station and prunes stale readings,
 * then raises change notifications. OnChangedHwValue keeps only readings from modules assigned to
 * this group and stores them through SetHwValue. It turns nonzero PS and TS error codes into
 * TestResult entries queued to every station of the group. IsInConfigMode switches several getters
 * to placeholder or locally edited values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.TS;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.ViewModels.TestStation;

namespace RENDANOR.LTT.ViewModels.TestGroup
{
    public class TestGroupViewModel : ViewModelBase
    {
        #region PRIVATE CLASS MEMBERS

        /// <summary>
        /// Display indices of the assigned stations. In config mode it holds what the
        /// AssignedTestStations setter parsed; outside config mode every getter read overwrites it
        /// from the configuration.
        /// </summary>
        int[] _testStationIndizes;
        private TestSystemHwValue _tccValue;
        private MainViewModel _mainViewModel;
        private DelegateCommand _startGroupCommand;
        private DelegateCommand _stopGroupCommand;
        private TestStationCollection _allTestStations;
        /// <summary>
        /// First enabled station of the group, chosen in UpdateStationAssignments. OperationMode
        /// and TCC notifications are forwarded from this station only.
        /// </summary>
        private TestStationViewModel _firstTestStation;
        /// <summary>
        /// One-based position of the group (constructor index plus one), compared against the
        /// module index of TCC readings.
        /// </summary>
        private int _grpIndex;
        #endregion

        /// <summary>
        /// Set by UpdateSimStates; true when at least one module of that kind is configured as
        /// simulated.
        /// </summary>
        public bool PsSimulated { get; private set; }
        public bool TsSimulated { get; private set; }
        public bool TccSimulated { get; private set; }

        public int GroupId { get; private set; }
        public string GroupName
        {
            get
            {
                // In config mode a fixed placeholder is shown instead of querying the
                // configuration.
                if (IsInConfigMode)
                    return "Group1";
                // Each read opens and disposes its own configuration model, so every binding
                // refresh queries the configuration again.
                using (var cfgModel = new LttConfigModel())
                    return cfgModel.GetGroupName(GroupId);
            }
        }
        public bool IsInConfigMode
        {
            get;
            set;
        }
        public string AssignedTestStations
        {
            get
            {
                // In config mode the edited indices are shown unchanged. For example, a set value
                // of "1,,3" was stored as [1,3] and reads back as "1,3".
                if (IsInConfigMode)
                    return string.Join(",", _testStationIndizes);
                using (var cfgModel = new LttConfigModel())
                {
                    _testStationIndizes = cfgModel.GetStationDisplayIndizesForGroup(GroupId);
                    return _testStationIndizes != null ? string.Join(",", _testStationIndizes) : null;
                }
            }
            set
            {
                if (value != null)
                {
                    // Empty segments from doubled or trailing commas are dropped. A non-numeric
                    // segment makes Convert.ToInt32 throw, and because ToArray runs before the
                    // assignment, the previous indices are kept.
                    _testStationIndizes = value.Split(',').Where(x => !string.IsNullOrEmpty(x)).Select(x => Convert.ToInt32(x)).ToArray();
                    OnPropertyChanged("AssignedTestStations");
                }
            }
        }

        /// <summary>
        /// Counts the display indices assigned to the group, or 0 when the configuration returns
        /// none.
        /// </summary>
        public int NumberTestStations
        {
            get
            {
                using (var cfgModel = new LttConfigModel())
                {
                    var ids = cfgModel.GetStationDisplayIndizesForGroup(GroupId);
                    return ids != null ? ids.Count() : 0;
                }
            }
        }

        public string AssignedPowerSupplies
        {
            get
            {
                var psIndizes = PsIndizes;
                return psIndizes == null ? null : string.Join(",", psIndizes);
            }
        }

        public string AssignedTempSensors
        {
            get
            {
                var tsIndizes = TsIndizes;
                return tsIndizes == null ? null : string.Join(",", tsIndizes);
            }
        }

        public ObservableCollection<TestSystemHwValue> PsVoltages { get; } = new ObservableCollection<TestSystemHwValue>();
        public ObservableCollection<TestSystemHwValue> PsCurrents { get; } = new ObservableCollection<TestSystemHwValue>();
        public ObservableCollection<TestSystemHwValue> TempValues { get; } = new ObservableCollection<TestSystemHwValue>();
        public ObservableCollection<TestSystemHwValue> HumValues { get; } = new ObservableCollection<TestSystemHwValue>();

        public TestSystemHwValue TccValue
        {
            get { return _tccValue; }
            // Raises TccBits rather than TccValue, because the UI reads the value through its
            // derived bit list.
            private set
            {
                _tccValue = value;
                OnPropertyChanged("TccBits");
            }
        }

        public string OperationMode
        {
            get
            {
                if (_firstTestStation != null)
                    return _firstTestStation.OperationMode;
                else
                    return null;
            }
        }

        public IList<BitViewModel> TccBits
        {
            get
            {
                // Enumerable.Repeat yields the same BitViewModel instance four times, giving a
                // fixed four-entry placeholder.
                if (IsInConfigMode)
                    return Enumerable.Repeat(new BitViewModel(), 4).ToList();
                // A missing reading counts as 0. The raw value and the group's mask are handed to
                // BitViewModel.ToBitViewModel.
                return BitViewModel.ToBitViewModel(TccValue != null ? (ulong)TccValue.Value : 0UL, TccBitMask).ToList();
            }
        }

        public ulong TccBitMask
            {
                get
                {
                    using (var cfgModel = new LttConfigModel())
                    {
                        // Falls back to 255, the low eight bits, when GroupId is not found in
                        // TestGroups.
                        ulong mask = 255;
                        var group = cfgModel.TestGroups.Find(GroupId);
                        if (group != null)
                            mask = (ulong)group.TccMask;
                        return mask;
                    }
                }
        }

        public int[] PsIndizes
        {
            get
            {
                using (var cfgModel = new LttConfigModel())
                    return cfgModel.GetPowerSupplyIndizesForGroup(GroupId);
            }
        }

        public int[] TsIndizes
        {
            get
            {
                using (var cfgModel = new LttConfigModel())
                    return cfgModel.GetTempSensIndizesForGroup(GroupId);
            }
        }

        /// <summary>
        /// Station indices from GetStationIndizesForGroup, matched against TestStationIndex. These
        /// are not the display indices used by AssignedTestStations.
        /// </summary>
        public int[] StationIndizes
        {
            get
            {
                using (var cfgModel = new LttConfigModel())
                    return cfgModel.GetStationIndizesForGroup(GroupId);
            }
        }
        /// <summary>
        /// Filters the shared station collection in its original order. Returns null when the
        /// configuration yields no indices, and builds a new list with a fresh configuration read
        /// on every access.
        /// </summary>
        public IList<TestStationViewModel> StationsForGroup
        {
            get
            {
                var testStationIndizes = StationIndizes;
                if (testStationIndizes == null)
                    return null;
                return _allTestStations.Where(x => testStationIndizes.Contains(x.TestStationIndex)).ToList();
            }
        }
        /// <summary>
        /// The index is the group's position and id its configuration key. The station collection
        /// is shared with the caller, not copied.
        /// </summary>
        public TestGroupViewModel(int index, int id, TestStationCollection testStations, MainViewModel mainViewModel)
            {
                GroupId = id;
                _allTestStations = testStations;
                _grpIndex = index + 1;
                // Update runs here before _mainViewModel is assigned; it does not read that field.
                if (!IsInDesignMode)
                {
                    TestExec.StationHwValue += OnChangedHwValue;
                    Update();
                }
                _mainViewModel = mainViewModel;
            }
        /// <summary>
        /// Simulation flags and station assignments are refreshed first, so the getters read
        /// updated state when the notifications below are raised.
        /// </summary>
        public void Update()
            {
                UpdateSimStates();
                UpdateStationAssignments();

                OnPropertyChanged("GroupName");
                OnPropertyChanged("AssignedTestStations");
                OnPropertyChanged("AssignedPowerSupplies");
                OnPropertyChanged("AssignedTempSensors");
                OnPropertyChanged("PsValues");
                OnPropertyChanged("TempValues");
                OnPropertyChanged("HumValues");
                OnPropertyChanged("OperationMode");
                OnPropertyChanged("TccBits");
            }

        public void UpdateSimStates()
        {
            // Hardware readings are sent by TestExec to every group; only those from modules this
            // group owns are kept.
            var modules = GlobalConfig.ModulesConfig.Modules.ToList();

            bool isPsSimulated = false;
            var psIndizes = PsIndizes;
            foreach (var psIndex in psIndizes)
            {
                // The module name is the enum name plus the assigned index; for example, PS index
                // 2 gives "PS2".
                var moduleName = string.Format("{0}{1}", HwValueType.PS, psIndex);
                // A single simulated module is enough to flag the whole category.
                if (IsSimulated(moduleName))
                    isPsSimulated = true;
            }

            PsSimulated = isPsSimulated;
            bool isTsSimulated = false;
            var tsIndizes = TsIndizes;
            foreach (var tsIndex in tsIndizes)
            {
                var moduleName = string.Format("{0}{1}", HwValueType.TS, tsIndex);
                if (IsSimulated(moduleName))
                    isTsSimulated = true;
            }

            TsSimulated = isTsSimulated;
            // TCC is checked under the bare name "TCC", the same for every group.
            TccSimulated = IsSimulated(HwValueType.TCC.ToString());

            OnPropertyChanged("TsSimulated");
            OnPropertyChanged("TccSimulated");
            OnPropertyChanged("PsSimulated");
        }

        public DelegateCommand StartGroupCommand
        {
            get
            {
                // Created once on first access. CanExecute asks the main view model, so enablement
                // follows the state of all stations, not just this group's.
                if (_startGroupCommand == null)
                    _startGroupCommand = new DelegateCommand(param => StartGroup(), param => _mainViewModel.CanStartAllStations());
                return _startGroupCommand;
            }
        }

        private void StartGroup()
            {
                foreach (var testStation in StationsForGroup)
                {
                    // Only idle stations are started, so repeating the command leaves running
                    // stations alone.
                    if (!testStation.IsRunning)
                        testStation.Start(false);
                }
            }

        public DelegateCommand StopGroupCommand
        {
            get
            {
                if (_stopGroupCommand == null)
                    _stopGroupCommand = new DelegateCommand(param => StopGroup(), param => _mainViewModel.CanStopAllStations());
                return _stopGroupCommand;
            }
        }

        private void StopGroup()
            {
                foreach (var testStation in StationsForGroup)
                {
                    // Only running stations are stopped; idle ones are skipped.
                    if (testStation.IsRunning)
                        testStation.Stop();
                }
            }

        /// <summary>
        /// A module counts as simulated when its configured path contains ".Sim.lvlibp". An unknown
        /// module name returns false.
        /// </summary>
        private bool IsSimulated(string name)
        {
            string nameInSimulationMode = ".Sim.lvlibp";
            // Exact, case-sensitive name match; the first matching module wins.
            var module = GlobalConfig.ModulesConfig.Modules.Where(x => x.Name.Equals(name)).FirstOrDefault();
            if (module == null)
                return false;

            if (module.Path.Contains(nameInSimulationMode))
                return true;
            else
                return false;
        }
        private void UpdateStationAssignments()
            {
                // The handler is detached before reselection, so a station that is no longer first
                // stops forwarding and no station gets the handler twice.
                if (_firstTestStation != null)
                    _firstTestStation.PropertyChanged -= TestStationPropertyChanged;
                _firstTestStation = null;
                var testStationIndizes = StationIndizes;
                // With no indices the method returns early: no first station is chosen and stale
                // readings are not pruned.
                if (testStationIndizes == null)
                    return;
                foreach (var station in StationsForGroup)
                {
                    // Every station of the group gets the back-reference, whether enabled or not.
                    station.TestGroupVM = this;
                    if (_firstTestStation == null)
                    {
                        // The first enabled station in collection order becomes the source for
                        // OperationMode and TCC notifications; disabled stations are skipped.
                        if (station.Enabled)
                        {
                            _firstTestStation = station;
                        }
                    }
                }

                if (_firstTestStation != null)
                    _firstTestStation.PropertyChanged += TestStationPropertyChanged;

                var psIndizes = PsIndizes;
                // Entries are stored with the module index, which uses the same numbering as the
                // assignment list. PsCurrents and HumValues are not pruned here.
                var psToRemove = PsVoltages.Where(x => !psIndizes.Contains(x.Index)).Select(x => x).ToList();
                foreach (var x in psToRemove)
                {
                    PsVoltages.Remove(x);
                }

                var tsIndizes = TsIndizes;
                // Drops temperature entries whose sensor index is no longer assigned to the group.
                var tsToRemove = TempValues.Where(x => !tsIndizes.Contains(x.Index)).Select(x => x).ToList();
                foreach (var x in tsToRemove)
                {
                    TempValues.Remove(x);
                }
            }

        private void OnChangedHwValue(object sender, TestExecEventData e)
            {
                var hwValue = e.HwValue;
                HwValueType hwType = (HwValueType)hwValue.HwType;

                // Hardware types other than PS, TS and TCC are ignored.
                switch (hwType)
                {
                    case HwValueType.PS:
                        {
                            var psIndizes = PsIndizes;
                            // Every group receives every reading, so readings from modules not
                            // assigned here are dropped.
                            if (psIndizes == null || !psIndizes.Contains(hwValue.ModuleIndex))
                                break;

                            // For PS, Values[0] is the voltage and Values[1] the current. A
                            // missing slot is stored as 0 by SetHwValue.
                            SetHwValue(PsVoltages, hwValue, 0);
                            SetHwValue(PsCurrents, hwValue, 1);
                            HandlePsError(hwValue); //Save PS Erros
                        }
                        break;
                    case HwValueType.TS:
                        {
                            var tsIndizes = TsIndizes;
                            if (tsIndizes == null || !tsIndizes.Contains(hwValue.ModuleIndex))
                                break;

                            SetHwValue(TempValues, hwValue, 0);
                            // Humidity is stored only for sensors that report a second value.
                            if (hwValue.Values.Length > 1)
                            {
                                SetHwValue(HumValues, hwValue, 1);
                            }
                            HandleTsError(hwValue); //Save TS Erros
                        }
                        break;
                    case HwValueType.TCC:
                        // Module index 0 applies to every group. Otherwise it must match the
                        // one-based group position; for example, the group built with index 1
                        // accepts TCC module 2.
                        if (hwValue.ModuleIndex == 0 || _grpIndex == hwValue.ModuleIndex)
                        {
                            // Casting to ulong drops any fractional part; for example, 5.9 becomes
                            // 5.
                            ulong tcc = (ulong)hwValue.Values[0];
                            // Going through the setter raises TccBits. The same value is then
                            // pushed to each station of the group.
                            TccValue = new TestSystemHwValue((HwValueType)hwValue.HwType, hwValue.ModuleIndex, tcc,
                                hwValue.ErrorCode, hwValue.ErrorText == "" ? null : hwValue.ErrorText);
                            foreach (var station in StationsForGroup)
                            {
                                station.TCC = tcc;
                            }
                        }
                        break;
                }
            }

        private void HandlePsError(Services.TestExecution.HwValue hwValue)
            {
                // Error code 0 means no error. StationsForGroup is read again in the loop below,
                // which queries the configuration a second time.
                if (hwValue.ErrorCode != 0 && StationsForGroup != null)
                {
                    var psCond = new TestResult();
                    psCond.Failed = true;
                    switch (hwValue.ErrorCode)
                    {
                        // Limits come from the module parameters of "PS<index>". The actual
                        // voltage is Values[0], checked against MinVoltage..MaxVoltage.
                        case 5100: // Voltage out of range
                            {
                                string lL = GlobalConfig.ModulesConfig.GetModuleParamValue(("PS" + hwValue.ModuleIndex.ToString()), "MinVoltage");
                                string hL = GlobalConfig.ModulesConfig.GetModuleParamValue(("PS" + hwValue.ModuleIndex.ToString()), "MaxVoltage");
                                psCond.ErrorNumber = 5;
                                psCond.ErrorCode = hwValue.ErrorCode;
                                psCond.ErrorMsg = hwValue.ErrorText;
                                psCond.Description = $"PS{hwValue.ModuleIndex} voltage out of range";
                                psCond.ActualValue = hwValue.Values[0];
                                psCond.FormattedActualValue = string.Format("{0:F2}", psCond.ActualValue);
                                // The invariant culture parses "12.5" with a dot, whatever the UI
                                // locale.
                                psCond.ExpectedValue1 = Convert.ToDouble(lL, CultureInfo.InvariantCulture.NumberFormat);
                                psCond.FormatedExpectedValue1 = string.Format("{0:F2}", psCond.ExpectedValue1);
                                psCond.ExpectedValue2 = Convert.ToDouble(hL, CultureInfo.InvariantCulture.NumberFormat);
                                psCond.FormatedExpectedValue2 = string.Format("{0:F2}", psCond.ExpectedValue2);
                                psCond.CompType = "GELE";
                                psCond.SignalName = $"SYS-{psCond.ErrorNumber}";
                            }
                            break;
                        // Over-current: the actual value is Values[1] and the expected range runs
                        // from 0 to the module's CurrentLimit.
                        case 5101:
                            {
                                string ccSet = GlobalConfig.ModulesConfig.GetModuleParamValue(("PS" + hwValue.ModuleIndex.ToString()), "CurrentLimit");
                                psCond.ErrorNumber = 6;
                                psCond.ErrorCode = hwValue.ErrorCode;
                                psCond.ErrorMsg = hwValue.ErrorText;
                                psCond.Description = $"PS{hwValue.ModuleIndex} current out of range";
                                psCond.ActualValue = hwValue.Values[1];
                                psCond.FormattedActualValue = string.Format("{0:F2}", psCond.ActualValue);
                                psCond.ExpectedValue1 = 0;
                                psCond.FormatedExpectedValue1 = string.Format("{0:F2}", psCond.ExpectedValue1);
                                psCond.ExpectedValue2 = Convert.ToDouble(ccSet, CultureInfo.InvariantCulture.NumberFormat);
                                psCond.FormatedExpectedValue2 = string.Format("{0:F2}", psCond.ExpectedValue2);
                                psCond.CompType = "GELE";
                                psCond.SignalName = $"SYS-{psCond.ErrorNumber}";
                            }
                            break;
                        // Any other code: the error code itself is the actual value, formatted as
                        // an integer, with an expected range of 0..0. CompType is left unset.
                        default:
                            psCond.ErrorNumber = 16; // others
                            psCond.ErrorCode = hwValue.ErrorCode;
                            psCond.ErrorMsg = hwValue.ErrorText;
                            psCond.Description = $"PS{hwValue.ModuleIndex}: {hwValue.ErrorCode} {hwValue.ErrorText}";
                            psCond.ActualValue = hwValue.ErrorCode;
                            psCond.FormattedActualValue = string.Format("{0:D}", hwValue.ErrorCode);
                            psCond.ExpectedValue1 = 0;
                            psCond.FormatedExpectedValue1 = string.Format("{0:F2}", psCond.ExpectedValue1);
                            psCond.ExpectedValue2 = 0;
                            psCond.FormatedExpectedValue2 = string.Format("{0:F2}", psCond.ExpectedValue2);
                            psCond.SignalName = $"SYS-{psCond.ErrorNumber}";
                            break;
                    }

                    foreach (var station in StationsForGroup)
                    {
                        // The same TestResult instance is queued to every station of the group.
                        station.AddResultToHistoryQueue(psCond, HistoryInfoCategory.ERROR);
                    }
                }
            }
        /// <summary>
        /// Same pattern as HandlePsError for temperature sensors, using the "TS&lt;index&gt;"
        /// module parameters.
        /// </summary>
        private void HandleTsError(Services.TestExecution.HwValue hwValue)
            {
                if (hwValue.ErrorCode != 0 && StationsForGroup != null)
                {
                    var tsCond = new TestResult();
                    tsCond.Failed = true;
                    // Only 5102 gets limit values, MinTemp..MaxTemp. Every other nonzero code
                    // becomes error number 18 with the code as the actual value.
                    if (hwValue.ErrorCode == 5102) // Temperature out of range
                    {
                        string lL = GlobalConfig.ModulesConfig.GetModuleParamValue(("TS" + hwValue.ModuleIndex.ToString()), "MinTemp");
                        string hL = GlobalConfig.ModulesConfig.GetModuleParamValue(("TS" + hwValue.ModuleIndex.ToString()), "MaxTemp");
                        tsCond.ErrorNumber = 9;
                        tsCond.ErrorCode = hwValue.ErrorCode;
                        tsCond.ErrorMsg = hwValue.ErrorText;
                        tsCond.Description = $"TS{hwValue.ModuleIndex} temperature out of range";
                        tsCond.ActualValue = hwValue.Values[0];
                        tsCond.FormattedActualValue = string.Format("{0:F2}", hwValue.Values[0]);
                        tsCond.ExpectedValue1 = Convert.ToDouble(lL, CultureInfo.InvariantCulture.NumberFormat);
                        tsCond.ExpectedValue2 = Convert.ToDouble(hL, CultureInfo.InvariantCulture.NumberFormat);
                        tsCond.CompType = "GELE";
                        tsCond.SignalName = $"SYS-{tsCond.ErrorNumber}";
                    }
                    else
                    {
                        tsCond.ErrorNumber = 18; // others
                        tsCond.ErrorCode = hwValue.ErrorCode;
                        tsCond.ErrorMsg = hwValue.ErrorText;
                        tsCond.Description = $"TS{hwValue.ModuleIndex}: {hwValue.ErrorCode} {hwValue.ErrorText}";
                        tsCond.ActualValue = hwValue.ErrorCode;
                        tsCond.FormattedActualValue = string.Format("{0:D}", hwValue.ErrorCode);
                        tsCond.ExpectedValue1 = 0;
                        tsCond.ExpectedValue2 = 0;
                        tsCond.SignalName = $"SYS-{tsCond.ErrorNumber}";
                    }

                    foreach (var station in StationsForGroup)
                    {
                        station.AddResultToHistoryQueue(tsCond, HistoryInfoCategory.ERROR);
                    }
                }
            }


        /// <summary>
        /// Inserts or updates one entry per module index in the given collection. The value is read
        /// from slot valueIndex, or 0 if the reading has fewer values.
        /// </summary>
        private void SetHwValue(ObservableCollection<TestSystemHwValue> collection, Services.TestExecution.HwValue hwValue, int valueIndex)
            {
                if (collection != null)
                {
                    // Entries are keyed by module index, so each module has at most one entry per
                    // collection.
                    var item = collection.Where(x => x.Index == hwValue.ModuleIndex).FirstOrDefault();
                    if (item == null)
                    {
                        // A new entry raises CollectionChanged. Updates to an existing entry rely
                        // on TestSystemHwValue's own property notifications.
                        collection.Add(new TestSystemHwValue((HwValueType)hwValue.HwType, hwValue.ModuleIndex,
                            valueIndex < hwValue.Values.Length ? hwValue.Values[valueIndex] : 0, hwValue.ErrorCode,
                            hwValue.ErrorText == "" ? null : hwValue.ErrorText));
                    }
                    else
                    {
                        item.Value = (valueIndex < hwValue.Values.Length) ? hwValue.Values[valueIndex] : 0;
                        item.ErrorCode = hwValue.ErrorCode;
                        // Empty text is stored as null, matching how new entries are built.
                        item.ErrorText = (hwValue.ErrorText == "") ? null : hwValue.ErrorText;
                    }
                }
            }

        /// <summary>
        /// Attached only to _firstTestStation. It re-raises the group's TccBits and OperationMode
        /// when that station reports a change.
        /// </summary>
        private void TestStationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("TCC"))
                OnPropertyChanged("TccBits");

            if (e.PropertyName.Equals("OperationMode"))
            {
                OnPropertyChanged("OperationMode");
            }
        }
    }
}
