/*
 * Drives a dialog that copies test results, data logs, comm logs, error overviews and a
 * measurement database export for one project and test either to an FTP server through WinSCP or
 * to a network folder. At construction it scans the three configured base folders once, caching
 * the project__test names in Directories and their directory items in _allFiles. Choosing a
 * project, then a test, derives the DUT list and rebuilds TreeItems from that cache, and the
 * category check boxes prune the tree. A start command runs DoTransferTask on a background task,
 * which gathers selected files with CollectSourceFiles and hands them to the FTP or network upload
 * method. TransferDataAsyncFinished then resets the progress state and raises TransferFinished
 * with the copy log text.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WinSCP;

namespace RENDANOR.LTT.ViewModels.Dialogs
{
    public class DataTransferViewModel : DialogViewModelBase
    {
        /// <summary>
        /// True while a transfer runs; both FTPTransferEnabled and NetworkTransferEnabled return
        /// false while it is set, which keeps a second transfer from starting.
        /// </summary>
        private bool progressBarStatusVisible;
        public bool ProgressBarStatusVisible
        {
            get
            {
                return progressBarStatusVisible;
            }
            set
            {
                SetProperty(ref progressBarStatusVisible, value, "ProgressBarStatusVisible");
            }
        }

        private int currentProgress;

        public int CurrentProgress
        {
            get
            {
                return currentProgress;
            }
            set
            {
                SetProperty(ref currentProgress, value, "CurrentProgress");
            }
        }

        /// <summary>
        /// Set by DoTransferTask to the number of error overview files plus data files, so
        /// CurrentProgress, which each upload loop increments per handled file, reaches it at the
        /// end.
        /// </summary>
        private int maxProgress;

        public int MaxProgress
        {
            get
            {
                return maxProgress;
            }
            set
            {
                SetProperty(ref maxProgress, value, "MaxProgress");
            }
        }

        /// <summary>
        /// Full path of WinSCP.exe in the application's base directory, given to every WinSCP
        /// Session this class opens.
        /// </summary>
        private String ExecutablePath { get; set; }
        /// <summary>
        /// Holds "project__test" names built in the constructor from history folders whose name
        /// ends in " (LTT results)"; Projects and Tests are both derived from it on every read.
        /// </summary>
        public ObservableCollection<String> Directories { get; set; }
        public ObservableCollection<String> DirectoriesSelection { get; set; } = new ObservableCollection<String>();
        /// <summary>
        /// Rebuilt on every read: each entry's text before the first "__" is taken and duplicates
        /// are dropped, so "P1__T7" and "P1__T8" both yield a single "P1".
        /// </summary>
        public ObservableCollection<String> Projects
        {
            get
            {
                ObservableCollection<String> projects = new ObservableCollection<string>();
                foreach (String directory in Directories)
                {
                    String projectName = directory.Split(new[] { "__" }, StringSplitOptions.None)[0];
                    if (!projects.Contains(projectName))
                    {
                        projects.Add(projectName);
                    }
                }
                return projects;
            }
        }

        private String selectedProject;

        public String SelectedProject
        {
            get
            {
                return selectedProject;
            }
            // Changing the project resets the test to null, which through the SelectedTest setter
            // empties the DUT selection and the tree, and then tells the view to reread Tests for
            // the new project.
            set
            {
                SetProperty(ref selectedProject, value, "SelectedProject");

                if (SelectedTest != null)
                {
                    SelectedTest = null;
                }

                OnPropertyChanged("Tests");
            }
        }

        private String selectedTest;

        public String SelectedTest
        {
            get
            {
                return selectedTest;
            }
            // Every change replaces the DUT selection with all DUTs found for the new project and
            // test, so each DUT starts selected; assigning SelectedDUTs already rebuilds the tree,
            // and the following line rebuilds it once more.
            set
            {
                SetProperty(ref selectedTest, value, "SelectedTest");

                SelectedDUTs.Clear();
                SelectedDUTs = DUTs;

                TreeItems = CreateDirectoryTree(selectedProject, selectedTest, selectedDUTs);
                OnPropertyChanged("DUTs");
                OnPropertyChanged("DataSelectionEnabled");
                OnPropertyChanged("ErrorOverViewSelectionEnabled");
                OnPropertyChanged("FTPTransferEnabled");
                OnPropertyChanged("NetworkTransferEnabled");
            }
        }

        private String Selected_P__T
        {
            get
            {
                return SelectedProject + "__" + SelectedTest;
            }
        }

        private ObservableCollection<String> selectedDUTs = new ObservableCollection<String>();
        public ObservableCollection<String> SelectedDUTs
        {
            get
            {
                return selectedDUTs;
            }
            // Assigning a new collection is the only way the tree and the enabled flags refresh;
            // adding to or removing from the existing collection raises none of these
            // notifications.
            set
            {
                selectedDUTs = value;
                TreeItems = CreateDirectoryTree(selectedProject, selectedTest, selectedDUTs);
                OnPropertyChanged("FTPTransferEnabled");
                OnPropertyChanged("NetworkTransferEnabled");
                OnPropertyChanged("DataSelectionEnabled");
                OnPropertyChanged("SelectedDUTs");
            }
        }

        /// <summary>
        /// Recomputed on each read from the cached _allFiles; with no project or no test selected
        /// it is an empty collection.
        /// </summary>
        public ObservableCollection<String> DUTs
        {
            get
            {
                return GetAllDuts(SelectedProject, SelectedTest);
            }
        }

        /// <summary>
        /// Lists the second "__" segment of each directory that contains "&lt;project&gt;__"; for
        /// directory "P1__T7" and project "P1" it yields "T7". The match is a substring test, so it
        /// is not limited to names that start with the project.
        /// </summary>
        public ObservableCollection<String> Tests
        {
            get
            {
                ObservableCollection<String> tests = new ObservableCollection<string>();
                if (selectedProject == null)
                {
                    return tests;
                }
                foreach (String directory in Directories)
                {
                    if(directory.Contains(selectedProject + "__"))
                    {
                        tests.Add(directory.Split(new[] { "__" }, StringSplitOptions.None)[1]);
                    }                    
                }

                return tests;
            }
        }

        /// <summary>
        /// Built by DoFtpConnectionCheck and reused by UploadFilesToFTP, so the connection check
        /// has to run before an FTP upload in the same instance.
        /// </summary>
        private SessionOptions SessionOptions { get; set; }

        /// <summary>
        /// The FTP host, user, remote folder and network path start from the backup settings in the
        /// global configuration and can then be edited in the dialog.
        /// </summary>
        private String _hostname = GlobalConfig.MainConfig.BackupSettings.FtpHostname;
        public String Hostname
        {
            get
            {
                return _hostname;
            }
            set
            {
                SetProperty(ref _hostname, value, "Hostname");
                OnPropertyChanged("FTPTransferEnabled");
            }
        }

        private String _username = GlobalConfig.MainConfig.BackupSettings.FtpUsername;
        public String Username
        {
            get
            {
                return _username;
            }
            set
            {
                SetProperty(ref _username, value, "Username");
                OnPropertyChanged("FTPTransferEnabled");
            }
        }

        /// <summary>
        /// Filled in the constructor by decrypting the configured FTP password, so the field holds
        /// plain text from then on.
        /// </summary>
        private String _password;
        public String Password
        {
            get
            {
                return _password;
            }
            set
            {
                SetProperty(ref _password, value, "Password");
                OnPropertyChanged("FTPTransferEnabled");
            }
        }

        private String _ftpRemotePath = GlobalConfig.MainConfig.BackupSettings.FtpRemoteDirectory;
        public string FtpDirectory
        {
            get { return _ftpRemotePath; }
            set { SetProperty(ref _ftpRemotePath, value, "FtpDirectory"); }
        }

        private String _networkBackupPath = GlobalConfig.MainConfig.BackupSettings.NetworkDirectory;
        public String NetworkBackupPath
        {
            get
            {
                return _networkBackupPath;
            }
            set
            {
                SetProperty(ref _networkBackupPath, value, "NetworkBackupPath");
                OnPropertyChanged("NetworkTransferEnabled");
            }
        }
        /// <summary>
        /// The four category flags start true; each setter notifies the two transfer-enabled
        /// properties, and the three file-category setters also rebuild the tree because
        /// CreateDirectoryTree includes a category node only when its flag is set.
        /// </summary>
        private bool errorOverviewIsChecked = true;
        public bool ErrorOverviewIsChecked
        {
            get
            {
                return errorOverviewIsChecked;
            }
            set
            {
                errorOverviewIsChecked = value;
                OnPropertyChanged("FTPTransferEnabled");
                OnPropertyChanged("NetworkTransferEnabled");
            }
        }

        private bool historyFilesIsChecked = true;
        public bool HistoryFilesIsChecked
        {
            get
            {
                return historyFilesIsChecked;
            }
            set
            {
                historyFilesIsChecked = value;
                TreeItems = CreateDirectoryTree(SelectedProject, SelectedTest, SelectedDUTs);
                OnPropertyChanged("FTPTransferEnabled");
                OnPropertyChanged("NetworkTransferEnabled");
            }
        }

        private bool dataLogsIsChecked = true;
        public bool DataLogsIsChecked
        {
            get
            {
                return dataLogsIsChecked;
            }
            set
            {
                dataLogsIsChecked = value;
                TreeItems = CreateDirectoryTree(SelectedProject, SelectedTest, SelectedDUTs);
                OnPropertyChanged("FTPTransferEnabled");
                OnPropertyChanged("NetworkTransferEnabled");
            }
        }

        private bool commLogsIsChecked = true;
        public bool CommLogsIsChecked
        {
            get
            {
                return commLogsIsChecked;
            }
            set
            {
                commLogsIsChecked = value;
                TreeItems = CreateDirectoryTree(SelectedProject, SelectedTest, SelectedDUTs);
                OnPropertyChanged("FTPTransferEnabled");
                OnPropertyChanged("NetworkTransferEnabled");
            }
        }

        public Boolean ErrorOverViewSelectionEnabled
        {
            get { return SelectedTest != null; }
        }

        public Boolean DataSelectionEnabled
        {
            get { return SelectedDUTs.Count > 0; }
        }

        /// <summary>
        /// Enabled only when at least one category is checked, no transfer is running, password,
        /// user and host are non-empty and a test is chosen; with error overviews unchecked at
        /// least one DUT must also be selected, since without them there would be nothing to send.
        /// </summary>
        public Boolean FTPTransferEnabled
        {
            get
            {
                if(!HistoryFilesIsChecked && !DataLogsIsChecked && !CommLogsIsChecked && !ErrorOverviewIsChecked)
                {
                    return false;
                }
                if (ProgressBarStatusVisible)
                {
                    return false;
                }
                if(String.IsNullOrEmpty(Password))
                {
                    return false;
                }
                if(String.IsNullOrEmpty(Username))
                {
                    return false;
                }
                if(String.IsNullOrEmpty(Hostname))
                {
                    return false;
                }
                if(SelectedTest == null)
                {
                    return false;
                }
                if (!ErrorOverviewIsChecked && SelectedDUTs.Count() == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Same rules as the FTP flag, but the network path takes the place of the three FTP
        /// credentials.
        /// </summary>
        public Boolean NetworkTransferEnabled
        {
            get
            {
                if (!HistoryFilesIsChecked && !DataLogsIsChecked && !CommLogsIsChecked && !ErrorOverviewIsChecked)
                {
                    return false;
                }
                if (String.IsNullOrEmpty(NetworkBackupPath))
                {
                    return false;
                }
                if(ProgressBarStatusVisible)
                {
                    return false;
                }
                if (SelectedTest == null)
                {
                    return false;
                }
                if (!ErrorOverviewIsChecked && SelectedDUTs.Count() == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Directory items from the three base folders, gathered once in the constructor; folders
        /// created later do not appear until a new instance is built. CreateDirectoryTree reuses
        /// the child items of these entries in the trees it builds.
        /// </summary>
        private List<PathItem> _allFiles = new List<PathItem>();
        /// <summary>
        /// Holds the "project__test" key set by GetAllDuts and read by the recursive GetDUTs, so
        /// GetDUTs gives meaningful results only after GetAllDuts has set it.
        /// </summary>
        private String _dutsProjectOrder;
        private ObservableCollection<PathItem> treeItems = new ObservableCollection<PathItem>();
        public ObservableCollection<PathItem> TreeItems
        {
            get
            {
                return treeItems;
            }
            private set
            {
                treeItems = value;
                OnPropertyChanged("TreeItems");
            }
        }

        /// <summary>
        /// The capitalised suffixes name the category nodes created by CreateDirectoryTree and are
        /// searched for by CollectSourceFiles; the lowercase variants are matched against on-disk
        /// paths in CreateDirectoryTree and against folder names in the FTP upload. Contains and
        /// Replace compare case-sensitively, so the two spellings are not interchangeable.
        /// </summary>
        private string _resultsFolderPostfix = "(LTT Results)";
        private string _resultsFolderPostfixLower = "(LTT results)";
        private string _dataFolderPostfix = "(Data Logs)";
        private string _dataFolderPostfixLower = "(Data logs)";
        private string _commFolderPostfix = "(Comm Logs)";

        private DelegateCommand startFTPTransferCommand;
        /// <summary>
        /// Each command is created on first access and cached; the FTP command sends the tree
        /// currently shown, with its per-file selection.
        /// </summary>
        public DelegateCommand StartFTPTransferCommand
        {
            get
            {
                return startFTPTransferCommand ?? (startFTPTransferCommand = new DelegateCommand((param) =>
                {
                    FTPTransferData(TreeItems);
                }));
            }
        }

        private DelegateCommand startNetworkTransferCommand;
        public DelegateCommand StartNetworkTransferCommand
        {
            get
            {
                return startNetworkTransferCommand ?? (startNetworkTransferCommand = new DelegateCommand((param) =>
                {
                    NetworkTransferData();
                }));
            }
        }

        private DelegateCommand showFolderDialogCommand;
        public DelegateCommand ShowFolderDialogCommand
        {
            get
            {
                return showFolderDialogCommand ?? (showFolderDialogCommand = new DelegateCommand((param) =>
                {
                    ShowFolderDialog();
                }));
            }
        }

        public DataTransferViewModel()
        {
            DisplayName = Resources.Resources.TXT_DATA_TRANSFER;
            Directories = new ObservableCollection<String>();
            DirectoriesSelection = new ObservableCollection<String>();
            // Relies on WinSCP.exe being copied next to the application, because every Session
            // opened here takes this path.
            ExecutablePath = AppDomain.CurrentDomain.BaseDirectory + "\\WinSCP.exe";

            CryptoHelper cryptoHelper = new CryptoHelper("<ENCRYPTION_KEY>");
            _password = cryptoHelper.DecryptAes(GlobalConfig.MainConfig.BackupSettings.FtpPassword);

            // Directory.GetDirectories throws if any of the three configured base folders is
            // missing, so all three must exist before the dialog is created.
            var projects = Directory.GetDirectories(GlobalConfig.MainConfig.Paths.HistoryBasePath).ToList();
            projects.AddRange(Directory.GetDirectories(GlobalConfig.MainConfig.Paths.CommLogsBasePath));
            projects.AddRange(Directory.GetDirectories(GlobalConfig.MainConfig.Paths.DataLogsBasePath));

            foreach (var project in projects)
            {
                var info = new DirectoryInfo(project);
                String name = info.Name;
                // Only folders whose name ends in " (LTT results)" with this exact casing become
                // project__test entries; for "P1__T7 (LTT results)" the index is 6 and "P1__T7" is
                // added, while data and comm log folders are skipped here and feed only the file
                // cache below.
                int indexEndOfProperName = name.LastIndexOf(" (LTT results)");
                if (indexEndOfProperName >= 0)//if it would be -1 -> not found
                {
                    String properName = name.Substring(0, indexEndOfProperName);
                    Directories.Add(properName);
                }
            }
            
            // Every top-level folder of all three base paths is walked with
            // DirAndFileTreeProvider, and only directory items are kept for later tree and DUT
            // lookups.
            foreach (var project in projects)
            {
                foreach (var item in DirAndFileTreeProvider.GetItems(project))
                {
                    if (item is DirectoryItem)
                    {
                        _allFiles.Add(item);
                    }
                }
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Entry point that does not depend on the dialog's project, test or DUT selection: it
        /// takes all DUTs of the given project and test and a freshly built tree, while the
        /// category check boxes of this instance still decide what is included. On a failed
        /// connection check the finished event is raised directly with a message instead of the
        /// copy log.
        /// </summary>
        public void FTPTransferData(string projectID, string testOrderId, bool isSpecialTransfer = false)
        {
            var duts = GetAllDuts(projectID, testOrderId);
            var treeItems = CreateDirectoryTree(projectID, testOrderId, duts);

            if (DoFtpConnectionCheck())
            {
                TransferDataAsync(projectID, testOrderId, duts.ToList(), true, treeItems, isSpecialTransfer);
            }
            else
            {
                TransferFinished?.Invoke(this, "FTP connection check failed");
            }
        }

        /// <summary>
        /// Uses the dialog's current project, test and DUT selection with the supplied tree;
        /// DoFtpConnectionCheck has to succeed first because it also stores the SessionOptions the
        /// upload uses.
        /// </summary>
        public void FTPTransferData(IList<PathItem> items, bool isSpecialTransfer = false)
        {
            if (DoFtpConnectionCheck())
            {
                TransferDataAsync(SelectedProject, SelectedTest, SelectedDUTs.ToList(), true, items, isSpecialTransfer);
            }
            else
            {
                TransferFinished?.Invoke(this, "FTP connection check failed");
            }
        }

        /// <summary>
        /// Starts the copy only if the backup folder exists at this moment; otherwise the error
        /// service shows the unavailable-share message and no finished event is raised.
        /// </summary>
        public void NetworkTransferData()
        {
            var dir = new DirectoryInfo(NetworkBackupPath);
            if (dir.Exists)
            {
                TransferDataAsync(SelectedProject, SelectedTest, SelectedDUTs.ToList(), false, TreeItems);
            }
            else
            {
                var errorService = ServiceLocator.Resolve<IErrorService>();
                errorService.LogAndShowException(new CustomException(Resources.Resources.TXT_NETSHARE_UNAVAILABLE, true));
            }
        }

        /// <summary>
        /// Marks the transfer as running before the work starts, so both start buttons turn off;
        /// the setter of ProgressBarStatusVisible does not notify them, hence the explicit
        /// notifications. The arguments are bundled because StartNew passes one state object to
        /// DoTransferTask.
        /// </summary>
        async void TransferDataAsync(string projectID, string testOrderId, List<string> selectedDUTs, bool isFTPTransfer, IList<PathItem> selectedData, bool isSpecialTransfer = false)
        {
            ProgressBarStatusVisible = true;
            OnPropertyChanged("NetworkTransferEnabled");
            OnPropertyChanged("FTPTransferEnabled");

            TransferInputData transferDataInput = new TransferInputData()
            {
                ProjectID = projectID,
                TestOrderID = testOrderId,
                SelectedDUTs = selectedDUTs,
                SelectedData = selectedData,
                IsFTPTransfer = isFTPTransfer,
                IsSpecialTransfer = isSpecialTransfer
            };

            // The continuation runs whether or not the task faulted, so the running flag is always
            // cleared; DoTransferTask catches its own exceptions, which normally leaves a string
            // result for TransferDataAsyncFinished to read.
            await Task.Factory.StartNew<string>(DoTransferTask, transferDataInput).ContinueWith(t =>
            {
                this.TransferDataAsyncFinished(t);
            });
        }

        private string DoTransferTask(object data)
        {
            TransferInputData transferDataInput = data as TransferInputData;
            string fileCopyText = "";
            try
            {
                List<string> dataFiles = new List<string>();
                List<string> errorOverviewFiles = new List<string>();

                //deselect all Monitor stations if it is a special transfer
                if (transferDataInput.IsSpecialTransfer)
                {
                    foreach (var item in transferDataInput.SelectedData)
                    {
                        DeselectMonitorStations(item);
                    }
                }

                // The first tree item is taken as the project root, as built by
                // CreateDirectoryTree; with an empty tree a bare root with the project__test name
                // and no children is used, which still lets error overviews be found on disk.
                var baseDir = transferDataInput.SelectedData.Count > 0 ? (DirectoryItem)transferDataInput.SelectedData[0] : new DirectoryItem { Name = transferDataInput.ProjectID + "__" + transferDataInput.TestOrderID };
                CollectSourceFiles(baseDir, out dataFiles, out errorOverviewFiles);

                // The maximum counts files before the existence checks, so files that are missing
                // or skipped without a progress step leave the bar short of full.
                MaxProgress = dataFiles.Count() + errorOverviewFiles.Count();

                if (transferDataInput.IsFTPTransfer)
                {
                    fileCopyText = UploadFilesToFTP(transferDataInput.ProjectID, transferDataInput.TestOrderID, transferDataInput.SelectedDUTs, dataFiles, errorOverviewFiles, transferDataInput.IsSpecialTransfer);
                }
                else
                {
                    fileCopyText = UploadFilesToNetwork(transferDataInput.ProjectID, transferDataInput.TestOrderID, transferDataInput.SelectedDUTs, dataFiles, errorOverviewFiles);
                }

            }
            catch (Exception ex)
            {
                // Any failure while collecting or uploading is shown through the error service,
                // and the method then returns the text gathered so far, which is empty if the
                // failure came before an upload.
                var errorService = ServiceLocator.Resolve<IErrorService>();
                errorService.LogAndShowException(new CustomException("Error copying files", ex, true));
            }

            return fileCopyText;
        }

        /// <summary>
        /// Runs after the background task ends, clearing the running state and the progress value
        /// and passing the copy log text to TransferFinished subscribers.
        /// </summary>
        private void TransferDataAsyncFinished(Task<string> t)
        {
            ProgressBarStatusVisible = false;
            CurrentProgress = 0;
            OnPropertyChanged("NetworkTransferEnabled");
            OnPropertyChanged("FTPTransferEnabled");
            TransferFinished?.Invoke(this, t.Result);                      
        }

        public event EventHandler<string> TransferFinished;

        /// <summary>
        /// Carries the arguments of one transfer into the background task.
        /// </summary>
        private class TransferInputData
        {
            public string ProjectID;
            public string TestOrderID;
            public List<string> SelectedDUTs;
            public IList<PathItem> SelectedData;
            public bool IsFTPTransfer;
            public bool IsSpecialTransfer;
        }

        /// <summary>
        /// Reads from the database named "LttMeas_&lt;machine&gt;_&lt;configured project name&gt;"
        /// and writes the export for the given DUTs into destination. A missing database is treated
        /// as nothing to export and returns without files; any other MesDatException is thrown on
        /// to the caller.
        /// </summary>
        private void ExportMeasDb(String destination, String projectID, String testOrderId, List<String> selectedDUTs)
        {
            var simpleDbModel = GlobalConfig.MainConfig.DbSettings;
            IMesDatModel mesDatModel = new MesDatDbModel(simpleDbModel.ConfigDbServer, simpleDbModel.ConfigDbUser, simpleDbModel.ConfigDbPass);
            String machineName = Environment.MachineName;
            String destinationFolder = GlobalConfig.MainConfig.LttSettings.ProjectName;
            String initializeDataBase = $"LttMeas_{machineName}_{destinationFolder}";

            try
            {
                mesDatModel.Initialize(initializeDataBase, ModelDirection.Reader);
                mesDatModel.ExportData(projectID, testOrderId, selectedDUTs, destination);
            }
            catch (MesDatException exc)
            {
                if (exc.Message.Equals("Database does not exist."))
                {
                    //Do nothing since in some cases no dbs should be present and therefore no files are created.
                    return;
                }
                throw exc;
            }
        }

        /// <summary>
        /// Expects basePath to be a root node shaped like CreateDirectoryTree output. Error
        /// overviews come straight from disk and ignore the per-file selection, while result and
        /// data-log files are taken four levels down (category, copied directory, next level, file)
        /// when selected and not FileEmpty; comm-log files are taken when selected, without that
        /// check.
        /// </summary>
        private void CollectSourceFiles(DirectoryItem basePath, out List<string> datafiles, out List<string> errorOverviewFiles)
        {
            datafiles = new List<string>();
            errorOverviewFiles = new List<string>();

            if (ErrorOverviewIsChecked)
            {
                // Looks for the folder "<root name> (LTT Results)" under the history base path and
                // adds every file directly inside it, without descending into subfolders.
                var historyDir = new List<PathItem> { new DirectoryItem { Name = basePath.Name + $" {_resultsFolderPostfix}" } };
                if (Directory.Exists(Path.Combine(GlobalConfig.MainConfig.Paths.HistoryBasePath, historyDir[0].Name)))
                {
                    PathItem resItem = historyDir[0];
                    var directory = new DirectoryInfo(Path.Combine(GlobalConfig.MainConfig.Paths.HistoryBasePath, resItem.Name));                    
                    foreach (FileInfo f in directory.EnumerateFiles().ToList())
                    {
                        errorOverviewFiles.Add(f.FullName);
                    }
                }
            }

            //add all files inside the result folder
            if (HistoryFilesIsChecked)
            {
                // Only the first child whose name contains the results suffix is used; each of its
                // directory children contributes its items as sites, and each site's items are
                // treated as files.
                var directory = basePath.Items.Where(x => x.Name.Contains(_resultsFolderPostfix)).ToList();
                if (directory.Count > 0)
                {
                    var resItem = (DirectoryItem)directory[0];
                    if (resItem.Items.Count() > 0)
                    {
                        List<PathItem> sites = new List<PathItem>();

                        foreach (var item in resItem.Items)
                        {
                            sites.AddRange(((DirectoryItem)item).Items);
                        }

                        foreach (var site in sites)
                        {
                            foreach (var subSite in ((DirectoryItem)site).Items)
                            {
                                if (subSite.Selected == true && !FileEmpty(subSite.Path))
                                {
                                    datafiles.Add(subSite.Path);
                                }
                            }
                        }
                    }
                }
            }

            //add all files inside the datalogs folder
            if (DataLogsIsChecked)
            {
                // Requires a data-log child to be present; with none, indexing the empty list
                // throws, and DoTransferTask's catch reports the failure, so this flag and the
                // tree must agree.
                var dataDir = (DirectoryItem)basePath.Items.Where(x => x.Name.Contains(_dataFolderPostfix)).ToList()[0];
                if (dataDir.Items.Count() > 0)
                {
                    List<PathItem> sites = new List<PathItem>();

                    foreach (var item in dataDir.Items)
                    {
                        sites.AddRange(((DirectoryItem)item).Items);
                    }

                    foreach (var site in sites)
                    {
                        foreach (var subSite in ((DirectoryItem)site).Items)
                        {
                            if (subSite.Selected == true && !FileEmpty(subSite.Path))
                            {
                                datafiles.Add(subSite.Path);
                            }
                        }
                    }
                }
            }

            //add all files inside the commlogs folder
            if (CommLogsIsChecked)
            {
                // Like the data logs, this requires a comm-log child. Only the first directory
                // below it is walked, and its items are taken as hosts holding the files.
                var commDir = (DirectoryItem)basePath.Items.Where(x => x.Name.Contains(_commFolderPostfix)).ToList()[0];
                if (commDir.Items.Count() > 0)
                {
                    foreach (var host in ((DirectoryItem)commDir.Items[0]).Items)
                    {
                        foreach (var file in ((DirectoryItem)host).Items)
                        {
                            if (file.Selected == true)
                            {
                                datafiles.Add(file.Path);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats a file as empty when it has no second line, so a file holding only a header, or
        /// nothing at all, returns true. FileShare.ReadWrite lets the check read files another
        /// process still has open for writing.
        /// </summary>
        private static Boolean FileEmpty(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var reader = new StreamReader(stream, System.Text.Encoding.Default))
                {
                    reader.ReadLine();
                    String line = reader.ReadLine();
                    if (line != null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The destination folder is named from the dialog's selected project and test fields,
        /// while the database export at the end uses the passed IDs. Existing files are
        /// overwritten, and the first failed copy shows an error and returns at once, skipping the
        /// remaining files and the database export.
        /// </summary>
        private string UploadFilesToNetwork(String projectID, String testOrderId, List<String> selectedDUTs, List<string> dataFiles, List<string> errorOverviewFiles)
        {
            String fileCopyText = "";
            String destination = Path.Combine(NetworkBackupPath, selectedProject + "__" + selectedTest);

            //create ErrorOverview folder
            if (ErrorOverviewIsChecked)
            {
                Directory.CreateDirectory(Path.Combine(destination, "ErrorOverviews"));
            }

            try
            {
                //transfer all user selected error overviews
                foreach (string errorFile in errorOverviewFiles)
                {
                    if (File.Exists(errorFile))
                    {
                        String fileNameText = Path.GetFileName(errorFile);
                        String destinationPath = Path.Combine(destination, "ErrorOverviews", fileNameText);
                        try
                        {
                            File.Copy(errorFile, destinationPath, true);
                        }
                        catch (Exception e)
                        {
                            var errorService = ServiceLocator.Resolve<IErrorService>();
                            errorService.LogAndShowException(new CustomException("Error copying '" + errorFile + "' to '" + destinationPath + "'.", e, true));
                            return fileCopyText;
                        }

                        fileCopyText += String.Format("copied '{0}'\n", destinationPath);
                        CurrentProgress += 1;
                    }
                }

                //transfer all user selected data files
                foreach (string dataFile in dataFiles)
                {
                    if (File.Exists(dataFile))
                    {
                        // Each of the three base path prefixes is removed from the source path and
                        // the rest is combined with destination; the parent folder is created
                        // before copying so the copy has a target directory.
                        String destinationPath = dataFile.Replace(GlobalConfig.MainConfig.Paths.HistoryBasePath, "");
                        destinationPath = destinationPath.Replace(GlobalConfig.MainConfig.Paths.DataLogsBasePath, "");
                        destinationPath = destinationPath.Replace(GlobalConfig.MainConfig.Paths.CommLogsBasePath, "");
                        destinationPath = Path.Combine(destination, destinationPath);

                        Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                        try
                        {
                            File.Copy(dataFile, destinationPath, true);
                        }
                        catch (Exception e)
                        {
                            var errorService = ServiceLocator.Resolve<IErrorService>();
                            errorService.LogAndShowException(new CustomException("Error copying '" + dataFile + "' to '" + destinationPath + "'.", e, true));
                            return fileCopyText;
                        }

                        fileCopyText += String.Format("copied '{0}'\n", destinationPath);
                        CurrentProgress += 1;
                    }
                }

                // Runs only after every file copied; an export failure is caught by the handler
                // below and shown as a network backup error.
                ExportMeasDb(destination, projectID, testOrderId, selectedDUTs);
            }
            catch (Exception e)
            {
                var errorService = ServiceLocator.Resolve<IErrorService>();
                errorService.LogAndShowException(new CustomException("Something went wrong while making a network backup.", e, true));
            }
            return fileCopyText;
        }

        /// <summary>
        /// Opens one WinSCP session with the SessionOptions stored by DoFtpConnectionCheck and
        /// uploads in binary mode: error overviews first, then data files, then, unless this is a
        /// special transfer, the exported database zips. Any exception outside the per-file
        /// handling ends the whole upload and is shown through the error service.
        /// </summary>
        private string UploadFilesToFTP(string projectID, string testOrderId, List<string> selectedDUTs, List<string> dataFiles, List<string> errorOverviewFiles, bool isSpecialTransfer = false)
        {
            String fileCopyText = "";

            try
            {
                // Create session
                using (Session session = new Session())
                {
                    session.ExecutablePath = ExecutablePath;

                    // Connect
                    session.Open(SessionOptions);

                    // Upload files
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.TransferMode = TransferMode.Binary;

                    //upload all user selected error overviews
                    foreach (string errorFile in errorOverviewFiles)
                    {
                        if (File.Exists(errorFile))
                        {
                            // For "P1__T7 (LTT Results)\a.html" the folder name loses its suffix
                            // to become "P1__T7", the file maps below "<FtpDirectory>/P1__T7", and
                            // the on-disk folder name in the remote path is then replaced by
                            // "ErrorOverview".
                            String folderName = Directory.GetParent(errorFile).Name;
                            String properFolderName = folderName.Replace(_resultsFolderPostfix, "").Trim();
                            String destinationParentFolder = FtpDirectory + "/" + properFolderName;

                            String fileDestination = RemotePath.TranslateLocalPathToRemote(errorFile, GlobalConfig.MainConfig.Paths.HistoryBasePath, destinationParentFolder);
                            // ReplaceFirst swaps only the first occurrence of the configured
                            // separator for "/"; for example "x\y\z" with separator "\" becomes
                            // "x/y\z".
                            fileDestination = ReplaceFirst(fileDestination, GlobalConfig.MainConfig.Paths.PathItemSeparator, "/");
                            fileDestination = fileDestination.Replace(folderName, "ErrorOverview");

                            //skip upload if the file already exists
                            if (session.FileExists(fileDestination))
                            {
                                fileCopyText += String.Format("skipped '{0}'\n", fileDestination);
                            }
                            else
                            {
                                TransferOperationResult transferResult = session.PutFiles(errorFile, fileDestination, false, transferOptions);
                                transferResult.Check();
                                fileCopyText += String.Format("copied '{0}'\n", fileDestination);
                            }
                            CurrentProgress += 1;
                        }
                    }

                    //upload all user selected data files
                    foreach (string dataFile in dataFiles)
                    {
                        if (File.Exists(dataFile))
                        {
                            // The folder name is taken three levels above the file, so "…\P1__T7
                            // (LTT results)\S\DUT1\f.mf4" gives "P1__T7 (LTT results)" and then
                            // "P1__T7". A path too shallow to have that ancestor is logged as
                            // invalid and skipped without a progress step.
                            String folderName = Directory.GetParent(dataFile)?.Parent?.Parent?.Name;
                            if (folderName != null)
                            {
                                folderName = folderName.Replace(_resultsFolderPostfixLower, "").Trim();
                                folderName = folderName.Replace(_dataFolderPostfixLower, "").Trim();
                            }
                            else
                            {
                                fileCopyText += String.Format("invalid file path '{0}'\n", dataFile);
                                continue;
                            }

                            String destinationParentFolder = FtpDirectory + "/" + folderName;
                            String fileDestination = "";

                            // The marker text in the path decides which base folder is cut off
                            // when mapping to the remote path; a path with none of the three
                            // markers keeps an empty destination and is neither uploaded nor
                            // counted.
                            if(dataFile.Contains("10_LTT_Results"))
                            {
                                fileDestination = RemotePath.TranslateLocalPathToRemote(dataFile, GlobalConfig.MainConfig.Paths.HistoryBasePath, destinationParentFolder);
                            }                            
                            else if (dataFile.Contains("20_LTT_Data_Logs"))
                            {
                                fileDestination = RemotePath.TranslateLocalPathToRemote(dataFile, GlobalConfig.MainConfig.Paths.DataLogsBasePath, destinationParentFolder);
                            }
                            else if (dataFile.Contains("30_LTT_Comm_Logs"))
                            {
                                fileDestination = RemotePath.TranslateLocalPathToRemote(dataFile, GlobalConfig.MainConfig.Paths.CommLogsBasePath, destinationParentFolder);
                            }

                            if (!string.IsNullOrEmpty(fileDestination))
                            {
                                fileDestination = ReplaceFirst(fileDestination, GlobalConfig.MainConfig.Paths.PathItemSeparator, "/");

                                bool skipUpload = false;
                                
                                // Files under the history base path are uploaded even when already
                                // on the server; other files are skipped if they exist remotely,
                                // and during a special transfer files ending in "Data.mf4" or
                                // ".csv" are skipped as well.
                                if(dataFile.Contains(GlobalConfig.MainConfig.Paths.HistoryBasePath))
                                {
                                    //Always upload files from the Results folder
                                    skipUpload = false;
                                }
                                else if (session.FileExists(fileDestination))
                                {
                                    skipUpload = true;
                                }                                
                                else
                                {
                                    skipUpload = false;
                                    if (isSpecialTransfer)
                                    {
                                        //Skip files with specific endings
                                        if (dataFile.EndsWith("Data.mf4") || dataFile.EndsWith(".csv"))
                                        {
                                            skipUpload = true;
                                        }
                                    }                                    
                                }

                                
                                if (!skipUpload)
                                {
                                    try
                                    {
                                        //Worker process could corrupt the files. We need to skip the files that are still in use.
                                        TransferOperationResult transferResult = session.PutFiles(dataFile, fileDestination, false, transferOptions);
                                        transferResult.Check();
                                        fileCopyText += String.Format("copied '{0}'\n", fileDestination);
                                    }
                                    catch (Exception e)
                                    {
                                        // Only failures whose message mentions another process are
                                        // logged and passed over; every other upload error is
                                        // rethrown and ends the session through the outer handler.
                                        // The file counts toward progress in both skip and upload
                                        // cases.
                                        if (e.Message.Contains("used by another process"))
                                        {
                                            fileCopyText += String.Format("skipped '{0}' because it is used by another process\n", fileDestination);
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }                                    
                                }

                                CurrentProgress += 1;
                            }
                        }
                    }

                    // upload database.zip
                    if (!isSpecialTransfer)
                    {
                            // Upload Db
                        String destinationPath = Path.GetTempPath() + "\\TempLttMesData\\Export_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "\\";
                        Directory.CreateDirectory(destinationPath);
                        ExportMeasDb(destinationPath, projectID, testOrderId, selectedDUTs);
                        foreach (string zipFolder in Directory.GetFiles(destinationPath, "*.zip"))
                        {
                            //look for name in new format (-> "..._..." instead of only "...")
                            var zipFolderSeparated = Path.GetFileName(zipFolder).Split('@');
                            String projectName = zipFolderSeparated.First().Split('_').Last();
                            String configName = zipFolderSeparated.Last().Split('_').First();

                            String zipDestination = Path.Combine(FtpDirectory, projectName + "__" + configName);
                            String fileDestination = RemotePath.TranslateLocalPathToRemote(zipFolder, destinationPath, zipDestination);
                            fileDestination = ReplaceFirst(fileDestination, GlobalConfig.MainConfig.Paths.PathItemSeparator, "/");

                            TransferOperationResult transferResult = session.PutFiles(zipFolder, fileDestination, false, transferOptions);
                            transferResult.Check();
                            fileCopyText += String.Format("copied '{0}'\n", fileDestination);
                        }

                        Directory.Delete(destinationPath, true);
                    }

                    // Disconnect, clean up
                    session.Close();
                }
            }
            catch (Exception e)
            {
                var errorService = ServiceLocator.Resolve<IErrorService>();
                errorService.LogAndShowException(new CustomException("Something went wrong while making a FTP backup.", e, true));
            }
            return fileCopyText;
        }

        /// <summary>
        /// Starts browsing at the current backup path and takes the chosen folder only when the
        /// dialog returns true; a null result counts as cancel.
        /// </summary>
        private void ShowFolderDialog()
        {
            IFolderBrowserDialog dialog = ServiceLocator.Resolve<IFolderBrowserDialog>();
            dialog.InitialDirectory = NetworkBackupPath;

            if (ServiceLocator.Resolve<IDialogService>().ShowFolderBrowserDialog(dialog, null).GetValueOrDefault())
            {
                NetworkBackupPath = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Empty host or user name returns false without showing anything. Otherwise it stores new
        /// FTP SessionOptions for later uploads and opens and closes a probe session, reporting any
        /// connection exception through the error service and returning false.
        /// </summary>
        private Boolean DoFtpConnectionCheck()
        {
            if (Hostname == "" || Username == "")
            {
                return false;
            }

            try
            {
                SessionOptions = new SessionOptions
                {
                    Protocol = Protocol.Ftp,
                    HostName = Hostname,
                    UserName = Username,
                    Password = Password
                };

                using (Session session = new Session())
                {
                    session.ExecutablePath = ExecutablePath;

                    // Connect
                    session.Open(SessionOptions);

                    // Disconnect, clean up
                    session.Close();
                }

                return true;
            }
            catch (Exception exc)
            {
                var errorService = ServiceLocator.Resolve<IErrorService>();
                errorService.LogAndShowException(new CustomException(Resources.Resources.TXT_COULD_NOT_CONNECT_FTP, exc, true));
                return false;
            }
        }

        /// <summary>
        /// Returns an empty tree when project or test is missing or no DUT is given. Otherwise
        /// every cached directory whose path contains "project__test" is shallow-copied: the copy
        /// gets a new node but keeps the original children, minus those whose name is not in duts.
        /// Copies are sorted into result, data or comm nodes by the lowercase path suffix, and a
        /// category node joins the root only when its check box is set.
        /// </summary>
        private ObservableCollection<PathItem> CreateDirectoryTree(String projectID, String orderID, IList<String> duts)
        {
            var directoryTree = new ObservableCollection<PathItem>();

            if (projectID == null || orderID == null || duts.Count == 0)
            {
                return directoryTree;
            }

            String project_order = projectID + "__" + orderID;

            DirectoryItem itemProject = new DirectoryItem
            {
                Name = project_order
            };

            DirectoryItem itemResult = new DirectoryItem
            {
                Name = project_order + $" {_resultsFolderPostfix}"
            };

            DirectoryItem itemData = new DirectoryItem
            {
                Name = project_order + $" {_dataFolderPostfix}"
            };

            DirectoryItem itemComm = new DirectoryItem
            {
                Name = project_order + $" {_commFolderPostfix}"
            };

            foreach (var item in _allFiles)
            {
                DirectoryItem temp = item as DirectoryItem;

                if (temp != null && item.Path.Contains(project_order))
                {
                    DirectoryItem tempDir = new DirectoryItem
                    {
                        Name = temp.Name,
                        Path = temp.Path,
                        DisplayName = temp.DisplayName,
                        Selected = temp.Selected
                    };

                    // Items are removed from the copy while iterating the original, so the loop
                    // stays valid; the children kept are the same objects held in _allFiles, so
                    // changes to their Selected flag carry into later trees.
                    foreach (var subitem in temp.Items)
                    {
                        tempDir.Items.Add(subitem);
                    }

                    foreach (var subItem in temp.Items)
                    {
                        if (!duts.Any(x => x == subItem.Name))
                        {
                            tempDir.Items.Remove(subItem);
                        }
                    }

                    if (item.Path.Contains(project_order + $" {_resultsFolderPostfixLower}"))
                    {
                        itemResult.Items.Add(tempDir);
                    }
                    else if (item.Path.Contains(project_order + $" {_dataFolderPostfixLower}"))
                    {
                        itemData.Items.Add(tempDir);
                    }
                    else if (item.Path.Contains(project_order + " (Comm logs)"))
                    {
                        itemComm.Items.Add(tempDir);
                    }
                }
            }

            if(HistoryFilesIsChecked)
            {
                itemProject.Items.Add(itemResult);
            }
            if(DataLogsIsChecked)
            {
                itemProject.Items.Add(itemData);
            }
            if(CommLogsIsChecked)
            {
                itemProject.Items.Add(itemComm);
            }

            directoryTree.Add(itemProject);

            return directoryTree;
        }

        /// <summary>
        /// Stores the project__test key for GetDUTs, then collects DUT names from every cached
        /// directory whose path contains it and removes duplicates, keeping first-seen order.
        /// </summary>
        private ObservableCollection<String> GetAllDuts(String projectID, String orderID)
        {
            if (projectID == null || orderID == null)
            {
                return new ObservableCollection<String>();
            }

            _dutsProjectOrder = projectID + "__" + orderID;
            IEnumerable<PathItem> project_order = _allFiles.Where(x => x.Path.Contains(projectID + "__" + orderID));
            List<String> duts = new List<string>();

            foreach (var item in project_order)
            {
                duts.AddRange(GetDUTs(item, true).ToList());
            }

            ObservableCollection<String> dutResult = new ObservableCollection<string>();
            (duts.Distinct().ToList()).ForEach(dutResult.Add);

            return dutResult;
        }

        /// <summary>
        /// Walks the item recursively: file items add nothing, the starting directory's own name is
        /// left out, and every descendant directory whose path contains _dutsProjectOrder adds its
        /// name. Duplicates across branches are removed later by GetAllDuts.
        /// </summary>
        private ObservableCollection<String> GetDUTs(PathItem item, Boolean isBaseDirectory)
        {
            ObservableCollection<String> duts = new ObservableCollection<String>();

            if (item == null) { return duts; }

            var fileItem = item as FileItem;
            if (fileItem != null)
            {
                return duts;
            }

            var directoryItem = item as DirectoryItem;

            if (item.Path != null && item.Path.Contains(_dutsProjectOrder))
            {
                if (!duts.Contains(item.Name))
                {
                    if (isBaseDirectory == false)
                    {
                        duts.Add(item.Name);
                    }
                }
            }

            foreach (var subItem in directoryItem.Items)
            {
                foreach (var dut in GetDUTs(subItem, false).ToList())
                {
                    duts.Add(dut);
                }
            }

            return duts;
        }

        /// <summary>
        /// Replaces only the first match, comparing with the current culture as IndexOf(string)
        /// does; text without a match is returned unchanged.
        /// </summary>
        private String ReplaceFirst(String text, String search, String replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        /// <summary>
        /// Sets Selected to false on any item named "Monitor" in any casing and stops there without
        /// visiting its children; other directories are searched recursively. Because the tree
        /// shares child items with _allFiles, the change persists in later trees.
        /// </summary>
        private void DeselectMonitorStations(PathItem item)
        {
            if (String.Equals(item.Name, "Monitor", StringComparison.InvariantCultureIgnoreCase))
            {
                item.Selected = false;
                return;
            }

            if (item is DirectoryItem)
            {
                foreach (var sub in (item as DirectoryItem).Items)
                {
                    DeselectMonitorStations(sub);
                }
            }
        }
    }
}
