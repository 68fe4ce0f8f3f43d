using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Simple;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RENDANOR.LTT.ViewModels.Main;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// Edits the data recording settings: output types, recording schema, TCC bits and which error
    /// measurements to record. The settings are saved on apply, and also once while the dialog is
    /// built.
    /// </summary>
    public class DataRecordingConfigViewModel : DialogViewModelBase
    {
        private bool recordingDisabled = true;
        private bool recordToDatabase = false;
        private bool recordToCsv = false;
        private bool recordToMDF = false;
        IList<BitViewModel> recordTccValue = null;

        #region properties
        public string DecimalSeparator
        {
            get
            {
                return Config.DecimalSeparator;
            }
            set
            {
                Config.DecimalSeparator = value;
            }
        }

        public string MillisecondsSeparator
        {
            get
            {
                return Config.MillisecondsSeparator;
            }
            set
            {
                Config.MillisecondsSeparator = value;
            }
        }

        /// <summary>
        /// The configuration to be edited
        /// </summary>
        public LttDataRecordingConfig Config { get; set; }
        /// <summary>
        /// All available measurements
        /// </summary>
        public IList<SimpleLimitViewModel> Limits { get; private set; }
        /// <summary>
        /// The selected measurements
        /// </summary>
        public ObservableCollection<SimpleLimitViewModel> LimitsSelection { get; set; } = new ObservableCollection<SimpleLimitViewModel>();

        /// <summary>
        /// Activates or deactivates the recording settings
        /// </summary>
        public bool RecordingDisabled
        {
            get
            {
                return recordingDisabled;
            }
            set
            {
                if (recordingDisabled != value)
                {
                    recordingDisabled = value;
                    // Turning recording off clears every output type, and turning any output on
                    // sets this back to false. The two setters keep each other consistent.
                    if (value)
                    {
                        RecordToDatabase = false;
                        RecordToCsv = false;
                        RecordToMDF = false;
                    }
                    OnPropertyChanged("RecordingDisabled");
                }
            }
        }

        public bool RecordToDatabase
        {
            get
            {
                return recordToDatabase;
            }
            set
            {
                if (recordToDatabase != value)
                {
                    recordToDatabase = value;
                    if (value)
                    {
                        // This call runs the RecordingDisabled setter, and it does not clear
                        // outputs because the value it gets is false.
                        RecordingDisabled = false;
                    }
                    OnPropertyChanged("RecordToDatabase");
                }

            }
        }

        public bool RecordToCsv
        {
            get
            {
                return recordToCsv;
            }
            set
            {
                if (recordToCsv != value)
                {
                    recordToCsv = value;
                    if (value)
                    {
                        RecordingDisabled = false;
                    }
                    OnPropertyChanged("RecordToCsv");
                }
            }
        }

        public bool RecordToMDF
        {
            get => recordToMDF;
            set
            {
                if (recordToMDF != value)
                {
                    recordToMDF = value;
                    if (value)
                    {
                        RecordingDisabled = false;
                    }
                    OnPropertyChanged("RecordToMDF");
                }
            }
        }

        /// <summary>
        /// Record everything
        /// </summary>
        public bool RecordAllEnabled { get; set; }

        /// <summary>
        /// Record everything after a given time interval
        /// </summary>
        public bool RecordByTimeEnabled { get; set; }

        public int RecordTime
        {
            get
            {
                return Config.RecordInvervall;
            }
            set
            {
                Config.RecordInvervall = value;
            }
        }

        /// <summary>
        /// Record everything after X test cycles
        /// </summary>
        public bool RecordByCycleEnabled { get; set; }

        public int RecordCycle
        {
            get
            {
                return Config.RecordCycles;
            }
            set
            {
                Config.RecordCycles = value;
            }
        }

        /// <summary>
        /// Record everything defined by the tcc
        /// </summary>
        public bool RecordByTccEnabled { get; set; }

        public IList<BitViewModel> RecordTccValue
        {
            get
            {
                if (recordTccValue == null)
                {
                    // Built lazily from the current RecordTCC with a 255 mask, so later changes to
                    // Config.RecordTCC are not shown again in these bits.
                    recordTccValue = BitViewModel.ToBitViewModel((ulong)Config.RecordTCC, 255ul);

                    foreach (BitViewModel b in recordTccValue)
                    {
                        // Each bit writes back to Config.RecordTCC when it changes, so the config
                        // always follows the checkboxes.
                        b.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.TccBitChanged);

                    }
                }
                return recordTccValue;
            }
        }

        private void TccBitChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Config.RecordTCC = BitViewModel.ToggleBit(sender as BitViewModel, Config.RecordTCC);
        }

        public bool OncePerCycle
        {
            get
            {
                return Config.OncePerCycle;
            }
            set
            {
                Config.OncePerCycle = value;
            }
        }

        public bool AlwaysRecordLimitFails
        {
            get
            {
                return Config.AlwaysRecordLimitFails;
            }
            set
            {
                Config.AlwaysRecordLimitFails = value;
            }
        }

        #endregion

        #region commands

        UiCommand openMesVis;
        public UiCommand OpenMesVis
        {
            get
            {
                if (openMesVis == null)
                {
                    openMesVis = new UiCommand(Resources.Resources.TXT_OPEN_MESVIS, Resources.Resources.TXT_OPEN_MESVIS, new DelegateCommand((param) =>
                    {
                        Process p = new Process();
                        // Starts MesVis from the program's own folder.
                        p.StartInfo = new ProcessStartInfo(Path.Combine(GlobalConfig.ExePath, "RENDANOR.LTT.MesVis.exe"), "");
                        p.Start();
                    }), 1073741823);
                }
                return openMesVis;
            }
        }

        #region filter commands

        UiCommand selectNoneCommand;
        public UiCommand SelectNoneCommand
        {
            get
            {
                if (selectNoneCommand == null)
                {
                    selectNoneCommand = new UiCommand(Resources.Resources.TXT_NONE2, Resources.Resources.TXT_NONE2, new DelegateCommand((param) =>
                    {
                        SelectNone();
                    }), 1073741823);
                }
                return selectNoneCommand;
            }
        }


        void SelectNone()
        {
            // Only clears the selection; the IsSelected flags of the limits stay as they are.
            LimitsSelection.Clear();
        }


        UiCommand selectAllCommand;
        public UiCommand SelectAllCommand
        {
            get
            {
                if (selectAllCommand == null)
                {
                    selectAllCommand = new UiCommand(Resources.Resources.TXT_ALL, Resources.Resources.TXT_ALL, new DelegateCommand((param) =>
                    {
                        SelectAll();
                    }), 1073741823);
                }
                return selectAllCommand;
            }
        }

        void SelectAll()
        {
            LimitsSelection.Clear();
            // Copies every limit into the selection; it does not change IsSelected.
            foreach (var l in Limits)
            {
                LimitsSelection.Add(l);
            }
        }


        #endregion
        #region activate/deactivate commands

        UiCommand activateCommand;
        public UiCommand ActivateCommand
        {
            get
            {
                if (activateCommand == null)
                {
                    activateCommand = new UiCommand(Resources.Resources.TXT_ACTIVATE, Resources.Resources.TXT_ACTIVATE, new DelegateCommand((param) =>
                    {
                        Activate();
                    }), 1073741823);
                }
                return activateCommand;
            }
        }

        void Activate()
        {
            // Activate and Deactivate set IsSelected only on the selected limits, and OnApply
            // records exactly the limits with IsSelected true.
            foreach (var l in LimitsSelection)
            {
                l.IsSelected = true;
            }
        }


        UiCommand deactivateCommand;
        public UiCommand DeactivateCommand
        {
            get
            {
                if (deactivateCommand == null)
                {
                    deactivateCommand = new UiCommand(Resources.Resources.TXT_DEACTIVATE, Resources.Resources.TXT_DEACTIVATE, new DelegateCommand((param) =>
                    {
                        Deactivate();
                    }), 1073741823);
                }
                return deactivateCommand;
            }
        }

        void Deactivate()
        {
            foreach (var l in LimitsSelection)
            {
                l.IsSelected = false;
            }
        }

        #endregion

        #endregion


        public DataRecordingConfigViewModel(bool StationRunning)
        {
            // While the station runs, applying is blocked, but the dialog can still be opened.
            if (StationRunning) ApplyCommand.IsEnabled = false;

            DisplayName = Resources.Resources.TXT_CONFIG_DATA_RECORDING;
            Config = GlobalConfig.LoadDataRecordingConfig();

            // Recording starts as disabled, then each output found in the config turns it back on
            // through its setter.
            RecordingDisabled = true;
            RecordToDatabase = Config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Database);
            RecordToCsv = Config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Csv);
            RecordToMDF = Config.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4);

            // A schema not listed leaves all four flags false, and on apply it is stored as
            // RecordAll.
            switch (Config.RecordingSchema)
            {
                case LttDataRecordingConfig.RecordingSchemaEnum.RecordAll:
                    RecordAllEnabled = true;
                    break;

                case LttDataRecordingConfig.RecordingSchemaEnum.RecordByTime:
                    RecordByTimeEnabled = true;
                    break;

                case LttDataRecordingConfig.RecordingSchemaEnum.RecordByCycle:
                    RecordByCycleEnabled = true;
                    break;

                case LttDataRecordingConfig.RecordingSchemaEnum.RecordByTcc:
                    RecordByTccEnabled = true;
                    break;
            }

            //display only error numbers once and make sure no error is displayed twice
            Limits = Model.Limits
                     .OrderBy(x => x.ErrorNumber).ToList()
                     .Select(x => new SimpleLimitViewModel(x))
                     .Distinct(new CompareLimitsByErrorNumber())
                     .ToList();

            // when the configfile was not existing in program data yet, it is not updated to include bits, which errors should be recorded.
            // but here we have all the information to check if errors should be recorded, so this can also be updated, if bits are not defined yet.
            UpdateRecordingConfiguration();

            //activate all limits in config.
            foreach (var l in Limits)
            {
                // Marks each limit selected when the config lists its error number.
                l.IsSelected = this.Config.ContainsMeasurement(l.ErrorNumber);
            }

        }

        /// <summary>
        /// Fills in missing recording limits and rebuilds Config.Measurements from the model's
        /// limits, then saves. It runs on every construction, so even opening the dialog rewrites
        /// the config file.
        /// </summary>
        private void UpdateRecordingConfiguration()
        {
            // get all possible errors from LTT_XXXX.mdb
            List<SimpleLimitViewModel> possibleLimits = this.Model.Limits
                     .OrderBy(x => x.ErrorNumber).ToList()
                     .Select(x => new SimpleLimitViewModel(x))
                     .ToList();

            //display only error numbers once and make sure no error is displayed twice
            List<SimpleLimitViewModel> allPossibleErrors = possibleLimits.Distinct(new CompareLimitsByErrorNumber()).ToList();


            // An empty or missing limit set is seeded with every error number of 50 or above,
            // unless a choice has been applied. Numbers below 50 are treated as outputs and left out.
            if (Config.Limits is null || (Config.Limits.Count == 0 && !Config.LimitsChosen))
            {
                // don't record measurements identified as outputs by their bitnumbers
                Config.Limits = new HashSet<int>(allPossibleErrors.Select(x => x.ErrorNumber).Where(x => x >= MainViewModel.SYSTEM_ERROR_RANGE));
            }

            List<LttDataRecordingConfig.RecordedMeasurement> measurements = new List<LttDataRecordingConfig.RecordedMeasurement>();

            foreach (var number in Config.Limits) /// for all known measurement IDs check which DUT TYPES should cause recording in case of an error. (Count == 1 meens 0 dut type is set and recording should be don on all dut types)
            {
                List<SimpleLimitViewModel> existingErrors = possibleLimits.Where(x => x.ErrorNumber == number).ToList();
                // The comparer matches both number and text, so an error number with several
                // different texts per DUT type gives more than one unique entry here.
                List<SimpleLimitViewModel> uniqueErrors = allPossibleErrors.Where(x => x.ErrorNumber == number).ToList();

                // One unique entry means the error is the same for all DUT types, so one
                // measurement with no DutType is written. An error number not in the model gives
                // zero entries and nothing is written for it.
                if (uniqueErrors.Count() == 1)
                {
                    // in this case record for all duts on error
                    LttDataRecordingConfig.RecordedMeasurement rec = new LttDataRecordingConfig.RecordedMeasurement()
                    {
                        ID = uniqueErrors[0].ErrorNumber,
                        Name = uniqueErrors[0].ErrorText
                    };
                    measurements.Add(rec);
                }
                else
                {
                    // in this case add error numbers for all dut types
                    foreach (SimpleLimitViewModel error in existingErrors)
                    {
                        LttDataRecordingConfig.RecordedMeasurement rec = new LttDataRecordingConfig.RecordedMeasurement()
                        {
                            ID = error.ErrorNumber,
                            Name = error.ErrorText,
                            DutType = error.Limit.Signal2DutType.DutType.Name
                        };
                        measurements.Add(rec);
                    }
                }
            }

            Config.Measurements = measurements;
            GlobalConfig.Save<LttDataRecordingConfig>(GlobalConfig.MainConfig.Paths.DataRecordingConfigFile, Config, false);
        }


        public override bool OnApply()
        {
            // Output types and schema are written into Config first, so the single save below
            // holds all changes.
            SetRecordingType();
            SetRecordingSchema();

            // create set of single unique limits
            IEnumerable<SimpleLimitViewModel> uniqueSelectedLimits = Limits
                     .Where(x => x.IsSelected);

            // update Config with limit nummers
            Config.Limits = new HashSet<int>(uniqueSelectedLimits.Select(x => x.ErrorNumber));
            Config.LimitsChosen = true;

            // remove empty lines in uniqueLimits - which are duplicates for each DutType of MTF
            var uniqueLimits = uniqueSelectedLimits.Distinct(new CompareLimitsByErrorNumber());


            List<LttDataRecordingConfig.RecordedMeasurement> measurements = new List<LttDataRecordingConfig.RecordedMeasurement>();

            foreach (var limit in uniqueLimits) /// for all known measurement IDs check which DUT TYPES should cause recording in case of an error. (Count == 1 meens 0 dut type is set and recording should be don on all dut types)
            {

                LttDataRecordingConfig.RecordedMeasurement rec = new LttDataRecordingConfig.RecordedMeasurement()
                {
                    ID = limit.ErrorNumber,
                    Name = limit.ErrorText
                };

                // Entries are counted by error number alone, among limits that are already
                // distinct by number and text. A count above 1 means the texts differ per DUT
                // type, so each record gets its DutType. For example, error 120 with two texts
                // gives two records, each with its own DUT type.
                int count = uniqueLimits.Where(x => x.ErrorNumber.Equals(limit.ErrorNumber)).Count();
                if (count > 1)
                {
                    rec.DutType = limit.Limit.Signal2DutType.DutType.Name;
                    // Other DUT types sharing this number and text get their own record.
                    foreach (var other in Model.Limits.ToList().Select(x => new SimpleLimitViewModel(x))
                             .Where(x => new CompareLimitsByErrorNumber().Equals(x, limit) && x.Limit.Signal2DutType.DutType.Name != rec.DutType))
                    {
                        measurements.Add(new LttDataRecordingConfig.RecordedMeasurement()
                        {
                            ID = other.ErrorNumber,
                            Name = other.ErrorText,
                            DutType = other.Limit.Signal2DutType.DutType.Name
                        });
                    }
                }

                measurements.Add(rec);
            }

            Config.Measurements = measurements;


            GlobalConfig.Save<LttDataRecordingConfig>(GlobalConfig.MainConfig.Paths.DataRecordingConfigFile, Config, false);
            return true;
        }

        void SetRecordingType()
        {
            // Starts from None and ORs in each checked output, so unchecked outputs are cleared.
            Config.RecordingOutputType = LttDataRecordingConfig.RecordingOutputTypeEnum.None;

            if (RecordToDatabase)
                Config.RecordingOutputType |= LttDataRecordingConfig.RecordingOutputTypeEnum.Database;

            if (RecordToCsv)
                Config.RecordingOutputType |= LttDataRecordingConfig.RecordingOutputTypeEnum.Csv;

            if (RecordToMDF)
                Config.RecordingOutputType |= LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4;
        }

        void SetRecordingSchema()
        {

            // When more than one flag is set, the order of these checks decides: Time comes before
            // Cycle, and Cycle before Tcc.
            if (RecordByTimeEnabled)
            {
                Config.RecordingSchema = LttDataRecordingConfig.RecordingSchemaEnum.RecordByTime;
                return;
            }

            if (RecordByCycleEnabled)
            {
                Config.RecordingSchema = LttDataRecordingConfig.RecordingSchemaEnum.RecordByCycle;
                return;
            }

            if (RecordByTccEnabled)
            {
                Config.RecordingSchema = LttDataRecordingConfig.RecordingSchemaEnum.RecordByTcc;
                return;
            }
            //default if nothing is meaningful set in configfile.
            Config.RecordingSchema = LttDataRecordingConfig.RecordingSchemaEnum.RecordAll;
        }

    }


    /// <summary>
    /// Two limits are equal only when both error number and text match. The hash uses the number
    /// alone, which agrees with Equals because equal items always share a number.
    /// </summary>
    public class CompareLimitsByErrorNumber : IEqualityComparer<SimpleLimitViewModel>
    {
        //Limits are equal if their error numbers and error texts are equal.
        public bool Equals(SimpleLimitViewModel a, SimpleLimitViewModel b)
        {
            //Check whether the compared objects reference the same data.
            if (ReferenceEquals(a, b)) return true;

            //Check whether any of the compared objects is null.
            if (a is null || b is null)
                return false;

            //Check whether the error numbers and error texts are equal.
            return a.ErrorNumber.Equals(b.ErrorNumber) && a.ErrorText.Equals(b.ErrorText);
        }

        // If Equals() returns true for a pair of objects 
        // then GetHashCode() must return the same value for these objects.

        public int GetHashCode(SimpleLimitViewModel item)
        {
            //Check whether the object is null
            if (item is null) return 0;

            //Get hash code for the ErrorNumber field.
            return item.ErrorNumber.GetHashCode();
        }

    }
}
