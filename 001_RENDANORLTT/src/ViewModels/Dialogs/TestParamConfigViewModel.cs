/*
 * Backs a dialog for editing per-test-group settings: temperature and voltage limits kept in the
 * global module configuration, and operation-mode mappings held in the EF model context. The
 * constructor loads test groups and operation modes and selects the first group. When TestExec
 * reports a loaded sequence, the constructor also deletes stored mappings whose mode that sequence
 * does not list for the group, then saves. Changing CurrentTestGroup snapshots every group's
 * mappings, passes the new group to the operation modes, raises change notifications for dependent
 * properties and writes the snapshot back. Station start/stop events keep the reset command's
 * enabled state current and are detached in Dispose.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.TestStation;
using NationalInstruments.TestStand.Interop.API;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Globalization;
using System.Linq;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    using TestGroup = Model.EF.TestGroup;
    public class TestParamConfigViewModel : DialogViewModelBase
    {
        #region View Properties

        /// <summary>
        /// Backing field; assign it through CurrentTestGroup so that the operation modes,
        /// notifications and the mapping restore all follow the change.
        /// </summary>
        private TestGroup currentTestGroup;

        /// <summary>
        /// The Local view holds only entities already loaded into the context, so this list stays
        /// empty until the constructor calls Load.
        /// </summary>
        public IList<TestGroup> TestGroups => Model.TestGroups.Local;

        public TestGroup CurrentTestGroup
        {
            get { return currentTestGroup; }
            // The snapshot is taken before anything changes. RestoreOpModeMappings then copies
            // OperationMode and OperationModeId back by position, which undoes whatever the group
            // switch and refreshed bindings changed in those two values on existing mappings.
            set
            {
                // store all TestGroups with actual OperationModes
                var backupGroups = BackupOpModeMappings();

                currentTestGroup = value;

                // currentTestGroup is already updated here, so OperationModes yields the list
                // filtered for the new group. Modes outside that list keep their previous
                // CurrentTestGroup.
                foreach (var om in OperationModes)
                {
                    om.CurrentTestGroup = value;
                }
                
                OnPropertyChanged(nameof(TempLimitMin));
                OnPropertyChanged(nameof(TempLimitMax));
                OnPropertyChanged(nameof(VoltLimitNom));
                OnPropertyChanged(nameof(VoltLimitMin));
                OnPropertyChanged(nameof(VoltLimitMax));
                OnPropertyChanged(nameof(OperationModes));
                OnPropertyChanged(nameof(CurrentOpMode));

                // and restore them
                RestoreOpModeMappings(backupGroups);
            }
        }

        /// <summary>
        /// Recomputed on every read, so each read returns a new list. Names are sorted with
        /// NaturalSortComparer rather than plain string order.
        /// </summary>
        public IList<OperationMode> OperationModes
        {
            get
            {

                List<OperationMode> operationModes = Model.OperationModes.Local.OrderBy(x => x.Name, new NaturalSortComparer(true)).ToList();

                if (!TestExec.IsSequenceLoaded)
                {
                    return operationModes;
                }

                // modesForGroup stays null when no group is selected or the group's name is not a
                // key in OperationModesForGroup.
                List<string> modesForGroup = null;
                // When no group is selected, or the sequence lists no modes for this group,
                // all modes stay available.
                if (currentTestGroup != null)
                {
                    TestExec.OperationModesForGroup.TryGetValue(currentTestGroup.Name, out modesForGroup);
                }
                
                // A present but empty list is not null, so every mode fails Contains and the
                // result is empty. Example: modesForGroup ["M2","M1"] keeps only those two modes,
                // ordered M1, M2.
                if(modesForGroup != null)
                {
                    operationModes = Model.OperationModes.Local.Where(x => modesForGroup.Contains(x.Name)).OrderBy(x => x.Name, new NaturalSortComparer(true)).ToList();
                }

                return operationModes;
            }
        }

        public OperationMode CurrentOpMode
        {
            get
            {
                // Finds the station that represents the selected group and matches its
                // OperationMode to a mode by name among the group's filtered modes.
                var station = firstStationOfEachGroup.FirstOrDefault(x => x.TestGroup.Equals(CurrentTestGroup));
                if (station != null)
                {
                    OperationMode opMode = OperationModes.FirstOrDefault(x => x.Name.Equals(station.OperationMode));
                    // If the station's mode is missing from the filtered list, the first available
                    // mode is shown instead. The result is null when the list is empty.
                    if (opMode == null)
                    {
                        return OperationModes.FirstOrDefault();
                    }
                    return opMode;
                }
                return OperationModes.FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads only the first temperature sensor of the group, but the setter writes every
        /// sensor. Example: indices [3,5] read "TS3" and write both "TS3" and "TS5".
        /// </summary>
        public double TempLimitMin
        {
            get
            {
                if (CurrentTestGroup != null)
                {
                    int[] indizes = Model.GetTempSensIndizesForGroup(CurrentTestGroup.TestGroupId);
                    if (indizes != null && indizes.Length > 0)
                    {
                        return Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue("TS" + indizes[0].ToString(), "MinTemp"), CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                // NaN signals that no group is selected or that the group has no temperature
                // sensors.
                return double.NaN;
            }
            set
            {
                // The setter requires CurrentTestGroup to be non-null. An empty index array writes
                // nothing.
                int[] indizes = Model.GetTempSensIndizesForGroup(CurrentTestGroup.TestGroupId);
                if (indizes != null)
                {
                    foreach (int index in indizes)
                    {
                        // Invariant culture is used for both writing and parsing, so a value such
                        // as 12.5 round-trips as "12.5" whatever the UI culture is.
                        GlobalConfig.ModulesConfig.SetModuleParamValue("TS" + index.ToString(), "MinTemp", value.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as TempLimitMin, using the "MaxTemp" parameter of each "TS"+index module.
        /// </summary>
        public double TempLimitMax
        {
            get
            {
                if (CurrentTestGroup != null)
                {
                    int[] indizes = Model.GetTempSensIndizesForGroup(CurrentTestGroup.TestGroupId);
                    if (indizes != null && indizes.Length > 0)
                    {
                        return Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue("TS" + indizes[0].ToString(), "MaxTemp"), CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                return double.NaN;
            }
            set
            {
                int[] indizes = Model.GetTempSensIndizesForGroup(CurrentTestGroup.TestGroupId);
                if (indizes != null)
                {
                    foreach (int index in indizes)
                    {
                        GlobalConfig.ModulesConfig.SetModuleParamValue("TS" + index.ToString(), "MaxTemp", value.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }
                }
            }
        }

        /// <summary>
        /// Same first-read, write-all pattern as the temperature limits, applied to power supply
        /// modules keyed "PS"+index. For example, index 1 maps to "PS1".
        /// </summary>
        public double VoltLimitNom
        {
            get
            {
                if (CurrentTestGroup != null)
                {
                    int[] indizes = Model.GetPowerSupplyIndizesForGroup(CurrentTestGroup.TestGroupId);
                    if (indizes != null && indizes.Length > 0)
                    {
                        return Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue("PS" + indizes[0].ToString(), "NominalVoltage"), CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                return double.NaN;
            }
            set
            {
                int[] indizes = Model.GetPowerSupplyIndizesForGroup(CurrentTestGroup.TestGroupId);
                if (indizes != null)
                {
                    foreach (int index in indizes)
                    {
                        GlobalConfig.ModulesConfig.SetModuleParamValue("PS" + index.ToString(), "NominalVoltage", value.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }
                }
            }
        }

        /// <summary>
        /// Reads "MinVoltage" from the group's first power supply and writes it to all of them.
        /// </summary>
        public double VoltLimitMin
        {
            get
            {
                if (CurrentTestGroup != null)
                {
                    int[] indizes = Model.GetPowerSupplyIndizesForGroup(CurrentTestGroup.TestGroupId);
                    if (indizes != null && indizes.Length > 0)
                    {
                        return Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue("PS" + indizes[0].ToString(), "MinVoltage"), CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                return double.NaN;
            }
            set
            {
                int[] indizes = Model.GetPowerSupplyIndizesForGroup(CurrentTestGroup.TestGroupId);
                if (indizes != null)
                {
                    foreach (int index in indizes)
                    {
                        GlobalConfig.ModulesConfig.SetModuleParamValue("PS" + index.ToString(), "MinVoltage", value.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }
                }
            }
        }

        /// <summary>
        /// Reads "MaxVoltage" from the group's first power supply and writes it to all of them.
        /// </summary>
        public double VoltLimitMax
        {
            get
            {
                if (CurrentTestGroup != null)
                {
                    int[] indizes = Model.GetPowerSupplyIndizesForGroup(CurrentTestGroup.TestGroupId);
                    if (indizes != null && indizes.Length > 0)
                    {
                        return Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue("PS" + indizes[0].ToString(), "MaxVoltage"), CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                return double.NaN;
            }
            set
            {
                int[] indizes = Model.GetPowerSupplyIndizesForGroup(CurrentTestGroup.TestGroupId);
                if (indizes != null)
                {
                    foreach (int index in indizes)
                    {
                        GlobalConfig.ModulesConfig.SetModuleParamValue("PS" + index.ToString(), "MaxVoltage", value.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    }
                }
            }
        }

        /// <summary>
        /// Set to true only after a confirmed reset, and never set back to false in this class.
        /// </summary>
        public bool ParameterReseted { get; private set; }

        #endregion View Properties

        /// <summary>
        /// firstStationOfEachGroup drives CurrentOpMode. testStations decides whether the reset
        /// command is enabled.
        /// </summary>
        public TestParamConfigViewModel(List<TestStationViewModel> firstStationOfEachGroup,List<TestStationViewModel> testStations)
        {
            this.firstStationOfEachGroup = firstStationOfEachGroup;
            _testStations = testStations;
            //Load TestGroups/OperationMode data
            Model.TestGroups.Load();
            Model.OperationModes.Load();
            // Goes through the property setter, so the backup and restore also run here.
            CurrentTestGroup = TestGroups.FirstOrDefault();
            if (TestExec.IsSequenceLoaded)
            {
                foreach (var group in TestGroups)
                {
                    List<string> modesForGroup = null;
                    // Groups that the sequence does not mention keep all their stored mappings.
                    if (TestExec.OperationModesForGroup.TryGetValue(group.Name, out modesForGroup))
                    {
                        // The query is materialised with ToList before anything is removed, so the
                        // set is not changed while it is being enumerated.
                        foreach (var opModeMapping in Model.OperationModeMappings.Where(x => !modesForGroup.Contains(x.OperationMode.Name))
                                                                                .Where(y => y.TestGroupId == group.TestGroupId).ToList())
                        {
                            Model.OperationModeMappings.Remove(opModeMapping);
                        }
                    }
                }
                // Saves once after all groups are pruned, and only when a sequence is loaded.
                Model.SaveChanges();
            }
            DisplayName = Resources.Resources.TXT_TEST_PARAMS_CONFIG;
            // One handler serves both events, because either one can change whether a station is
            // running.
            TestExec.StationStopped += TestExec_StationStartedStopped;
            TestExec.StationStarted += TestExec_StationStartedStopped;
        }

        private void TestExec_StationStartedStopped(object sender, Services.TestExecution.TestExecEventData e)
        {
            // Makes the reset button re-query CanExecuteResetOperationModeParameter.
            ResetOperationModeParameterCommand.RaiseCanExecuteChanged();
        }

        #region Commands

        private DelegateCommand addNewOpModeMappingCommand;
        public DelegateCommand AddNewOpModeMappingCommand
        {
            get
            {
                if (addNewOpModeMappingCommand == null)
                {
                    // The UI command always passes auth as true, so the privilege check applies.
                    addNewOpModeMappingCommand = new DelegateCommand((param) => AddNewOpModeMapping(true));
                }
                return addNewOpModeMappingCommand;
            }
        }
        /// <summary>
        /// Passing auth as false skips the privilege check. The new mapping starts with TccValue 0
        /// and an optional mode, and it needs a selected CurrentTestGroup.
        /// </summary>
        public void AddNewOpModeMapping(bool auth = true, OperationMode operationMode = null)
        {
            if (auth && !ServiceLocator.Resolve<IAuthService>().CheckPrivilege(UserPrivileges.AllowOpModeMapping))
            {
                return;
            }

            CurrentTestGroup.OperationModeMappings.Add(new OperationModeMapping() { TestGroup = CurrentTestGroup , TccValue = 0, OperationMode = operationMode });
        }


        private DelegateCommand delOpModeMappingCommand;
        public DelegateCommand DelOpModeMappingCommand
        {
            get
            {
                if (delOpModeMappingCommand == null)
                {
                    delOpModeMappingCommand = new DelegateCommand((param) => DelOpModeMapping(param));
                }
                return delOpModeMappingCommand;
            }
        }
        public void DelOpModeMapping(object o)
        {
            // Does nothing at all when the privilege check fails or when the parameter is not an
            // OperationModeMapping.
            if (ServiceLocator.Resolve<IAuthService>().CheckPrivilege(UserPrivileges.AllowOpModeMapping) && o is OperationModeMapping map)
            {
                Model.OperationModeMappings.Remove(map);
            }
        }
        /// <summary>
        /// Looked up in CommandRegistry by key on every read.
        /// </summary>
        public IUiCommand OpenDataRecordingConfigCommand => CommandRegistry["CMD_CONFIG_DATA_RECORDING"];

        private DelegateCommand openDutTypeParamConfigCommand;
        public DelegateCommand OpenDutTypeParamConfigCommand
        {
            get
            {
                if (openDutTypeParamConfigCommand == null)
                {
                    openDutTypeParamConfigCommand = new DelegateCommand((param) => OpenDutTypeParamConfig());
                }
                return openDutTypeParamConfigCommand;
            }
        }

        private DelegateCommand resetOperationModeParameterCommand;
        private List<TestStationViewModel> firstStationOfEachGroup;
        private List<TestStationViewModel> _testStations;

        public DelegateCommand ResetOperationModeParameterCommand
        {
            get
            {
                if (resetOperationModeParameterCommand == null)
                {
                    // The second delegate lets the command be disabled while stations are running.
                    resetOperationModeParameterCommand = new DelegateCommand((param) => ResetOperationModeParameter(), (canExecute) => CanExecuteResetOperationModeParameter());
                }
                return resetOperationModeParameterCommand;
            }
        }

        private void ResetOperationModeParameter()
        {
            // Only an explicit true goes ahead. False or null, such as a dismissed box, cancels.
            if(DialogService.ShowAskBox("", Resources.Resources.TXT_RESET_OM_PARAM_WARNING, false) != true)
            {
                return;
            }
            // ToList takes a snapshot before removal. Every operation mode parameter is removed
            // from the context, but nothing is saved here.
            foreach (var opModeParam in Model.OperationModeParameters.ToList())
            {
                Model.OperationModeParameters.Remove(opModeParam);
            }
            ParameterReseted = true;
        }

        private bool CanExecuteResetOperationModeParameter()
        {
            // Enabled only when no station is running. An empty station list leaves it enabled.
            return !_testStations.Any(x => x.IsRunning);
        }
        #endregion Commands

        #region private methods

        private void OpenDutTypeParamConfig()
        {
            DutTypeParameterViewModel vm = new DutTypeParameterViewModel();
            DialogService.ShowDialog(this, vm, true);
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached whatever the value of disposing, so the event source no longer
            // calls back into this instance.
            TestExec.StationStopped -= TestExec_StationStartedStopped;
            TestExec.StationStarted -= TestExec_StationStartedStopped;
            if (disposing)
            {
                ServiceLocator.Resolve<IAuthService>().Reset();
                // OperationModes returns the list filtered for the current group, so only those
                // modes have CurrentTestGroup cleared.
                foreach (var om in OperationModes)
                {
                    om.CurrentTestGroup = null;
                }
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds detached TestGroup copies with cloned mappings kept in their original order, so
        /// that RestoreOpModeMappings can pair mappings by index.
        /// </summary>
        private List<TestGroup> BackupOpModeMappings()
        {
            List<TestGroup> backupTestGroups = new List<TestGroup>();

            foreach (TestGroup tg in TestGroups)
            {
                TestGroup backupTestGroup = new TestGroup()
                {
                    TestGroupId = tg.TestGroupId,
                    Name = tg.Name,
                    OperationModeMappings = new ObservableCollection<OperationModeMapping>()
                };

                foreach (OperationModeMapping omm in tg.OperationModeMappings)
                {
                    backupTestGroup.OperationModeMappings.Add(omm.Clone());
                }

                backupTestGroups.Add(backupTestGroup);
            }

            return backupTestGroups;
        }

        private void RestoreOpModeMappings(List<TestGroup> backupGroups)
        {
            foreach (TestGroup testGroup in TestGroups)
            {
                // Backup groups are matched to live groups by TestGroupId.
                TestGroup backupTestGroup = backupGroups.Where(x => x.TestGroupId == testGroup.TestGroupId).FirstOrDefault();

                // Only positions present in both lists are restored. Example: three current
                // mappings and two backed-up ones leave the third unchanged.
                for (int mappingsIndex = 0; mappingsIndex < testGroup.OperationModeMappings.Count; mappingsIndex++)
                {
                    if (mappingsIndex < backupTestGroup.OperationModeMappings.Count)
                    {
                        OperationModeMapping currentMapping = testGroup.OperationModeMappings[mappingsIndex];
                        OperationModeMapping backupMapping = backupTestGroup.OperationModeMappings[mappingsIndex];

                        // Only the mode reference and its id are copied back. TccValue and the
                        // other fields keep their current values.
                        currentMapping.OperationMode = backupMapping.OperationMode;
                        currentMapping.OperationModeId = backupMapping.OperationModeId;
                    }
                }
            }
        }

        #endregion private methods
    }
}
