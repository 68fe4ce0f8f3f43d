/*
 * Drives the configuration manager dialog. It shows the configuration parts as checkable
 * TransferItem rows, and lets the user create a transfer of the checked parts, create a backup,
 * pick an import zip, compare that zip with the current configuration by hashes, or import it. The
 * configuration work itself goes to one ConfigManager instance and runs through Task.Run, with
 * IsBusy raised around hash calculation, transfer, backup, compare and import. Guard flags stop
 * transfer and backup from starting twice, and the commands' CanExecute methods read the import
 * path and the check state.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager
{
    public class ConfigManagerViewModel : DialogViewModelBase
    {
        #region Variables

        /// <summary>
        /// These display names are also lookup keys. GetTransferItem finds rows by exact string
        /// match, and CreateTransfer passes the same strings to ConfigManager.CreateTransfer, so
        /// renaming one changes both what is looked up and what is sent.
        /// </summary>
        private const string StationConfig = "Station configuration";
        private const string LimitConfig = "Limit configuration";
        private const string OperationModeConfig = "Operation mode configuration";
        private const string TestData = "Test data";
        private const string MainConfig = "Main configuration";
        private const string MessyConfig = "MesSy configuration";
        private const string HardwareConfig = "Hardware configuration";
        private const string RecordingConfig = "Recording configuration";
        private const string StationGlobals = "Station globals";
        private const string HistoryConfig = "History configuration";

        #region States

        /// <summary>
        /// The order of this list sets the row order in TransferItems and the ids the rows get,
        /// starting at 1.
        /// </summary>
        private IList<string> _mainConfigs = new List<string>()
        {
            StationConfig,
            LimitConfig,
            OperationModeConfig,
            MainConfig,
            MessyConfig,
            HardwareConfig,
            RecordingConfig,
            HistoryConfig,
            StationGlobals,
            TestData
        };

        private System.Collections.ObjectModel.ObservableCollection<TransferItem> _transferItems;
        /// <summary>
        /// Makes SelectDefaultTransferItems apply its check marks at most once per view model
        /// instance.
        /// </summary>
        private bool _selectedSingleton = false;
        /// <summary>
        /// Re-entry guards for the transfer and backup commands. Each is set before its work is
        /// awaited and cleared in finally, so a second invocation while one is pending returns at
        /// once.
        /// </summary>
        private bool _createTransferLock = false;
        private bool _createBackupLock = false;
        private bool _isBusy;
        private string _importPath;
        private string _importDbName;
        /// <summary>
        /// The local pair of hashes is filled by CalculateHashes and the import pair by a compare.
        /// ImportHashValue is also cleared whenever ImportDbName changes.
        /// </summary>
        private string _hashValue;
        private string _importHashValue;
        private string _hashValueNoTestData;
        private string _importHashValueNoTestData;
        private System.Collections.ObjectModel.ObservableCollection<HashItem> _hashResults;
        /// <summary>
        /// Other until a compare has run, then Equal or NotEqual as summed up from HashResults.
        /// </summary>
        private HashResultStatus _transferEqual;

        #endregion States

        #region Commands

        public DelegateCommand CreateBackupCommand { get; private set; }
        public DelegateCommand ImportCommand { get; private set; }
        public DelegateCommand SelectFileCommand { get; private set; }
        public DelegateCommand CompareCommand { get; private set; }
        public DelegateCommand TransferConfigurationCommand { get; private set; }

        #endregion Commands

        #region Services

        private ConfigManager _configManager;

        #endregion Services

        #endregion Variables

        #region Events

        /// <summary>
        /// Raised only after an import has finished without an exception. This class does not
        /// reload the imported configuration itself.
        /// </summary>
        public event Action RequestRestartApplication;

        #endregion Events

        #region Properties

        public System.Collections.ObjectModel.ObservableCollection<TransferItem> TransferItems
        {
            get { return _transferItems; }
            set { SetProperty(ref _transferItems, value); }
        }

        /// <summary>
        /// True as soon as one row is checked. It is worked out on every read and raises no change
        /// notification of its own, so CanCreateTransfer sees the check state current at the moment
        /// it is queried.
        /// </summary>
        public bool IsAnyConfigSelected => TransferItems.Where(x => x.IsChecked).FirstOrDefault() != null;

        public bool IsBusy
        {
            get => _isBusy; set
            {
                SetProperty(ref _isBusy, value);
            }
        }

        public string DbName => Config.GlobalConfig.DbName;
        /// <summary>
        /// Appends the literal suffix to the configured database name, so "Station" becomes
        /// "Station(No Test Data)".
        /// </summary>
        public string DbNameNoTestData => Config.GlobalConfig.DbName + "(No Test Data)";

        public string ImportDbName
        {
            get => _importDbName;
            set
            {
                // Any change of name clears ImportHashValue before the new name is stored, so a
                // hash from an earlier import file is not shown under a new name. Only the full
                // import hash is cleared; ImportHashValueNoTestData is kept. The value must not be
                // null, because Equals is called on it.
                if (!value.Equals(_importDbName))
                {
                    ImportHashValue = string.Empty;
                }
                SetProperty(ref _importDbName, value);
            }
        }

        public string ImportPath
        {
            get { return _importPath; }
            set
            {
                SetProperty(ref _importPath, value);
                // CanImport depends on this path, so the import command's state is re-queried on
                // every assignment, including one that leaves the value the same.
                ImportCommand.RaiseCanExecuteChanged();
            }
        }

        public string HashValue
        {
            get { return _hashValue; }
            set { SetProperty(ref _hashValue, value); }
        }

        public string HashValueNoTestData
        {
            get { return _hashValueNoTestData; }
            set { SetProperty(ref _hashValueNoTestData, value); }
        }

        public string ImportHashValue
        {
            get { return _importHashValue; }
            set { SetProperty(ref _importHashValue, value); }
        }

        public string ImportHashValueNoTestData
        {
            get => _importHashValueNoTestData; set { SetProperty(ref _importHashValueNoTestData, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<HashItem> HashResults
        {
            get { return _hashResults; }
            set { SetProperty(ref _hashResults, value); }
        }

        public HashResultStatus TransferEqual
        {
            get { return _transferEqual; }
            set { SetProperty(ref _transferEqual, value); }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Order matters. ImportDbName is set to empty here, and its setter also clears
        /// ImportHashValue. InitCommands must run before anything assigns ImportPath, because that
        /// setter calls ImportCommand.
        /// </summary>
        public ConfigManagerViewModel()
        {
            _configManager = new ConfigManager();
            DisplayName = "Configuration Manager";
            ImportDbName = string.Empty;
            TransferEqual = HashResultStatus.Other;
            InitCommands();
            InitTransferItems();
        }

        private void InitCommands()
        {
            TransferConfigurationCommand = new DelegateCommand(CreateTransferAsync, CanCreateTransfer);
            CreateBackupCommand = new DelegateCommand(CreateBackUpAsync, CanCreateBackup);
            SelectFileCommand = new DelegateCommand(SelectFile);
            ImportCommand = new DelegateCommand(ImportConfigurationAsync, CanImport);
            CompareCommand = new DelegateCommand(CompareConfigurationsAsync, CanCompare);
        }

        #endregion Constructor

        #region Initializations

        /// <summary>
        /// Builds TransferItems anew, with one unchecked row for each entry of _mainConfigs, each
        /// with parent id 0.
        /// </summary>
        private void InitTransferItems()
        {
            int i = 1;
            TransferItems = new System.Collections.ObjectModel.ObservableCollection<TransferItem>();

            i = AddMainConfigsTo(TransferItems, i);
        }

        /// <summary>
        /// Adds one row per configuration name, numbering from startIndex, and returns the next
        /// free id. With startIndex 1 and the ten names here, the ids are 1 to 10 and 11 is
        /// returned.
        /// </summary>
        private int AddMainConfigsTo(System.Collections.ObjectModel.ObservableCollection<TransferItem> target, int startIndex)
        {
            foreach (string s in _mainConfigs)
            {
                target.Add(new TransferItem(0, startIndex++, s));
            }
            return startIndex;
        }

        #endregion Initializations

        #region Functions

        /// <summary>
        /// Runs ConfigManager.CalculateHashes on the thread pool, then copies its two global hashes
        /// into HashValue and HashValueNoTestData; they are read only after that call returns,
        /// since they are its result. IsBusy is cleared in finally even when the calculation
        /// throws, and the exception is rethrown unchanged. Because the method is async void, the
        /// exception goes to the synchronization context rather than to the caller.
        /// </summary>
        public async void CalculateHashes()
        {
            try
            {
                IsBusy = true;
                await Task.Run(() =>
                {
                    _configManager.CalculateHashes();
                    HashValue = _configManager.GlobalHash;
                    HashValueNoTestData = _configManager.GlobalHashNoTestData;
                });
            }
            catch
            {
                throw;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Checks the default set of rows on the first call only. Later calls return at once and
        /// leave whatever the user has checked since.
        /// </summary>
        public void SelectDefaultTransferItems()
        {
            if (_selectedSingleton)
            {
                return;
            }
            _selectedSingleton = true;
            SetTransferItemsTo(GetSelectedTransferItems(), true);
        }

        /// <summary>
        /// Every configuration row except Test data, so test data is left out of a transfer by
        /// default. An entry is null if its name has no row; SetTransferItemsTo skips such entries.
        /// </summary>
        private List<TransferItem> GetSelectedTransferItems()
        {
            return new List<TransferItem>()
            {
                GetTransferItem(ConfigManagerViewModel.StationConfig),
                GetTransferItem(ConfigManagerViewModel.LimitConfig),
                GetTransferItem(ConfigManagerViewModel.OperationModeConfig),
                GetTransferItem(ConfigManagerViewModel.MainConfig),
                GetTransferItem(ConfigManagerViewModel.MessyConfig),
                GetTransferItem(ConfigManagerViewModel.HistoryConfig),
                GetTransferItem(ConfigManagerViewModel.RecordingConfig),
                GetTransferItem(ConfigManagerViewModel.HardwareConfig),
                GetTransferItem(ConfigManagerViewModel.StationGlobals),
            };
        }

        /// <summary>
        /// Sets IsChecked on each given row while holding that row's own lock, skipping null
        /// entries. A row raises IsCheckedChanged only if its value actually changes.
        /// </summary>
        private static void SetTransferItemsTo(IList<TransferItem> itemsToCheck, bool value)
        {
            foreach (TransferItem transferItem in itemsToCheck)
            {
                if (transferItem is null)
                {
                    continue;
                }
                lock (transferItem)
                {
                    transferItem.IsChecked = value;
                }
            }
        }

        #region Create Transfer

        /// <summary>
        /// A call made while a transfer is pending returns without doing anything. The transfer
        /// runs on the thread pool and the resulting path is shown in a message box. The flag and
        /// IsBusy are reset in finally whether or not the transfer succeeds, and any exception then
        /// propagates out of this async void method.
        /// </summary>
        private async void CreateTransferAsync(object obj)
        {
            if (_createTransferLock)
            {
                return;
            }

            try
            {
                IsBusy = true;
                _createTransferLock = true;
                string path = await Task.Run(() => CreateTransfer());
                DialogService.ShowMessageBox("Configuration Manager", $"Transfer created at: {path}");
            }
            finally
            {
                _createTransferLock = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Collects the names of the checked rows in a fixed order, with Test data fourth, and
        /// passes them to ConfigManager.CreateTransfer, returning the path it produces. With only
        /// Limit configuration and Test data checked, the array is ["Limit configuration", "Test
        /// data"]. Each GetTransferItem result is dereferenced, so every name here must have a row
        /// in TransferItems.
        /// </summary>
        private string CreateTransfer()
        {
            List<string> itemsToTransfer = new List<string>();

            if (GetTransferItem(ConfigManagerViewModel.StationConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.StationConfig);
            }
            if (GetTransferItem(ConfigManagerViewModel.LimitConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.LimitConfig);
            }
            if (GetTransferItem(ConfigManagerViewModel.OperationModeConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.OperationModeConfig);
            }
            if (GetTransferItem(ConfigManagerViewModel.TestData).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.TestData);
            }
            if (GetTransferItem(ConfigManagerViewModel.MainConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.MainConfig);
            }
            if (GetTransferItem(ConfigManagerViewModel.MessyConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.MessyConfig);
            }
            if (GetTransferItem(ConfigManagerViewModel.HardwareConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.HardwareConfig);
            }
            if (GetTransferItem(ConfigManagerViewModel.RecordingConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.RecordingConfig);
            }
            if (GetTransferItem(ConfigManagerViewModel.StationGlobals).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.StationGlobals);
            }
            if (GetTransferItem(ConfigManagerViewModel.HistoryConfig).IsChecked)
            {
                itemsToTransfer.Add(ConfigManagerViewModel.HistoryConfig);
            }
            return _configManager.CreateTransfer(itemsToTransfer.ToArray());
        }

        /// <summary>
        /// Returns the first row whose name equals the given name by ordinal, case-sensitive
        /// comparison, or null when no row matches.
        /// </summary>
        private TransferItem GetTransferItem(string name)
        {
            return TransferItems.Where(x => x.Name.Equals(name)).FirstOrDefault();
        }

        /// <summary>
        /// Enabled only while no transfer is running and at least one row is checked.
        /// </summary>
        private bool CanCreateTransfer(object obj)
        {
            return !_createTransferLock && IsAnyConfigSelected;
        }

        #endregion Create Transfer

        #region Backup

        /// <summary>
        /// Follows the same pattern as CreateTransferAsync with its own guard.
        /// ConfigManager.CreateBackup is called without a path, and the path it returns is shown to
        /// the user.
        /// </summary>
        private async void CreateBackUpAsync(object obj)
        {
            if (_createBackupLock)
            {
                return;
            }
            try
            {
                IsBusy = true;
                _createBackupLock = true;
                string path = await Task.Run(() => _configManager.CreateBackup());
                DialogService.ShowMessageBox("Configuration Manager", $"Backup created at: {path}");
            }
            finally
            {
                IsBusy = false;
                _createBackupLock = false;
            }
        }

        private bool CanCreateBackup(object obj)
        {
            return !_createBackupLock;
        }

        #endregion Backup

        #region Import Transfer

        /// <summary>
        /// Lets the user pick a zip file. Only a confirmed dialog result (true) updates ImportPath
        /// and ImportDbName; cancelling or closing leaves both unchanged.
        /// </summary>
        private void SelectFile(object obj)
        {
            var dialog = OpenFileDialog;
            dialog.CheckFileExists = false;
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dialog.FileName = "";
            dialog.Filter = "Zip Files (*.zip)|*.zip";
            dialog.Title = "Select LTT Configuration File";
            bool? result = DialogService.ShowOpenFileDialog(dialog, this);
            if (result.HasValue && result.Value)
            {
                ImportPath = dialog.FileName;
                // The import name is the file name with ".zip" removed, so "D:\export\Line2.zip"
                // gives "Line2". Replace removes every occurrence of ".zip" in the name, not just
                // the extension.
                ImportDbName = Path.GetFileName(ImportPath).Replace(".zip", "");
            }
        }

        /// <summary>
        /// Continues only when the ask box returns true. Before the import overwrites the current
        /// configuration, a backup of it is written under ExePath\backup. Backup and import run in
        /// that order on the thread pool, and the restart is requested only if both finish without
        /// throwing. IsBusy is cleared in finally in every case.
        /// </summary>
        private async void ImportConfigurationAsync(object obj)
        {
            bool? result = DialogService.ShowAskBox(
                  "Import LTT Configuration",
                  $"The complete GUI Configuration will be overriden and the LTT GUI will restart automatically." +
                  $"Do you really want to override the current configuration and restart the application?",
                  false);
            if (result.HasValue && result.Value)
            {
                try
                {
                    IsBusy = true;
                    await Task.Run(() =>
                    {
                        // The backup file name is
                        // ConfigManager.GetNewOutputDirectoryName("ImportBackup") plus ".zip". Its
                        // folder is created first, because the backup is written into it.
                        var backUpPath = Path.Combine(Config.GlobalConfig.ExePath, "backup", ConfigManager.GetNewOutputDirectoryName("ImportBackup") + ".zip");
                        Directory.CreateDirectory(Path.GetDirectoryName(backUpPath));
                        _configManager.CreateBackup(backUpPath);
                        _configManager.ImportConfig(ImportPath);
                    });
                    RequestRestartApplication?.Invoke();
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Enabled only for a non-blank ImportPath that names an existing file.
        /// </summary>
        private bool CanImport(object obj)
        {
            if (string.IsNullOrWhiteSpace(ImportPath))
            {
                return false;
            }

            return File.Exists(ImportPath);
        }

        #endregion Import Transfer

        #region Compare

        /// <summary>
        /// Builds the per-part comparison on the thread pool, then sets TransferEqual to NotEqual
        /// if any item has that status, and to Equal otherwise, including when the list is empty.
        /// IsBusy is cleared in finally.
        /// </summary>
        private async void CompareConfigurationsAsync(object obj)
        {
            try
            {
                IsBusy = true;
                HashResults = await Task.Run(() => GenerateHashResults());
                TransferEqual = HashResults.Where(x => x.Status.Equals(HashResultStatus.NotEqual)).ToList().Count > 0 ? HashResultStatus.NotEqual : HashResultStatus.Equal;
            }
            finally
            {
                IsBusy = false;
            }
            if (HashResults == null)
            {
                throw new InvalidOperationException("An error occured while comparing configurations");
            }
        }

        /// <summary>
        /// Asks ConfigManager to compare the current configuration with the file at ImportPath,
        /// then reads the import's two global hashes, which are filled by CompareConfigWith. Any
        /// exception yields null instead of a result.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<HashItem> GenerateHashResults()
        {
            try
            {
                var results = new System.Collections.ObjectModel.ObservableCollection<HashItem>(_configManager.CompareConfigWith(ImportPath));
                ImportHashValue = _configManager.OtherGlobalHash;
                ImportHashValueNoTestData = _configManager.OtherGlobalHashNoTestData;
                return results;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same rule as CanImport: a non-blank ImportPath that names an existing file.
        /// </summary>
        private bool CanCompare(object obj)
        {
            if (string.IsNullOrWhiteSpace(ImportPath))
            {
                return false;
            }

            return File.Exists(ImportPath);
        }

        #endregion Compare

        #endregion Functions

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
