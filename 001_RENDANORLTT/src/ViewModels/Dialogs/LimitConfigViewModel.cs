/*
 * Backs the limit configuration dialog: it loads DUT types with their signals and limits from the
 * current Model and wraps each one in a LimitsPerDutType view model. It also exposes commands that
 * import, export, generate or copy limits. The Excel and XML imports, CSV import and limit
 * generation each end in RefreshData or a rebuild of LimitsPerDutType, which the search setters,
 * the expand toggle and the copy command then walk. Model is shared with the generator dialog and
 * the import service, and the Excel and XML imports replace it with a fresh LttConfigModel before
 * reloading. The constructor must run RefreshData before bound properties are used, since
 * IsExpanded and filtering iterate LimitsPerDutType.
 */
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.ViewModels.Advanced;
using RENDANOR.LTT.ViewModels.Base;
using System.Collections.Generic;
using System.Linq;
using RENDANOR.LTT.Model.EF;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    /// <summary>
    /// ViewModel for the limit configuration dialog
    /// </summary>
    public class LimitConfigViewModel : DialogViewModelBase
    {
        #region DutTypes

        /// <summary>
        /// List of all available DUT Types with signals
        /// </summary>
        public IList<DutType> DutTypes { get; private set; }

        /// <summary>
        /// DUT type to be copied from in limits tab
        /// </summary>
        public DutType DutTypeCopySrc { get; set; }

        /// <summary>
        /// DUT types to be copied to in limits tab
        /// </summary>
        public IList<DutType> DutTypeCopyTargets { get; private set; }

        #endregion

        #region LimitsPerDutType

        /// <summary>
        /// Backing field for LimitsPerDutType; it stays null until the constructor's RefreshData
        /// call assigns the first list.
        /// </summary>
        private IList<LimitsPerDutType> limitPerDutType;

        /// <summary>
        /// Master view model collection for limits
        /// </summary>
        public IList<LimitsPerDutType> LimitsPerDutType
        {
            get => limitPerDutType;
            set
            {
                // Compares references only, so changing the contents of the same list raises no
                // notification; RefreshData and GenerateLimits each assign a new list, so their
                // rebuilds always notify the view.
                if (limitPerDutType != value)
                {
                    limitPerDutType = value;
                    OnPropertyChanged(nameof(LimitsPerDutType));
                }
            }
        }

        #endregion

        #region Error number search

        /// <summary>
        /// Error number filter text; it is null before the user types anything and after
        /// ResetFilterText.
        /// </summary>
        private string errorNumberSearchQuery;

        public string ErrorNumberSearchQuery
        {
            get
            {
                return this.errorNumberSearchQuery;
            }
            set
            {
                if (this.errorNumberSearchQuery != value)
                {
                    this.errorNumberSearchQuery = value;
                    this.OnPropertyChanged("ErrorNumberSearchQuery");
                    // Any change reapplies both filters at once through FilterDataView, passing
                    // the current signal name query along with this one; assigning the same text
                    // again does nothing.
                    FilterDataView();
                }
            }
        }

        private string signalNameSearchQuery;

        public string SignalNameSearchQuery
        {
            get
            {
                return this.signalNameSearchQuery;
            }
            set
            {
                if (this.signalNameSearchQuery != value)
                {
                    this.signalNameSearchQuery = value;
                    this.OnPropertyChanged("SignalNameSearchQuery");
                    // As with the error number setter, both queries are pushed to every DUT type
                    // together, so clearing one keeps the other in effect.
                    FilterDataView();
                }
            }
        }


        #endregion

        #region IsExpandedFolder

        private bool isExpanded;

        /// <summary>
        /// Expands or collapses the signals of all DUT types
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                if (this.isExpanded != value)
                {
                    // The field is stored before the loop because the loop reads the property
                    // back; every signal of every DUT type gets the same value, e.g. setting true
                    // with two types of three signals each expands all six.
                    this.isExpanded = value;

                    // handle check events
                    foreach (var type in this.LimitsPerDutType)
                    {
                        foreach (var signal in type.Signals)
                        {
                            signal.IsExpanded = this.IsExpanded;
                        }
                    }

                    // Raised only after every signal already carries the new value.
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        #endregion

        #region Limits copy settings

        /// <summary>
        /// Passed to each target's CopyFrom in CopyLimits; the constructor defaults it to true.
        /// </summary>
        public bool OverwriteCopyLimits { get; set; }

        #endregion

        #region Wizard creation commands

        private IUiCommand generateLimitsCommand;
        private IUiCommand importExcelCommand;
        private IUiCommand exportExcelCommand;
        private IUiCommand importCsvCommand;
        private IUiCommand exportCsvCommand;
        private IUiCommand importXMLCommand;
        private IUiCommand copyLimitsCommand;

        /// <summary>
        /// Command to open the limit generator
        /// </summary>
        public IUiCommand GenerateLimitsCommand
        {
            get
            {
                // Built on first access and cached in the field, so every binding gets the same
                // command instance; each command below follows the same pattern.
                return this.generateLimitsCommand ?? (this.generateLimitsCommand = new UiCommand(
                    Resources.Resources.TXT_LIM_GEN, Resources.Resources.TXT_LIM_GEN,
                    new DelegateCommand(param => this.GenerateLimits()), 1073741823));
            }
        }

        /// <summary>
        /// Command to import limit excel files from selected base path
        /// </summary>
        public IUiCommand ImportExcelCommand
        {
            get
            {
                return importExcelCommand ?? (importExcelCommand = new UiCommand(
                    Resources.Resources.TXT_IMPORT_LIMITS_EXCEL, Resources.Resources.TXT_IMPORT_LIMITS_EXCEL,
                    new DelegateCommand(param => ImportFromExcel()), 1073741823));
            }
        }

        /// <summary>
        /// Command to export all limits into excel file
        /// </summary>
        public IUiCommand ExportExcelCommand
        {
            get
            {
                return exportExcelCommand ?? (exportExcelCommand = new UiCommand(
                    Resources.Resources.TXT_EXPORT_LIMITS_EXCEL, Resources.Resources.TXT_EXPORT_LIMITS_EXCEL,
                    new DelegateCommand(param => ExportToExcel()), 1073741823));
            }
        }

        /// <summary>
        /// Command to import limit csv files from selected base path
        /// </summary>
        public IUiCommand ImportCsvCommand
        {
            get
            {
                return importCsvCommand ?? (importCsvCommand = new UiCommand(
                    Resources.Resources.TXT_IMPORT_LIMITS_CSV, Resources.Resources.TXT_IMPORT_LIMITS_CSV,
                    new DelegateCommand(param => ImportFromCsv()), 1073741823));
            }
        }

        /// <summary>
        /// Command to export all limits into csv file
        /// </summary>
        public IUiCommand ExportCsvCommand
        {
            get
            {
                return exportCsvCommand ?? (exportCsvCommand = new UiCommand(
                    Resources.Resources.TXT_EXPORT_LIMITS_CSV, Resources.Resources.TXT_EXPORT_LIMITS_CSV,
                    new DelegateCommand(param => ExportToCsv()), 1073741823));
            }
        }

        /// <summary>
        /// Command to import limit xml files from selected base path
        /// </summary>
        public IUiCommand ImportXMLCommand
        {
            get
            {
                return importXMLCommand ?? (importXMLCommand = new UiCommand(
                    Resources.Resources.TXT_IMPORT_LIMITS_XML, Resources.Resources.TXT_IMPORT_LIMITS_XML,
                    new DelegateCommand(param => ImportFromXML()), 1073741823));
            }
        }

        /// <summary>
        /// Command to copy limits of selected DUT type to other selected DUT type(s)
        /// </summary>
        public IUiCommand CopyLimitsCommand
        {
            get
            {
                return copyLimitsCommand ?? (copyLimitsCommand = new UiCommand(
                    Resources.Resources.TXT_COPY_LIMITS, Resources.Resources.TXT_COPY_LIMITS,
                    new DelegateCommand(param => CopyLimits()), 1073741823));
            }
        }

        #endregion


        private UiCommand resetFilterCommand;
        /// <summary>
        /// Command to reset the filter text boxes
        /// </summary>
        public UiCommand ResetFilterCommand
        {
            get
            {
                return resetFilterCommand ?? (resetFilterCommand = new UiCommand(
                    Resources.Resources.TXT_RESET, Resources.Resources.TXT_RESET,
                    new DelegateCommand(param => ResetFilterText()), 1073741823));
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LimitConfigViewModel()
        {
            DisplayName = Resources.Resources.TXT_CONFIG_LIMITS;

            // Created here rather than in RefreshData, so the target selection survives reloads
            // and is never null when CopyLimits iterates it.
            DutTypeCopyTargets = new List<DutType>();

            OverwriteCopyLimits = true;

            // Loads the DUT types and builds LimitsPerDutType; it comes after the collection and
            // default above have been set.
            RefreshData();
        }

        #region ImportExportMethods

        /// <summary>
        /// Method to import xml data from base path
        /// </summary>
        private void ImportFromXML()
        {
            var dlg = Services.ServiceLocator.Resolve<Services.DialogService.FrameworkDialogs.IFolderBrowserDialog>();
            // The chosen folder and the configured limit file pattern are handed to the model
            // transfer service's ImportLimitData.
            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            dlg.Description = Resources.Resources.TXT_ASK_LIM_XML_IMPORT;

            // Compared with true, so a cancelled or unset dialog result leaves the current Model
            // untouched.
            if (Services.ServiceLocator.Resolve<Services.DialogService.IDialogService>().ShowFolderBrowserDialog(dlg) == true)
            {
                // A fresh LttConfigModel replaces the current Model before importing, so both the
                // import and the following RefreshData work on the new instance rather than the
                // one the dialog opened with.
                Model = new Model.EF.LttConfigModel();
                Services.ServiceLocator.Resolve<Services.ModelTransfer.IModelTransferService>().ImportLimitData(Model, dlg.SelectedPath, Config.GlobalConfig.MainConfig.Paths.LimitFilePattern);
                RefreshData();
            }
        }

        /// <summary>
        /// Method to import excel data from base path
        /// </summary>
        private void ImportFromExcel()
        {
            var dlg = Services.ServiceLocator.Resolve<Services.DialogService.FrameworkDialogs.IOpenFileDialog>();

            // Unlike the XML and CSV folder dialogs, which start on the desktop, this one opens at
            // the configured limit files base path.
            dlg.InitialDirectory = Config.GlobalConfig.MainConfig.Paths.LimitFilesBasePath;
            dlg.Title = Resources.Resources.TXT_ASK_LIM_EXCEL_IMPORT;
            dlg.Multiselect = true;
            dlg.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";

            if (DialogService.ShowOpenFileDialog(dlg) == true)
            {
                Model = new Model.EF.LttConfigModel();
                // Each selected file is imported into the same new model in the order the dialog
                // returns them, and data is reloaded once afterwards rather than after each file.
                foreach (var fileName in dlg.FileNames)
                    Services.ServiceLocator.Resolve<Services.ModelTransfer.IModelTransferService>().ImportLimitData(Model, fileName);
                RefreshData();
            }
        }

        /// <summary>
        /// Method to export excel data to given path
        /// </summary>
        private void ExportToExcel()
        {
            var dlg = Services.ServiceLocator.Resolve<Services.DialogService.FrameworkDialogs.ISaveFileDialog>();

            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            dlg.Title = Resources.Resources.TXT_ASK_LIM_EXCEL_EXPORT;
            // Turned off so the user can name a file that does not exist yet.
            dlg.CheckFileExists = false;
            dlg.DefaultExt = ".xlsx";
            // The suggested file name embeds the current date in yyyyMMdd form.
            dlg.FileName = "LTT-Limit-Export-" + System.DateTime.Now.ToString("yyyyMMdd") + ".xlsx";
            dlg.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";

            if (DialogService.ShowSaveFileDialog(dlg) == true)
            {
                // Only the target file name is passed; this dialog's Model is not handed to the
                // export call. A confirmation box follows it.
                Services.ServiceLocator.Resolve<Services.ModelTransfer.IModelTransferService>().ExportLimitDataToExcel(dlg.FileName);
                Services.ServiceLocator.Resolve<Services.DialogService.IDialogService>().ShowMessageBox(Resources.Resources.TXT_INFO, Resources.Resources.TXT_LIM_EXCEL_EXPORTED);
            }
        }

        /// <summary>
        /// Method to import csv data from given path
        /// </summary>
        private void ImportFromCsv()
        {
            var dlg = Services.ServiceLocator.Resolve<Services.DialogService.FrameworkDialogs.IFolderBrowserDialog>();
            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            dlg.Description = Resources.Resources.TXT_ASK_LIM_CSV_IMPORT;

            if (Services.ServiceLocator.Resolve<Services.DialogService.IDialogService>().ShowFolderBrowserDialog(dlg) == true)
            {
                var filePath = dlg.SelectedPath;
                RefreshData();
            }
        }

        /// <summary>
        /// Method to export csv data to given path
        /// </summary>
        private void ExportToCsv()
        {
            var dlg = Services.ServiceLocator.Resolve<Services.DialogService.FrameworkDialogs.IFolderBrowserDialog>();
            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            dlg.Description = Resources.Resources.TXT_ASK_LIM_CSV_EXPORT;

            if (Services.ServiceLocator.Resolve<Services.DialogService.IDialogService>().ShowFolderBrowserDialog(dlg) == true)
            {
                var filePath = dlg.SelectedPath;
            }
        }

        /// <summary>
        /// Method to show generator dialog and reload data
        /// </summary>
        private void GenerateLimits()
        {
            // The generator receives this dialog's Model, so anything it generates lands in the
            // same model instance.
            LimitGeneratorViewModel genVM = new LimitGeneratorViewModel(Model);
            Services.ServiceLocator.Resolve<Services.DialogService.IDialogService>().ShowDialog(this, genVM, false);
            // Rebuilds the limit view models from the already loaded DutTypes list instead of
            // calling RefreshData, so DUT types are not queried again and DutTypeCopySrc keeps its
            // value.
            LimitsPerDutType = DutTypes.Select(x => new LimitsPerDutType(x, Model, this)).ToList();
        }

        #endregion                

        /// <summary>
        /// Method to copy limits of selected source DUT type to selected target DUT types
        /// </summary>
        private void CopyLimits()
        {
            // Source and targets are resolved to their LimitsPerDutType wrappers by Equals on
            // DutType, because CopyFrom works on wrappers rather than on the DutType entities.
            var src = LimitsPerDutType.FirstOrDefault(x => x.DutType.Equals(DutTypeCopySrc));

            foreach (var dutType in DutTypeCopyTargets)
            {
                var trg = LimitsPerDutType.FirstOrDefault(x => x.DutType.Equals(dutType));
                // Targets with no matching wrapper are skipped, and so is the source if it was
                // also picked as a target; e.g. source A with targets A, B and C copies only into
                // B and C.
                if (trg != null && !trg.DutType.Equals(src.DutType))
                    trg.CopyFrom(src, OverwriteCopyLimits);
            }
        }

        /// <summary>
        /// Applies the search filters to all DUT types
        /// </summary>
        private void FilterDataView()
        {

            foreach (var dutType in this.LimitsPerDutType)
            {
                // Each DUT type receives both queries, either of which may be null, and does its
                // own filtering.
                dutType.FilterData(this.ErrorNumberSearchQuery, this.SignalNameSearchQuery);
            }

        }

        /// <summary>
        /// Clears the search filters
        /// </summary>
        private void ResetFilterText()
        {
            // These setters trigger FilterDataView only when a value actually changes; the
            // explicit call below still refilters when both queries were already null.
            this.SignalNameSearchQuery = null;
            this.ErrorNumberSearchQuery = null;
            this.FilterDataView();
        }

        #region Data handling


        /// <summary>
        /// Method to reload data to LimitsPerDutType master view model
        /// </summary>
        private void RefreshData()
        {
            // Timings go to the debug log only; the first measurement covers the database query,
            // the second the view model construction.
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            // The string Include paths eager-load each DUT type's Signal2DutType rows together
            // with their Signal and Limits before the view models are built; ToList runs the query
            // once.
            DutTypes = Model.DutTypes.Include("Signal2DutType.Signal").Include("Signal2DutType.Limits").ToList();

            sw.Stop();

            Bootstrap.AppLog.Debug("pre-loaded data in {0} ms", sw.ElapsedMilliseconds);

            // assign first dut type as copy source
            DutTypeCopySrc = DutTypes.FirstOrDefault();
            // The copy source becomes null when there are no DUT types; the stopwatch is restarted
            // so the second log entry measures only the view model construction.
            sw.Restart();
            LimitsPerDutType = DutTypes.Select(x => new LimitsPerDutType(x, Model, this)).ToList();

            sw.Stop();
            Bootstrap.AppLog.Debug("loaded data in {0} ms", sw.ElapsedMilliseconds);
        }

        #endregion

    }
}
