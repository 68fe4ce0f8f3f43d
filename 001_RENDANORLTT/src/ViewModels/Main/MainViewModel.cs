using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FileHelpers;
using Microsoft.Win32;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.MesDat;
using RENDANOR.LTT.MesDat.ObjectModel;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.ActionLogger;
using RENDANOR.LTT.Services.AutomationService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.Services.HistoryData;
using RENDANOR.LTT.Services.ModelTransfer;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.Services.LttReporting;
using RENDANOR.LTT.SplashScreen;
using RENDANOR.LTT.TS;
using RENDANOR.LTT.ViewModels.Advanced;
using RENDANOR.LTT.ViewModels.Base;
using RENDANOR.LTT.ViewModels.Dialogs;
using RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationConfig;
using RENDANOR.LTT.ViewModels.Dialogs.TestStationOverview;
using RENDANOR.LTT.ViewModels.TestGroup;
using RENDANOR.LTT.ViewModels.TestStation;
using RENDANOR.LTT.Views.Dialogs;
using MySql.Data.MySqlClient;
using RENDANOR.Common;
using static RENDANOR.Common.Utils;
using RENDANOR.DbService;
using System.Data.Entity;

namespace RENDANOR.LTT.ViewModels.Main
{
    using System.Collections.Generic;

    /// <summary>
    /// Owns the station and group view model collections shown by the main window and is where
    /// every toolbar, menu and context command is registered. Most enable checks pair a privilege
    /// check with !Locked, so locking the GUI disables most commands at once; help, about, exit,
    /// module configuration and test step configuration have no enable check.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Set to the construction time so the clock binding has a value before the first
        /// one-second tick of updateTimer.
        /// </summary>
        private DateTime currentDateTime = DateTime.Now;
        /// <summary>
        /// Source for cancelling the delayed power-fail shutdown. PowerRestored cancels it and
        /// replaces it with a new source, so a later StartDelayedShutdown takes a token that has
        /// not been cancelled.
        /// </summary>
        private CancellationTokenSource cancelShutdownTokenSrc = new CancellationTokenSource();
        /// <summary>
        /// Starts at construction time, so the day check in OnReportTimer cannot start a backup on
        /// the day the program starts. The first daily backup runs on a later day, once the hour
        /// reaches DailyBackupHour.
        /// </summary>
        private DateTime lastBackupDateTime = DateTime.Now;

        private TestStationViewModel selectedTestStation;
        /// <summary>
        /// Set by ShutdownGui. From then on OnStationStopped raises Exit as soon as a stop event
        /// finds no station still running.
        /// </summary>
        private bool isGuiShutdown;
        /// <summary>
        /// Token taken from cancelShutdownTokenSrc when a delayed shutdown starts; it is passed
        /// both to the wait task and to DelayedPowerFailShutdown, which checks it again.
        /// </summary>
        private CancellationToken cancelShutdownToken;
        /// <summary>
        /// Stations that were running when power was interrupted. It fills the restore file, and
        /// DelayedPowerFailShutdown restarts these stations when power is back and then sets the
        /// field to null.
        /// </summary>
        private IList<TestStationViewModel> runningStations;
        /// <summary>
        /// The delay-plus-continuation task of a pending power-fail shutdown. PowerRestored checks
        /// its status before cancelling, and DelayedPowerFailShutdown sets it back to null.
        /// </summary>
        private Task shutdownWaitTask;
        /// <summary>
        /// Keeps StartDelayedShutdown from starting a second wait while one is pending. Repeated
        /// interruptions and several station stop events therefore lead to a single delay.
        /// </summary>
        private bool delayedShutdownStarted;
        /// <summary>
        /// True between PowerInterrupted and a restore or the end of the delayed shutdown. While it
        /// is set, OnStationStopped logs each stop and starts the delayed shutdown once the last
        /// running station has stopped.
        /// </summary>
        private bool isPowerFail;
        /// <summary>
        /// Result of the last operation-mode mapping check in Validate. It starts false and is only
        /// recomputed while a sequence is loaded, and start and stop commands stay disabled while
        /// it is false.
        /// </summary>
        private bool opModeMappingIsValid;
        /// <summary>
        /// True from the start of a load or reload until LoadUnloadFinished runs.
        /// IsSaveTestStationsOverviewEnabled reads it to skip the automatic overview save while a
        /// sequence is loading.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// One-minute timer that drives OnReportTimer, which runs the daily backup, the overview
        /// export and the report.
        /// </summary>
        private DispatcherTimer reportTimer;
        /// <summary>
        /// One-second timer whose only job is to refresh CurrentDateTime.
        /// </summary>
        private DispatcherTimer updateTimer;
        /// <summary>
        /// Backing field of Locked; only LockGUI and UnlockGUI change it, through the private
        /// setter.
        /// </summary>
        private bool locked;

        #endregion

        #region Constants

        /// <summary>
        /// Menu ids are keys in the command registry. The same strings must be used in AddMenu,
        /// AddSubMenu and AddCommandsToMenu, or commands end up under a menu that was never
        /// created.
        /// </summary>
        public const string MNU_CONFIGURATION = "MNU_CONFIGURATION";
        public const string MNU_INFORMATION = "MNU_INFORMATION";
        public const string MNU_HARDWARE = "MNU_HARDWARE";
        public const string MNU_EXTRAS = "MNU_EXTRAS";
        public const string MNU_LANG = "MNU_LANG";
        public const string MNU_DIAGNOSIS = "MNU_DIAGNOSIS";
        public const string MNU_HELP = "MNU_HELP";

        /// <summary>
        /// Command ids are the registry keys that properties such as LoadSequenceFileCommand and
        /// the IsChecked updates look up, so each must stay unique and match its Add call.
        /// </summary>
        public const string CMD_START_STOP_SINGLE = "CMD_START_STOP_SINGLE";
        public const string CMD_RESET_ERROR_COUNTERS = "CMD_RESET_ERROR_COUNTERS";
        public const string CMD_ACTION_LOG = "CMD_ACTION_LOG";
        public const string CMD_PROJECT_WIZARD = "CMD_PROJECT_WIZARD";
        public const string CMD_TEST_STATION_OVERVIEW = "CMD_TEST_STATION_OVERVIEW";
        public const string CMD_CONFIG_LIMITS = "CMD_CONFIG_LIMITS";
        public const string CMD_CONFIG_ERRORS = "CMD_CONFIG_ERRORS";
        public const string CMD_LIVE_ERROR_DISPLAY = "CMD_LIVE_ERROR_DISPLAY";
        public const string CMD_RESET_ALL = "CMD_RESET_ALL";
        public const string CMD_START_ALL = "CMD_START_ALL";
        public const string CMD_STOP_ALL = "CMD_STOP_ALL";
        public const string CMD_ABORT = "CMD_ABORT";
        public const string CMD_TEST_PARAMS_CONFIG = "CMD_TEST_PARAMS_CONFIG";
        public const string CMD_HIST_DATA = "CMD_HIST_DATA";
        public const string CMD_TEST_CONFIG = "CMD_TEST_CONFIG";
        public const string CMD_START_FTP_DATA_TRANMISSION = "CMD_START_FTP_DATA_TRANMISSION";
        public const string CMD_LIVE_MEAS_DISPLAY = "CMD_LIVE_MEAS_DISPLAY";
        public const string CMD_DEL_HIST_FILES = "CMD_DEL_HIST_FILES";
        public const string CMD_FINISH_TEST = "CMD_FINISH_TEST";
        public const string CMD_ADD_HIST_LOG_ENTRY = "CMD_ADD_HIST_LOG_ENTRY";

        public const string CMD_LOAD_SEQ_FILE = "CMD_LOAD_SEQ_FILE";
        public const string CMD_CONFIG_ERROR_TRIGGERS = "CMD_CONFIG_ERROR_TRIGGERS";
        public const string CMD_CONFIG_DATA_RECORDING = "CMD_CONFIG_DATA_RECORDING";
        public const string CMD_ERROR_STATISTICS = "CMD_ERROR_STATISTICS";

        public const string CMD_TEST_STEPS_CONFIG = "CMD_TEST_STEPS_CONFIG";
        public const string CMD_TEST_PANEL_CONFIG = "CMD_TEST_PANEL_CONFIG";
        public const string CMD_OPEN_PS_PANEL = "CMD_OPEN_PS_PANEL";
        public const string CMD_OPEN_TCC_PANEL = "CMD_OPEN_TCC_PANEL";
        public const string CMD_OPEN_TS_PANEL = "CMD_OPEN_TS_PANEL";
        public const string CMD_OPEN_MODULE_CONFIG = "CMD_OPEN_MODULE_CONFIG";
        public const string CMD_LANG_GER = "CMD_LANG_GER";
        public const string CMD_LANG_ENG = "CMD_LANG_ENG";
        public const string CMD_COLORS_DARK = "CMD_COLORS_DARK";
        public const string CMD_COLORS_LIGHT = "CMD_COLORS_LIGHT";
        public const string CMD_TEST_EXEC_MESSAGES = "CMD_TEST_EXEC_MESSAGES";
        public const string CMD_CONFIGURATION_MANAGER = "CMD_CONFIGURATION_MANAGER";
        public const string CMD_EXPORT_DIAG = "CMD_EXPORT_DIAG";
        public const string CMD_UNLOAD = "CMD_UNLOAD";
        public const string CMD_MESSY_ENABLED = "CMD_MESSY_ENABLED";
        public const string CMD_POWER_INTERRUPT = "CMD_POWER_INTERRUPT";
        public const string CMD_POWER_RESTORE = "CMD_POWER_RESTORE";
        public const string CMD_USER_MANAGER = "CMD_USER_MANAGER";
        public const string CMD_USER_LOCK = "CMD_USER_LOCK";

        public const string CMD_SHOW_HELP = "CMD_SHOW_HELP";
        public const string CMD_ABOUT = "CMD_ABOUT";
        public const string CMD_EXIT = "CMD_EXIT";

        /// <summary>
        /// Prefix of system error signal names, built as prefix plus the LttSystemError number.
        /// CreateDefaultErrors and RaisePowerFailSystemError build names this way, and Validate
        /// uses the prefix to tell system signals from the others.
        /// </summary>
        public const string SYS_ERR_PREFIX = "SYS-";
        public const int SYSTEM_ERROR_RANGE = 50; // Number of system errors, reserved to LTT.

        /// <summary>
        /// Parameter names looked up per module in the modules configuration by
        /// UpdateHardwareParameters. Their values are parsed with the invariant culture, so they
        /// must be stored with a dot as the decimal separator.
        /// </summary>
        public const string PS_NOM_VOLT_PARAM = "NominalVoltage";
        public const string PS_MIN_VOLT_PARAM = "MinVoltage";
        public const string PS_MAX_VOLT_PARAM = "MaxVoltage";
        public const string PS_MAX_CURRENT_PARAM = "CurrentLimit";
        public const string TS_MIN_TEMP_PARAM = "MinTemp";
        public const string TS_MAX_TEMP_PARAM = "MaxTemp";

        #endregion

        #region Types

        /// <summary>
        /// Chooses what UpdateStationsAndGroups refreshes. BOTH runs both branches, stations first
        /// and then groups.
        /// </summary>
        public enum UpdateType
        {
            STATIONS = 0,
            GROUPS = 1,
            BOTH = 2
        }

        #endregion

        #region Properties


        #region Advanced Security

        /// <summary>
        /// Read from AuthService on every access, so a change of the security mode shows up the
        /// next time a binding reads it.
        /// </summary>
        public bool IsAdvancedSecurity => AuthService.IsAdvSecurityEnabled;

        #endregion Advanced Security

        /// <summary>
        /// Window title: app name, project name and LTT number in brackets. With advanced security
        /// a tab and the logged-in user are added. The constructor raises a change for it on every
        /// AuthService.UserChanged so the user part stays current.
        /// </summary>
        public string DisplayName => IsAdvancedSecurity ? Resources.Resources.TXT_APP_NAME + " - " + GlobalConfig.MainConfig.LttSettings.ProjectName + "[" + GlobalConfig.MainConfig.LttSettings.LttNumber + "]" + "\tUser: " + LoggedInUser :
            Resources.Resources.TXT_APP_NAME + " - " + GlobalConfig.MainConfig.LttSettings.ProjectName + "[" +
                                                            GlobalConfig.MainConfig.LttSettings.LttNumber + "]";

        /// <summary>
        /// Name of the current AuthService user; DisplayName and the lock and unlock log lines use
        /// it.
        /// </summary>
        public string LoggedInUser => AuthService.LoggedInUser.Name;

        /// <summary>
        /// Created once in the constructor and shown as a hidden modeless dialog that hides instead
        /// of closing. ShowTestExecMessages shows the same instance again, so messages gathered
        /// earlier are still there.
        /// </summary>
        public TestExecMessageViewModel TestExecMessageViewModel { get; set; }

        /// <summary>
        /// These three collections are taken from the registry once, right after CreateCommands,
        /// and are not replaced later.
        /// </summary>
        public ReadOnlyCollection<IUiCommand> ToolBarCommands { get; private set; }

        public ReadOnlyCollection<MenuItem> MenuCommands { get; private set; }

        public ReadOnlyCollection<InputBinding> KeyBindings { get; private set; }

        /// <summary>
        /// Updated once a second by GuiPerSecondTimer; a change is raised only when the new time
        /// differs from the stored one.
        /// </summary>
        public DateTime CurrentDateTime
        {
            get => currentDateTime;
            set
            {
                if (currentDateTime != value)
                {
                    currentDateTime = value;
                    OnPropertyChanged(nameof(CurrentDateTime));
                }
            }
        }

        /// <summary>
        /// Application version followed by the version reported by Bootstrap in parentheses.
        /// </summary>
        public string Version => LttApp.Version + " (" + Bootstrap.TsVersion + ")";

        /// <summary>
        /// Looked up by id on every access, so it only works once CreateCommands has registered the
        /// command, which the constructor does.
        /// </summary>
        public IUiCommand LoadSequenceFileCommand => CommandRegistry[CMD_LOAD_SEQ_FILE];

        public IUiCommand OpenRecordingConfigCommand => CommandRegistry[CMD_CONFIG_DATA_RECORDING];

        /// <summary>
        /// Fixed to false; it does not depend on the build configuration.
        /// </summary>
        public static bool IsDebug => false;

        public TestStationCollection TestStations { get; private set; }

        public TestGroupCollection TestGroups { get; private set; }

        /// <summary>
        /// Target of start/stop single, the live measurement display and the three context menu
        /// commands. Station configuration and the station reset clear it.
        /// </summary>
        public TestStationViewModel SelectedTestStation
        {
            get => selectedTestStation;
            set => SetProperty(ref selectedTestStation, value, nameof(SelectedTestStation));
        }

        /// <summary>
        /// True when the name is null or empty. LoadUnloadFinished sets it to one of these after an
        /// unload, a failed load or a load error.
        /// </summary>
        private bool IsNoSequenceFileLoaded => string.IsNullOrEmpty(LoadedSequenceName);

        /// <summary>
        /// All over an empty collection is true, so with no stations this counts as nothing running
        /// and AtLeastOnStationIsRunning is false.
        /// </summary>
        private bool IsNoStationRunning => TestStations.All(x => !x.IsRunning);

        public bool AtLeastOnStationIsRunning => TestStations.Any(x => x.IsRunning);

        /// <summary>
        /// Builds a new list on every read, so each use filters again, and callers that index or
        /// iterate it work on a copy that later changes to TestStations do not touch.
        /// </summary>
        private IList<TestStationViewModel> EnabledTestStations => TestStations.Where(x => x.Enabled).ToList();

        /// <summary>
        /// Reporting counts as enabled when the overview file path is not empty; the constructor
        /// uses the same test before it creates that file's folder.
        /// </summary>
        private bool IsLttReportingEnabled => !string.IsNullOrEmpty(GlobalConfig.MainConfig.Paths.LttReportingOverviewFile);

        private bool isRecordingActive;
        /// <summary>
        /// Set by UpdateRecordingStatus from the recording configuration. A change is raised only
        /// when the value actually changes.
        /// </summary>
        public bool IsRecordingActive
        {
            get => isRecordingActive;
            set
            {
                if (isRecordingActive != value)
                {
                    isRecordingActive = value;
                    OnPropertyChanged(nameof(IsRecordingActive));
                }
            }
        }

        private string progressbarText;
        /// <summary>
        /// True while ProgressBarText is not null. Reading it also raises a change for
        /// InfoMessagesVisible, so a view that re-reads this property also re-reads the info
        /// message visibility.
        /// </summary>
        public bool ProgressBarStatusVisible
        {
            get
            {
                OnPropertyChanged(nameof(InfoMessagesVisible));
                return progressbarText != null;
            }
        }

        /// <summary>
        /// Non-null text shows the progress bar and hides the info messages. It is set when
        /// sequence conversion starts and when finish test begins, and set to null when they end.
        /// The setter raises changes for the text and for its visibility.
        /// </summary>
        public string ProgressBarText
        {
            get => progressbarText;
            private set
            {
                if (progressbarText != value)
                {
                    progressbarText = value;
                    OnPropertyChanged(nameof(ProgressBarText));
                    OnPropertyChanged(nameof(ProgressBarStatusVisible));
                }
            }
        }

        private IList<string> infoMessages;

        /// <summary>
        /// Replaced as a whole by Validate. The setter always raises changes for the list and for
        /// its visibility, without comparing to the old value.
        /// </summary>
        public IList<string> InfoMessages
        {
            get => infoMessages;
            private set
            {
                infoMessages = value;
                OnPropertyChanged(nameof(InfoMessages));
                OnPropertyChanged(nameof(InfoMessagesVisible));
            }
        }

        /// <summary>
        /// A progress text takes priority over info messages. For example, with no progress text
        /// and two messages this returns true, while with any progress text it returns false
        /// whatever the messages are.
        /// </summary>
        public bool InfoMessagesVisible
        {
            get
            {
                if (ProgressBarText != null)
                {
                    return false;
                }
                return infoMessages != null && infoMessages.Count > 0;
            }
        }

        private string loadedSequenceName;

        /// <summary>
        /// The setter also sets the automation service's Ready flag. For example, setting "a.seq"
        /// makes Ready true, while empty or null makes it false. This happens only when the value
        /// changes, so setting empty twice touches the service once.
        /// </summary>
        public string LoadedSequenceName
        {
            get => loadedSequenceName;
            private set
            {
                if (loadedSequenceName != value)
                {
                    loadedSequenceName = value;
                    OnPropertyChanged(nameof(LoadedSequenceName));
                    ServiceLocator.Resolve<IAutomationService>().Ready = !string.IsNullOrEmpty(loadedSequenceName);
                }
            }
        }

        private bool isBusy;

        /// <summary>
        /// Every change recomputes the enabled state of all registered commands, because many
        /// CanExecute checks read IsBusy. Load and reload set it to true, and the finally block of
        /// LoadUnloadFinished clears it.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    CommandRegistry.UpdateCanExecute();
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Reads the boolean parameter from test execution at location SG on every access. A null
        /// value counts as false. The MesSy menu check mark and its toggle command use it.
        /// </summary>
        public bool IsMesSyEnabled
        {
            get
            {
                var param = new TestExecParam
                {
                    Name = "LTT.MESSY.ENABLED",
                    Type = TestExecParamType.BOOL
                };
                param = TestExec.GetParameter(param, ParameterLocation.SG);
                return param.Value != null && ((bool)param.Value);

            }
        }

        #endregion

        #region Events
        /// <summary>
        /// Raised at the end of every LoadUnloadFinished, for loads, unloads and failed loads
        /// alike, because it is invoked from the finally block.
        /// </summary>
        public event EventHandler OnTestSequenceLoaded;
        #endregion

        #region Ctor

        /// <summary>
        /// Order matters: the configuration database is checked first because the later steps read
        /// the model, and test execution handlers are attached before any load can finish. Commands
        /// are created in design mode as well, so the designer gets menus. Stations and groups are
        /// synchronized only after the commands exist. In design mode the database, timers,
        /// services and synchronization are all skipped.
        /// </summary>
        public MainViewModel()
        {
            // Created before the design-mode check so bindings always find non-null collections.
            TestStations = new TestStationCollection();
            TestGroups = new TestGroupCollection();

            if (!IsInDesignMode)
            {
                SplashManager.SetMessage("load data ...");

                // Creates the database if missing, applies schema updates and default errors, and
                // throws CustomException on failure, which ends construction.
                CheckConfigDataBase();

                // isBusy already starts false, so this assignment changes nothing and raises no
                // notification.
                IsBusy = false;

                LttConfigModel.AllowDuplicateExternalErrorNumbers = GlobalConfig.MainConfig.Flags.AllowDuplicateExternalErrorNumbers;
                SplashManager.SetMessage("initialize test execution ...");

                // Attached before any load or shutdown is started, so completion callbacks from
                // test execution always reach this view model.
                TestExec.ShutdownFinished += TestExecTerminationCompleted;
                TestExec.LoadUnloadFinished += LoadUnloadFinished;
                TestExec.SequenceFileConversionStarted += OnSequenceFileConversionStarted;
                TestExec.SequenceFileConversionFinished += OnSequenceFileConversionFinished;

                TestExecMessageViewModel = new TestExecMessageViewModel();
                // The message window is created modeless and hidden and hides instead of closing,
                // so the same instance can be shown again from the menu.
                var options = new DialogOptions()
                {
                    IsModal = false,
                    HideWhenClosed = true,
                    IsInitiallyVisible = false
                };
                DialogService.ShowModelessDialog(TestExecMessageViewModel, options);

                SplashManager.SetMessage("update configuration ...");
                // Module configuration is imported before the stations are built and before the
                // first hardware or sequence action.
                ServiceLocator.Resolve<IModelTransferService>().ImportModulesConfig();

                // The history service gets this collection itself, so stations that
                // SynchronizeStationsAndGroups adds or removes later appear in it as well.
                ServiceLocator.Resolve<IHistoryDataService>().TestStations = TestStations;

                // The parent folder of the reporting overview file is created here so the
                // one-minute export has somewhere to write; with an empty path no folder is
                // created.
                if (!string.IsNullOrEmpty(GlobalConfig.MainConfig.Paths.LttReportingOverviewFile))
                {
                    var dir = Directory.GetParent((GlobalConfig.MainConfig.Paths.LttReportingOverviewFile));
                    if (!dir.Exists)
                        dir.Create();
                }

                // Ticks every second at ApplicationIdle priority on the dispatcher of the
                // constructing thread, so the clock update runs only when the UI is idle.
                updateTimer = new DispatcherTimer(TimeSpan.FromSeconds(1.0), DispatcherPriority.ApplicationIdle, GuiPerSecondTimer, Dispatcher.CurrentDispatcher);
                updateTimer.Start();

                // Handlers are attached before Start so an interruption reported right at startup
                // is handled.
                UPSService.PowerInterrupted += PowerInterrupted;
                UPSService.PowerRestored += PowerRestored;

                UPSService.Start();
                SplashManager.SetMessage("build user interface ...");

                // Same idle priority as the clock timer, but a one-minute interval.
                reportTimer = new DispatcherTimer(TimeSpan.FromMinutes(1.0), DispatcherPriority.ApplicationIdle, OnReportTimer, Dispatcher.CurrentDispatcher);
                reportTimer.Start();
            }

            // Runs in every mode; the registry collections below depend on it.
            CreateCommands();
            ToolBarCommands = CommandRegistry.ToolBarCommands;
            MenuCommands = CommandRegistry.MenuCommands;
            KeyBindings = CommandRegistry.InputBindings;

            if (!IsInDesignMode)
            {
                new DataRecordingConfigViewModel(AtLeastOnStationIsRunning);

                // Tells the history service that the configuration changed and sets the recording
                // indicator from the saved recording configuration.
                UpdateRecordingStatus();

                Stopwatch sw = new Stopwatch();

                // The duration of the first synchronization is logged at debug level. It includes
                // Validate and the exports to the test configuration and limit files.
                Bootstrap.AppLog.Debug("SynchronizeStationsAndGroups start ...");
                sw.Start();
                SynchronizeStationsAndGroups();

                sw.Stop();
                Bootstrap.AppLog.Debug("SynchronizeStationsAndGroups took " + sw.ElapsedMilliseconds + " ms");

                // Records an action log entry, with one shared timestamp, for each enabled station
                // at startup.
                UpdateActionLog();

                // Automation is started only when OPC automation is enabled in the configuration;
                // Dispose stops it in every case.
                if (GlobalConfig.MainConfig.OpcSettings.EnableOpcAutomation)
                    ServiceLocator.Resolve<IAutomationService>().Start();
            }

            // Attached in design mode too, so the title follows user changes from login, logout
            // and the lock commands.
            AuthService.UserChanged += (sender, args) => { OnPropertyChanged(nameof(DisplayName)); };
        }

        #endregion

        #region Commands

        /// <summary>
        /// Menus are registered first because commands and menu placements refer to menu ids.
        /// Toolbar commands get a shortcut string and an image; menu commands usually get neither.
        /// Check marks are then set from the configuration, and each menu gets its list of command
        /// ids. Context menu commands go into a separate collection and act on SelectedTestStation.
        /// </summary>
        private void CreateCommands()
        {
            var registry = ServiceLocator.Resolve<ICommandRegistry>();

            registry.AddMenu(MNU_CONFIGURATION, Resources.Resources.TXT_CONFIGURATION);
            registry.AddMenu(MNU_INFORMATION, Resources.Resources.TXT_INFORMATION);
            registry.AddMenu(MNU_HARDWARE, Resources.Resources.TXT_HARDWARE);
            registry.AddMenu(MNU_EXTRAS, Resources.Resources.TXT_EXTRAS);
            registry.AddSubMenu(MNU_EXTRAS, MNU_LANG, Resources.Resources.TXT_LANG);
            registry.AddSubMenu(MNU_EXTRAS, MNU_DIAGNOSIS, Resources.Resources.TXT_DIAGNOSIS);
            registry.AddMenu(MNU_HELP, Resources.Resources.TXT_HELP);

            // tool bar commands
            registry.Add(new UiCommand(CMD_START_STOP_SINGLE, Resources.Resources.TXT_START_STOP_SINGLE,
                new DelegateCommand(param => StartStopSingle(), param => CanStartStopSingle()),
                "F1", Resources.Resources.IMG_F1), true, true);

            // In special mode this opens the station selection for resetting temporary error
            // counters instead of the normal counters.
            registry.Add(new UiCommand(CMD_RESET_ERROR_COUNTERS, Resources.Resources.TXT_RESET_ERROR_COUNTERS,
                new DelegateCommand(param => ShowSelectTestStation(GlobalConfig.MainConfig.Flags.SpecialMode
                        ? TestStationSelectViewModelType.RESET_TEMP_ERROR_COUNTERS
                        : TestStationSelectViewModelType.RESET_ERROR_COUNTERS),
                    param => ResetErrorCounterEnabled),
                "F2", Resources.Resources.IMG_F2), true, false);

            // Action log, live error display, history data, live measurement and panel
            // configuration need no privilege; being locked is their only block.
            registry.Add(new UiCommand(CMD_ACTION_LOG, Resources.Resources.TXT_ACTION_LOG,
                new DelegateCommand(param => ShowActionLog(), param => !Locked),
                "Shift+F3", Resources.Resources.IMG_SHIFT_F3), true, false);

            // Enable rules for the wizard are in ShowProjectWizardEnabled; ShowProjectWizard
            // checks the privilege again before it opens.
            registry.Add(new UiCommand(CMD_PROJECT_WIZARD, Resources.Resources.TXT_PROJECT_WIZARD,
                new DelegateCommand(param => ShowProjectWizard(), param => ShowProjectWizardEnabled()),
                "F3", Resources.Resources.IMG_F3), true, false);

            registry.Add(new UiCommand(CMD_TEST_STATION_OVERVIEW, Resources.Resources.TXT_TEST_STATION_OVERVIEW,
                new DelegateCommand(param => ShowTestStationOverview(), param => ShowTestStationOverviewEnabled()),
                "F4", Resources.Resources.IMG_F4), true, true);

            // F5 through F12 and their Shift and Alt variants map to toolbar commands; the
            // shortcut string is handed to the registry together with the image.
            registry.Add(new UiCommand(CMD_CONFIG_LIMITS, Resources.Resources.TXT_CONFIG_LIMITS,
                new DelegateCommand(param => ShowLimitsConfiguration(), param => ShowLimitsConfigurationEnabled()),
                "F5", Resources.Resources.IMG_F5), true, false);

            registry.Add(new UiCommand(CMD_CONFIG_ERRORS, Resources.Resources.TXT_CONFIG_ERRORS,
                new DelegateCommand(param => ShowErrorConfiguration(), param => ShowErrorConfigurationEnabled()),
                "F6", Resources.Resources.IMG_F6), true, true);

            registry.Add(new UiCommand(CMD_LIVE_ERROR_DISPLAY, Resources.Resources.TXT_LIVE_ERROR_DISPLAY,
                new DelegateCommand(param => ShowLiveErrorDisplay(), param => !Locked),
                "Shift+F6", Resources.Resources.IMG_SHIFT_F6), true, true);

            // Opens the station selection in RESET_ALL mode; the selection dialog carries out the
            // reset itself.
            registry.Add(new UiCommand(CMD_RESET_ALL, Resources.Resources.TXT_RESET_ALL,
                new DelegateCommand(param => ShowSelectTestStation(TestStationSelectViewModelType.RESET_ALL), param => ResetAllEnabled()),
                "Alt+F6", Resources.Resources.IMG_ALT_F6), true, false);

            // Start and stop run on every station in TestStations; the per-station methods decide
            // what happens to disabled ones.
            registry.Add(new UiCommand(CMD_START_ALL, Resources.Resources.TXT_START_ALL,
                new DelegateCommand(param => StartAllStations(), param => CanStartAllStations()),
                "F7", Resources.Resources.IMG_F7), true, false);

            registry.Add(new UiCommand(CMD_STOP_ALL, Resources.Resources.TXT_STOP_ALL,
                new DelegateCommand(param => StopAllStations(), param => CanStopAllStations()),
                "F8", Resources.Resources.IMG_F8), true, false);

            // Enabled only while some station has a stop, termination or abort request pending,
            // and then calls Terminate on every station.
            registry.Add(new UiCommand(CMD_ABORT, Resources.Resources.TXT_ABORT,
                new DelegateCommand(param => AbortStations(), param => CanAbortStation()),
                "Shift+F9", Resources.Resources.IMG_SHIFT_F9), true, true);

            registry.Add(new UiCommand(CMD_TEST_PARAMS_CONFIG, Resources.Resources.TXT_TEST_PARAMS_CONFIG,
                new DelegateCommand(param => ShowTestParameterConfiguration(), param => ShowTestParameterConfigurationEnabled()),
                "F10", Resources.Resources.IMG_F10), true, false);

            registry.Add(new UiCommand(CMD_HIST_DATA, Resources.Resources.TXT_HIST_DATA,
                new DelegateCommand(param => ShowHistoryData(), param => !Locked),
                "Alt+F10", Resources.Resources.IMG_ALT_F10), true, true);

            // Station configuration is disabled while busy so it cannot run during a load or
            // reload.
            registry.Add(new UiCommand(CMD_TEST_CONFIG, Resources.Resources.TXT_TEST_CONFIG,
                new DelegateCommand(param => ShowTestStationConfiguration(), param => ShowTestStationConfigurationEnabled()),
                "F11", Resources.Resources.IMG_F11), true, true);

            // The data transfer dialog is the same one finish test uses for the FTP transfer.
            registry.Add(new UiCommand(CMD_START_FTP_DATA_TRANMISSION, Resources.Resources.TXT_START_FTP_DATA_TRANMISSION,
                new DelegateCommand(param => ShowDataTransfer(), param => ShowDataTransferEnabled()),
                "Alt+F11", Resources.Resources.IMG_ALT_F11), true, false);

            registry.Add(new UiCommand(CMD_LIVE_MEAS_DISPLAY, Resources.Resources.TXT_LIVE_MEAS_DISPLAY,
                new DelegateCommand(param => ShowLiveMeasurementDisplay(), param => !Locked),
                "F12", Resources.Resources.IMG_F12), true, false);

            // Opens the selection dialog in DEL_HISTORY mode; the context menu entry below deletes
            // history for the selected station only.
            registry.Add(new UiCommand(CMD_DEL_HIST_FILES, Resources.Resources.TXT_DEL_HIST_FILES,
                new DelegateCommand(param => ShowSelectTestStation(TestStationSelectViewModelType.DEL_HISTORY), param => HistoryFilesDeleteEnabled()),
                "Alt+F12", Resources.Resources.IMG_ALT_F12), true, false);

            // menu commands
            registry.Add(new UiCommand(CMD_LOAD_SEQ_FILE, Resources.Resources.TXT_LOAD_SEQ_FILE,
                new DelegateCommand(param => LoadTestSequenceWithDialog(), param => LoadTestSequenceEnabled),
                "Ctrl+L"), false, false);

            // Error triggers share the AllowErrorConfiguration privilege with the error
            // configuration command.
            registry.Add(new UiCommand(CMD_CONFIG_ERROR_TRIGGERS, Resources.Resources.TXT_CONFIG_ERROR_TRIGGERS,
                new DelegateCommand(param => ShowErrorTriggerConfiguration(), param => ShowErrorTriggerConfigurationEnabled())), false, false);

            registry.Add(new UiCommand(CMD_CONFIG_DATA_RECORDING, Resources.Resources.TXT_CONFIG_DATA_RECORDING,
                new DelegateCommand(param => ShowDataRecordingConfiguration(), param => ShowDataRecordingConfigurationEnabled())), false, false);

            registry.Add(new UiCommand(CMD_ERROR_STATISTICS, Resources.Resources.TXT_ERROR_STATISTICS,
                new DelegateCommand(param => ShowErrorStatistics(), param => CanShowErrorStatistics())), false, false);

            // Registered without an enable check, so it stays enabled even while the GUI is
            // locked.
            registry.Add(new UiCommand(CMD_TEST_STEPS_CONFIG, Resources.Resources.TXT_TEST_STEPS_CONFIG,
                new DelegateCommand(param => ShowTestStepConfiguration())), false, false);

            registry.Add(new UiCommand(CMD_TEST_PANEL_CONFIG, Resources.Resources.TXT_TEST_PANEL_CONFIG,
                new DelegateCommand(param => ShowTestPanelConfiguration(), param => !Locked),
                "Ctrl+X"), false, false);

            // Finish test and add history entry reuse the lazily created command properties, so
            // the menu and any other binding share one command instance.
            registry.Add(new UiCommand(CMD_FINISH_TEST, Resources.Resources.TXT_FINISH_TEST, FinishTestCommand), false, false);

            registry.Add(new UiCommand(CMD_ADD_HIST_LOG_ENTRY, Resources.Resources.TXT_ADD_HIST_LOG_ENTRY, AddHistLogEntryCommand), false, false);

            registry.Add(new UiCommand(CMD_USER_MANAGER, Resources.Resources.TXT_USER_MANAGEMENT,
                new DelegateCommand(param => ShowUserManagement(), param => ShowUserManagementEnabled())), false, false);

            // The three hardware panels share one enable check and differ only in the module type
            // passed to ShowHardwarePanel.
            registry.Add(new UiCommand(CMD_OPEN_PS_PANEL, Resources.Resources.TXT_PS_SHORT,
                new DelegateCommand(param => ShowHardwarePanel(ModuleType.PS), param => HardwareMenuEnabled())), false, false);

            registry.Add(new UiCommand(CMD_OPEN_TCC_PANEL, Resources.Resources.TXT_TCC_SHORT,
                new DelegateCommand(param => ShowHardwarePanel(ModuleType.TCC), param => HardwareMenuEnabled())), false, false);

            registry.Add(new UiCommand(CMD_OPEN_TS_PANEL, Resources.Resources.TXT_TS_SHORT,
                new DelegateCommand(param => ShowHardwarePanel(ModuleType.TS), param => HardwareMenuEnabled())), false, false);

            registry.Add(new UiCommand(CMD_OPEN_MODULE_CONFIG, Resources.Resources.TXT_MODULES_CONFIG,
                new DelegateCommand(param => ShowModuleConfig())), false, false);

            // Language and skin entries are checkable. SwitchLanguage only stores the choice and
            // moves the two check marks.
            registry.Add(new UiCommand(CMD_LANG_GER, Resources.Resources.TXT_LANG_GER,
                new DelegateCommand(param => SwitchLanguage("de"), param => ExtrasMenuEnabled())), false, false);
            registry[CMD_LANG_GER].IsCheckable = true;

            registry.Add(new UiCommand(CMD_LANG_ENG, Resources.Resources.TXT_LANG_ENG,
                new DelegateCommand(param => SwitchLanguage("en"), param => ExtrasMenuEnabled())), false, false);
            registry[CMD_LANG_ENG].IsCheckable = true;

            registry.Add(new UiCommand(CMD_COLORS_DARK, Resources.Resources.TXT_COLORS_DARK,
                new DelegateCommand(param => ApplySkin("Base"), param => ExtrasMenuEnabled())), false, false);
            registry[CMD_COLORS_DARK].IsCheckable = true;

            // Its enable check returns false, so the light skin cannot be chosen from the menu. It
            // still shows as checked when the configured skin is "Light".
            registry.Add(new UiCommand(CMD_COLORS_LIGHT, Resources.Resources.TXT_COLORS_LIGHT,
                new DelegateCommand(param => ApplySkin("Light"), param => false)), false, false);
            registry[CMD_COLORS_LIGHT].IsCheckable = true;

            registry.Add(new UiCommand(CMD_TEST_EXEC_MESSAGES, Resources.Resources.TXT_TEST_EXEC_MESSAGES,
                new DelegateCommand(param => ShowTestExecMessages(), param => ExtrasMenuEnabled()),
                "Ctrl+T"), false, false);

            // Configuration management also requires that no station is running.
            registry.Add(new UiCommand(CMD_CONFIGURATION_MANAGER, Resources.Resources.TXT_CONFIGURATION_MANAGEMENT,
                new DelegateCommand(param => ShowConfigurationManagement(), s => IsNoStationRunning && ExtrasMenuEnabled())), false, false);

            registry.Add(new UiCommand(CMD_EXPORT_DIAG, Resources.Resources.TXT_EXPORT_DIAG,
                new DelegateCommand(param => SendDiagnosticData(), param => ExtrasMenuEnabled()),
                "Ctrl+D"), false, false);

            // Unloading is refused while any station runs; completion arrives later in
            // LoadUnloadFinished with IsLoaded false.
            registry.Add(new UiCommand(CMD_UNLOAD, Resources.Resources.TXT_UNLOAD,
                new DelegateCommand(param => UnloadSequenceFile(), param => !AtLeastOnStationIsRunning && ExtrasMenuEnabled())), false, false);

            // The toggle reads the current MesSy state from test execution and writes the opposite
            // value.
            registry.Add(new UiCommand(CMD_MESSY_ENABLED, Resources.Resources.TXT_MESSY_ENABLED,
                new DelegateCommand(param => EnableDisableMesSy(!IsMesSyEnabled), param => ExtrasMenuEnabled())), false, false);
            registry[CMD_MESSY_ENABLED].IsCheckable = true;

            // These entries trigger the UPS service's simulated interrupt and restore events,
            // which run the same PowerInterrupted and PowerRestored handlers as real events.
            registry.Add(new UiCommand(CMD_POWER_INTERRUPT, Resources.Resources.TXT_POWER_INTERRUPT,
                new DelegateCommand(param => UPSService.SimulateOnPowerInterrupted(), param => ExtrasMenuEnabled())), false, false);

            registry.Add(new UiCommand(CMD_POWER_RESTORE, Resources.Resources.TXT_POWER_RESTORE,
                new DelegateCommand(param => UPSService.SimulateOnPowerRestored(), param => ExtrasMenuEnabled())), false, false);

            registry.Add(new UiCommand(CMD_SHOW_HELP, Resources.Resources.TXT_SHOW_HELP,
                new DelegateCommand(param => ShowHelp())), false, false);

            registry.Add(new UiCommand(CMD_ABOUT, Resources.Resources.TXT_ABOUT,
                new DelegateCommand(param => ShowAbout())), false, false);

            registry.Add(new UiCommand(CMD_EXIT, Resources.Resources.TXT_EXIT,
                new DelegateCommand(param => OnExitCommand())), false, false);

            // Initial check marks come from the configuration: language "de" checks German and any
            // other value English; skin "Light" checks light and any other value dark.
            if (!IsInDesignMode)
            {
                registry[CMD_MESSY_ENABLED].IsChecked = IsMesSyEnabled;

                if (GlobalConfig.MainConfig.GuiSettings.Language.Equals("de"))
                {
                    registry[CMD_LANG_GER].IsChecked = true;
                }
                else
                {
                    registry[CMD_LANG_ENG].IsChecked = true;
                }

                if (GlobalConfig.MainConfig.GuiSettings.Skin.Equals("Light"))
                {
                    registry[CMD_COLORS_LIGHT].IsChecked = true;
                }
                else
                {
                    registry[CMD_COLORS_DARK].IsChecked = true;
                }
            }

            // Each array lists the command ids placed under one menu, in the order given.
            registry.AddCommandsToMenu(MNU_CONFIGURATION, new[] { CMD_PROJECT_WIZARD, CMD_FINISH_TEST, CMD_CONFIG_LIMITS, CMD_TEST_PARAMS_CONFIG, CMD_TEST_CONFIG, CMD_CONFIG_ERRORS, CMD_CONFIG_ERROR_TRIGGERS, CMD_TEST_STEPS_CONFIG, CMD_CONFIG_DATA_RECORDING, CMD_TEST_PANEL_CONFIG, CMD_USER_MANAGER });
            registry.AddCommandsToMenu(MNU_INFORMATION, new[] { CMD_TEST_STATION_OVERVIEW, CMD_LIVE_ERROR_DISPLAY, CMD_HIST_DATA, CMD_ADD_HIST_LOG_ENTRY, CMD_LIVE_MEAS_DISPLAY, CMD_ACTION_LOG, CMD_ERROR_STATISTICS });
            registry.AddCommandsToMenu(MNU_HARDWARE, new[] { CMD_OPEN_PS_PANEL, CMD_OPEN_TCC_PANEL, CMD_OPEN_TS_PANEL, CMD_OPEN_MODULE_CONFIG });
            registry.AddCommandsToMenu(MNU_LANG, new[] { CMD_LANG_ENG, CMD_LANG_GER });
            registry.AddCommandsToMenu(MNU_DIAGNOSIS, new[] { CMD_EXPORT_DIAG, CMD_TEST_EXEC_MESSAGES, CMD_UNLOAD, CMD_MESSY_ENABLED, CMD_POWER_INTERRUPT, CMD_POWER_RESTORE });
            registry.AddCommandsToMenu(MNU_EXTRAS, new[] { CMD_CONFIGURATION_MANAGER, CMD_EXIT });
            registry.AddCommandsToMenu(MNU_HELP, new[] { CMD_SHOW_HELP, CMD_ABOUT });

            // context menu commands
            registry.ContextMenuCommands.Add(new UiCommand(Resources.Resources.TXT_RESET_ERROR_COUNTERS, Resources.Resources.TXT_RESET_ERROR_COUNTERS,
                new DelegateCommand(param => SelectedTestStation.ResetErrorCounter(), param => ResetErrorCounterEnabled),
                "", Resources.Resources.IMG_ALT_F6));

            // Resetting runtime values needs a selected station that is not running, plus the test
            // data reset privilege.
            registry.ContextMenuCommands.Add(new UiCommand(Resources.Resources.TXT_RESET_TIME, Resources.Resources.TXT_RESET_TIME,
                new DelegateCommand(param => SelectedTestStation.ResetRuntimeValues(),
                    param => SelectedTestStation != null && !SelectedTestStation.IsRunning && ResetErrorCounterEnabled),
                "", Resources.Resources.IMG_F2));

            // Clears the history data of the selected station's index through the history data
            // service.
            registry.ContextMenuCommands.Add(new UiCommand(Resources.Resources.TXT_DEL_HIST_FILES, Resources.Resources.TXT_DEL_HIST_FILES,
                new DelegateCommand(param => ServiceLocator.Resolve<IHistoryDataService>().ClearData(SelectedTestStation.TestStationIndex),
                    param => HistoryFilesDeleteEnabled()),
                "", Resources.Resources.IMG_ALT_F10));
        }

        #endregion

        #region Command Methods

        /// <summary>
        /// The file dialog starts in the folder of the last loaded sequence with that file's name
        /// filled in; with no stored path the start folder is empty. If the dialog does not return
        /// true, nothing is loaded.
        /// </summary>
        public void LoadTestSequenceWithDialog()
        {
            IOpenFileDialog openFileDialog = OpenFileDialogFactory.Invoke();
            if (!GlobalConfig.MainConfig.Flags.TestSequenceFile.Equals(string.Empty))
            {
                openFileDialog.FileName = Path.GetFileName(GlobalConfig.MainConfig.Flags.TestSequenceFile);
                openFileDialog.InitialDirectory = Directory.GetParent(GlobalConfig.MainConfig.Flags.TestSequenceFile).FullName;
            }
            else
            {
                openFileDialog.InitialDirectory = "";
            }

            openFileDialog.Filter = "Test sequence files (*.seq)|*.seq";
            openFileDialog.Title = Resources.Resources.TXT_LOAD_SEQ_FILE;
            if (DialogService.ShowOpenFileDialog(openFileDialog, this) == true)
            {

                LoadTestSequence(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Loading finishes asynchronously in LoadUnloadFinished. isLoading and IsBusy are set
        /// first so commands stay disabled until then. The path is saved to the configuration right
        /// away, because LoadUnloadFinished builds the displayed name from this stored path and not
        /// from the event data.
        /// </summary>
        public void LoadTestSequence(string fileName)
        {
            //------------------------On Load Test Sequence------------------------
            isLoading = true;

            // Setting IsBusy recomputes every command's enabled state before the load starts.
            IsBusy = true;
            TestExec.Load(fileName);

            GlobalConfig.MainConfig.Flags.TestSequenceFile = fileName;
            GlobalConfig.SaveMainConfig();

            // update SimState in Test Group Overview
            foreach (TestGroupViewModel tgVM in TestGroups)
            {
                // Groups refresh their simulation state as soon as the load has been started,
                // without waiting for it to finish.
                tgVM.UpdateSimStates();
            }
        }

        /// <summary>
        /// Checks run in order and the first failing one decides. Test execution must be
        /// initialized and no station may be in RUNNING; stations in other states, such as a
        /// pending stop, do not block loading.
        /// </summary>
        private bool LoadTestSequenceEnabled
        {
            get
            {
                if (TestStations == null)
                {
                    return false;
                }

                if (TestStations.Count == 0)
                {
                    return false;
                }

                if (TestExec == null)
                {
                    return false;
                }

                if (IsBusy)
                {
                    return false;
                }

                if (Locked)
                {
                    return false;
                }

                if (!AuthService.CheckPrivilege(UserPrivileges.AllowTestplanLoad))
                {
                    return false;
                }

                if (TestExec.IsInitialized)
                {
                    return !TestStations.Any(x => x.TestStationState == TestStationState.RUNNING);
                }

                return false;
            }
        }

        /// <summary>
        /// Handles both load and unload completion. An error clears the name and throws, though the
        /// finally block still clears the busy state and raises OnTestSequenceLoaded. After a
        /// successful load the limits exported by the sequence go into the model, stations are
        /// reset and refreshed, the model is validated and the name is set from the stored path.
        /// </summary>
        private void LoadUnloadFinished(object sender, TestExecLoadEventData data)
        {
            // sw times the single steps. GlobalStopWatch times the whole load; it is paused only
            // to log the elapsed time, then restarted, and the finally block reset.
            Stopwatch sw = new Stopwatch();
            try
            {
                if (data.Error != null)
                {
                    LoadedSequenceName = string.Empty;
                    throw new CustomException(data.Error.Message, data.Error, true);
                }

                if (!data.IsLoaded)
                    LoadedSequenceName = string.Empty;

                if (data.IsLoaded)
                {
                    GlobalStopWatch.Stop();
                    Bootstrap.AppLog.Debug("testplan loaded in {0} ms", GlobalStopWatch.ElapsedMilliseconds);
                    GlobalStopWatch.Start();
                    sw.Restart();

                    ExternalLimitImportInfo info;
                    using (Model)
                    {
                        var importLimits = TestExec.ExportedLimitTestSteps.Select(x => new ImportedLimitTestStep
                                {
                                    LimitId = x.ErrorNumber,
                                    Description = x.Description,
                                    StepId = x.StepId,
                                    StepName = x.StepName,
                                    SeqName = x.SeqName,
                                    SignalName = x.SignalName,
                                    LimitName = x.LimitName
                                })
                            .ToList();
                        // Entries whose LimitId equals 21 are dropped before the import.
                        importLimits.RemoveAll(x => x.LimitId == 21);
                        Model.ImportExternalLimitTests(importLimits, out info);

                        foreach (var limit in info.ConflictingLimits)
                        {
                            Bootstrap.AppLog.Info("found invalid limit step " + limit.SeqName + "." + limit.StepName);
                        }

                        // Conflicting steps found by the import are sent back to test execution,
                        // which renames them in the loaded sequence.
                        TestExec.RenameInvalidSteps(info.ConflictingLimits);
                    }
                    sw.Stop();
                    Bootstrap.AppLog.Debug("updated external limits in {0} ms", sw.ElapsedMilliseconds);

                    foreach (var step in info.ConflictingLimits)
                    {
                        Bootstrap.AppLog.Info("External limit import: conflicting limit found in Step '{0}', Seq. '{1}'",
                            step.StepName, step.SeqName);
                    }

                    foreach (var step in info.InconsistentLimits)
                    {
                        Bootstrap.AppLog.Info("External limit import: inconsistent limit found in Step '{0}', Seq. '{1}'",
                            step.StepName, step.SeqName);
                    }

                    foreach (var step in info.InvalidLimits)
                    {
                        Bootstrap.AppLog.Info("External limit import: invalid limit found in Step '{0}', Seq. '{1}'",
                            step.StepName, step.SeqName);
                    }

                    foreach (var limit in info.RemovedLimits)
                    {
                        Bootstrap.AppLog.Info("External limit import: removed limit [{0}] {1}",
                            limit.ErrorNumber, limit.Name);
                    }

                    foreach (var signal in info.RemovedSignals)
                    {
                        Bootstrap.AppLog.Info("External limit import: removed signal '{0}'",
                            signal.Name);
                    }

                    // Every station, enabled or not, has its error state reset and is refreshed
                    // after the import.
                    foreach (TestStationViewModel testStationViewModel in TestStations)
                    {
                        testStationViewModel.ResetErrorState();
                        testStationViewModel.Update();
                    }

                    // Only conflicting, inconsistent or invalid limits open the info dialog;
                    // removed limits and signals are only logged. IsBusy drops to false while the
                    // dialog is open and returns to true afterwards, recomputing command states
                    // both times.
                    if (info.ConflictingLimits.Count > 0 || info.InconsistentLimits.Count > 0 ||
                        info.InvalidLimits.Count > 0)
                    {
                        IsBusy = false;
                        DialogService.ShowDialog(new ExernalLimitImportInfoViewModel(info));
                        IsBusy = true;
                    }

                    sw.Restart();
                    // Validate throws CustomException when the configuration has errors; the name
                    // is then left as it was, but the finally block still runs.
                    Validate();
                    sw.Stop();
                    Bootstrap.AppLog.Debug("validated model in {0} ms", sw.ElapsedMilliseconds);
                    // For example, a stored path of seqs\a.seq gives "a.seq". Reloads reach this
                    // point too, and the stored path still names the sequence.
                    LoadedSequenceName = Path.GetFileName(GlobalConfig.MainConfig.Flags.TestSequenceFile);
                }
                else
                {
                    LoadedSequenceName = null;
                }
            }
            finally
            {
                // Runs for every outcome: loading and busy flags are cleared, command states
                // recomputed, and a change raised for the property name "CanStartStop".
                isLoading = false;
                IsBusy = false;
                CommandRegistry.UpdateCanExecute();

                OnPropertyChanged("CanStartStop");
                //------------------------After Load Test Sequence or Unload------------------------

                GlobalStopWatch.Stop();

                // The log says loading or unloading depending on data.IsLoaded, then the global
                // stopwatch is reset for the next operation.
                Bootstrap.AppLog.Info("testplan {0} finished after {1} ms",
                    data.IsLoaded ? "loading" : "unloading", GlobalStopWatch.ElapsedMilliseconds);
                GlobalStopWatch.Reset();

                OnTestSequenceLoaded?.Invoke(this, new EventArgs());
            }
        }

        private void OnSequenceFileConversionStarted(object sender, TestConverterEventArgs e)
        {
            // Showing the conversion text also hides the info messages until the conversion
            // finishes.
            ProgressBarText = e.ProgressBarText;
        }

        private void OnSequenceFileConversionFinished(object sender, EventArgs e)
        {
            ProgressBarText = null;
        }

        #region ResetErrorCounterCommand

        /// <summary>
        /// Shared by the toolbar reset, the context reset commands and the reset-time enable check.
        /// </summary>
        private bool ResetErrorCounterEnabled => AuthService.CheckPrivilege(UserPrivileges.AllowTestDataReset) && !Locked;

        #endregion

        #region StartStopSingleCommand

        /// <summary>
        /// A start is refused with a message when any temperature value of the station's group has
        /// a non-zero error code. The action log is updated only when the station is in STOPPED or
        /// ERROR, that is before a start. The configuration hash is then computed on the thread
        /// pool and added to the station's history as SESSION_START, on both start and stop.
        /// </summary>
        private void StartStopSingle()
        {
            if (SelectedTestStation != null)
            {
                var invalidTmpValues = SelectedTestStation.TestGroupVM.TempValues.Any(x => x.ErrorCode != 0);
                if (invalidTmpValues)
                {
                    DialogService.ShowMessageBox(LttApp.AppName, Resources.Resources.ERR_START_TS);
                    return;
                }

                if (SelectedTestStation.TestStationState == TestStationState.STOPPED ||
                    SelectedTestStation.TestStationState == TestStationState.ERROR)
                {
                    UpdateActionLog();
                }

                SelectedTestStation.StartOrStop();

                // add hash code to LOG file
                Task.Run(() =>
                {
                    var cm = new ConfigManager();
                    cm.CalculateHashes();
                    SelectedTestStation.AddLogToHistoryQueue(cm.GlobalHashNoTestData, HistoryInfoCategory.SESSION_START);
                });
            }
        }

        /// <summary>
        /// Checks run in order: not busy, a sequence loaded, a valid operation-mode mapping, a
        /// selected station, not locked, and finally the start/stop privilege.
        /// </summary>
        public bool CanStartStopSingle()
        {
            if (IsBusy)
            {
                return false;
            }

            if (!TestExec.IsSequenceLoaded)
            {
                return false;
            }

            if (!opModeMappingIsValid)
            {
                return false;
            }

            if (SelectedTestStation == null)
            {
                return false;
            }

            if (Locked)
            {
                return false;
            }

            return AuthService.CheckPrivilege(UserPrivileges.AllowStartStopStations);
        }

        #endregion

        #region StartAllStationsCommand

        /// <summary>
        /// Only enabled stations' group temperature values are checked, and one non-zero error code
        /// blocks the whole start. Start is then called on every station, and the hash is computed
        /// once on the thread pool and added to every station's history as SESSION_START.
        /// </summary>
        public void StartAllStations()
        {
            if (TestStations.Where(x => x.Enabled).Any(x => x.TestGroupVM.TempValues.Any(y => y.ErrorCode != 0)))
            {
                DialogService.ShowMessageBox(LttApp.AppName, Resources.Resources.ERR_START_TS);
                return;
            }

            UpdateActionLog();

            foreach (var testStation in TestStations)
            {
                testStation.Start();
            }

            // add hash code to LOG file
            Task.Run(() =>
            {
                var cm = new ConfigManager();
                cm.CalculateHashes();

                foreach (var testStation in TestStations)
                {
                    testStation.AddLogToHistoryQueue(cm.GlobalHashNoTestData, HistoryInfoCategory.SESSION_START);
                }

            });
        }

        /// <summary>
        /// Unlike start/stop single it needs no selected station, and it does not check whether
        /// stations are already running.
        /// </summary>
        public bool CanStartAllStations()
        {
            return !IsBusy &&
                   !Locked &&
                   TestExec.IsSequenceLoaded &&
                   opModeMappingIsValid &&
                   AuthService.CheckPrivilege(UserPrivileges.AllowStartStopStations);
        }

        #endregion

        #region StopAllStationsCommand

        /// <summary>
        /// Also used by ShutdownGui; the shutdown then completes through OnStationStopped.
        /// </summary>
        public void StopAllStations()
        {
            foreach (var testStation in TestStations)
            {
                testStation.Stop();
            }
        }

        /// <summary>
        /// Unlike start all, this stays enabled while IsBusy is true.
        /// </summary>
        public bool CanStopAllStations()
        {
            return TestExec.IsSequenceLoaded && !Locked && opModeMappingIsValid && AuthService.CheckPrivilege(UserPrivileges.AllowStartStopStations);
        }

        #endregion

        #region AbortStationCommand

        /// <summary>
        /// Calls Terminate on every station, not only on those with a pending request.
        /// </summary>
        private void AbortStations()
        {
            foreach (var testStation in TestStations)
            {
                testStation.Terminate();
            }
        }

        private bool CanAbortStation()
        {
            // Any one station in STOP_REQUESTED, TERMINATION_REQUESTED or ABORT_REQUESTED enables
            // the command, provided the privilege is present and the GUI is not locked.
            return TestStations.Any(x => x.TestStationState == TestStationState.STOP_REQUESTED ||
                                         x.TestStationState == TestStationState.TERMINATION_REQUESTED ||
                                         x.TestStationState == TestStationState.ABORT_REQUESTED) &&
                                         AuthService.CheckPrivilege(UserPrivileges.AllowStartStopStations) && !Locked;
        }

        #endregion

        #region ConfigErrorsCommand

        private bool ShowErrorConfigurationEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowErrorConfiguration) && !Locked;
        }

        #endregion

        #region Limits

        private bool ShowLimitsConfigurationEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowLimitConfiguration) && !Locked;
        }

        #endregion

        #region TestStationOverviewCommand

        private bool ShowTestStationOverviewEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowTestStationOverview) && !Locked;
        }

        #endregion

        #region ProjectWizardCommand

        /// <summary>
        /// Running stations and the busy state always block the wizard. Without advanced security
        /// it is enabled without checking the privilege or Locked; both are consulted only when
        /// advanced security is on.
        /// </summary>
        private bool ShowProjectWizardEnabled()
        {
            if (AtLeastOnStationIsRunning)
            {
                return false;
            }

            if (IsBusy)
            {
                return false;
            }

            if (!AuthService.IsAdvSecurityEnabled)
                return true;

            return AuthService.CheckPrivilege(UserPrivileges.AllowProjectWizard) && !Locked;
        }

        #endregion

        #region ConfigErrorTriggersCommand

        private bool ShowErrorTriggerConfigurationEnabled()
        {

            return AuthService.CheckPrivilege(UserPrivileges.AllowErrorConfiguration) && !Locked;
        }

        #endregion

        #region DataRecordingCommand

        private bool ShowDataRecordingConfigurationEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowRecordingConfiguration) && !Locked;
        }

        #endregion

        #region DelHistoryCommand

        private bool HistoryFilesDeleteEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowHistoryFilesDelete) && !Locked;
        }

        #endregion

        #region StartFtpDataTransmissionCommand

        private bool ShowDataTransferEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowDataTransmission) && !Locked;
        }

        #endregion

        #region TestStationConfigurationCommand

        /// <summary>
        /// Busy blocks station configuration before any privilege is checked, so the dialog cannot
        /// open during a load or reload.
        /// </summary>
        private bool ShowTestStationConfigurationEnabled()
        {
            if (IsBusy)
            {
                return false;
            }

            return AuthService.CheckPrivilege(UserPrivileges.AllowTestConfiguration) && !Locked;
        }

        #endregion

        #region TestParameterConfigurationCommand

        /// <summary>
        /// Same busy guard as station configuration, because applying parameters can trigger
        /// TestExec.Reload.
        /// </summary>
        private bool ShowTestParameterConfigurationEnabled()
        {
            if (IsBusy)
            {
                return false;
            }

            return AuthService.CheckPrivilege(UserPrivileges.AllowTestParameterConfiguration) && !Locked;
        }

        #endregion

        #region ResetAllStationsCommand

        private bool ResetAllEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowTestDataReset) && !Locked;
        }

        #endregion

        #region HardwareMenuCommand

        private bool HardwareMenuEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowHardwareControl) && !Locked;
        }

        #endregion

        #region ExtrasMenuCommand

        private bool ExtrasMenuEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowExtrasMenu) && !Locked;
        }

        #endregion

        #region FinishTestCommand

        /// <summary>
        /// Requires at least one enabled station, no running station and an unlocked GUI before the
        /// privilege is checked.
        /// </summary>
        private bool FinishTestEnabled()
        {
            if (TestStations.Any(y => y.Enabled) && !(TestStations.Any(y => y.IsRunning)) && !Locked)
            {
                return AuthService.CheckPrivilege(UserPrivileges.AllowFinishTest);
            }
            return false;
        }

        #endregion

        #region UserManagement

        /// <summary>
        /// User management needs both the privilege and advanced security; without advanced
        /// security it stays disabled for every user.
        /// </summary>
        private bool ShowUserManagementEnabled()
        {
            return AuthService.CheckPrivilege(UserPrivileges.AllowUserManagement) && AuthService.IsAdvSecurityEnabled && !Locked;
        }

        #endregion
        private void UnloadSequenceFile()
        {
            // Completion is reported through LoadUnloadFinished, which clears the loaded name.
            TestExec.Unload();
        }

        #region Language

        /// <summary>
        /// Saves the language to the main configuration and moves the check mark. Only "de" selects
        /// German; any other value checks English.
        /// </summary>
        private void SwitchLanguage(string language)
        {
            GlobalConfig.MainConfig.GuiSettings.Language = language;
            GlobalConfig.SaveMainConfig();
            if (language.Equals("de"))
            {
                CommandRegistry[CMD_LANG_GER].IsChecked = true;
                CommandRegistry[CMD_LANG_ENG].IsChecked = false;
            }
            else
            {
                CommandRegistry[CMD_LANG_GER].IsChecked = false;
                CommandRegistry[CMD_LANG_ENG].IsChecked = true;
            }
        }

        #endregion

        #region Skin

        /// <summary>
        /// Saves the skin, applies it through the running application, and moves the check mark:
        /// "Light" checks light, anything else dark.
        /// </summary>
        private void ApplySkin(string skin)
        {
            GlobalConfig.MainConfig.GuiSettings.Skin = skin;
            GlobalConfig.SaveMainConfig();
            ((LttApp)Application.Current).ApplySkin(skin);
            if (skin.Equals("Light"))
            {
                CommandRegistry[CMD_COLORS_DARK].IsChecked = false;
                CommandRegistry[CMD_COLORS_LIGHT].IsChecked = true;
            }
            else
            {
                CommandRegistry[CMD_COLORS_DARK].IsChecked = true;
                CommandRegistry[CMD_COLORS_LIGHT].IsChecked = false;
            }
        }

        #endregion

        #region ExportConfiguration

        /// <summary>
        /// The save dialog defaults to the desktop with a name built from the database name and a
        /// yyMMddhhmm timestamp. A non-null error string from the export is shown to the user.
        /// </summary>
        private void ExportConfiguration()
        {
            ISaveFileDialog saveFileDialog = ServiceLocator.Resolve<ISaveFileDialog>();
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveFileDialog.FileName = $"{GlobalConfig.DbName}_{DateTime.Now:yyMMddhhmm}.sql";
            saveFileDialog.Filter = "sql file (*.sql)|*.sql";
            saveFileDialog.Title = Resources.Resources.TXT_EXPORT_CONFIG;
            if (DialogService.ShowSaveFileDialog(saveFileDialog) == true)
            {
                var error = GlobalConfig.ExportConfiguration(saveFileDialog.FileName);
                if (error != null)
                    DialogService.ShowErrorMessage(Resources.Resources.ERR_EXPORT_FAILED + Environment.NewLine + error);
            }
        }

        #endregion

        #region ImportConfiguration

        /// <summary>
        /// Asks for confirmation first, with false as the default answer. A successful SQL import
        /// is followed by a full resynchronization so the view models match the imported data.
        /// </summary>
        private void ImportConfiguration()
        {
            var result = ServiceLocator.Resolve<IDialogService>().ShowAskBox(LttApp.AppName, "Existing data will be permanently deleted.\n\nContinue?", false);
            if (result == true)
            {
                IOpenFileDialog openFileDialog = ServiceLocator.Resolve<IOpenFileDialog>();
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                openFileDialog.Filter = "database dump (*.sql)|*.sql";
                openFileDialog.Title = Resources.Resources.TXT_IMPORT_CONFIG;
                if (DialogService.ShowOpenFileDialog(openFileDialog) == true)
                {
                    var error = GlobalConfig.ExecuteSqlScript(openFileDialog.FileName);
                    if (error != null)
                    {
                        DialogService.ShowErrorMessage(Resources.Resources.ERR_IMPORT_FAILED + Environment.NewLine + error);
                    }
                    else
                    {
                        SynchronizeStationsAndGroups();
                    }
                }
            }
        }

        #endregion

        #region Export diagnostic data

        /// <summary>
        /// Writes the zip to the desktop under a fixed name and then tells the user where the file
        /// is.
        /// </summary>
        private void SendDiagnosticData()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var fileName = "LTT_Diag_Data.zip";
            ServiceLocator.Resolve<IErrorService>().SaveData(Path.Combine(path, fileName));
            DialogService.ShowMessageBox(LttApp.AppName, string.Format("Diagnostic data was saved on Desktop under filename {0}.\n\nPlease send this file to RENDANOR.", fileName));
        }

        #endregion

        #region OpenSequenceInTestStand

        /// <summary>
        /// Opens the sequence file through the shell, so the program registered for its file type
        /// opens it. Nothing happens when the path is empty or the file does not exist.
        /// </summary>
        private void OpenInTestStand()
        {
            if (!string.IsNullOrEmpty(TestExec.SequenceFilePath) && File.Exists(TestExec.SequenceFilePath))
            {
                Process process = new Process
                {
                    StartInfo =
                    {
                        UseShellExecute = true,
                        FileName = TestExec.SequenceFilePath
                    }
                };

                process.Start();
            }
        }

        #endregion

        #region Enable/Disable MESSY

        /// <summary>
        /// Does nothing, and leaves the check mark as it is, while test execution is not
        /// initialized. Otherwise it writes the boolean parameter at location SG and then sets the
        /// check mark to the written value.
        /// </summary>
        private void EnableDisableMesSy(bool enableFlag)
        {
            if (!TestExec.IsInitialized)
            {
                return;
            }

            var param = new TestExecParam
            {
                Name = "LTT.MESSY.ENABLED",
                Type = TestExecParamType.BOOL,
                Value = enableFlag
            };
            TestExec.SetParameters(new[] { param }, 0, ParameterLocation.SG);

            CommandRegistry[CMD_MESSY_ENABLED].IsChecked = enableFlag;
        }

        #endregion

        #region Config Wizard

        /// <summary>
        /// The privilege is checked again here. If the wizard returns true, the configuration is
        /// saved, default errors are created and stations and groups are synchronized. Otherwise
        /// the main configuration is loaded from file again instead of being saved.
        /// </summary>
        private void ShowProjectWizard()
        {
            if (AuthService.CheckPrivilege(UserPrivileges.AllowProjectWizard))
            {
                var vm = new ProjectWizardViewModel();

                if (DialogService.ShowDialog(this, vm, true) == true)
                {
                    GlobalConfig.SaveMainConfig();
                    CreateDefaultErrors();
                    SynchronizeStationsAndGroups();
                    new DataRecordingConfigViewModel(AtLeastOnStationIsRunning);
                }
                else
                {
                    GlobalConfig.LoadMainConfig(false);
                }
            }
        }

        #endregion

        #region ShowParameterConfiguration

        /// <summary>
        /// One station per group name among the enabled stations represents that group. For
        /// example, enabled stations 1 and 2 in group A and 3 in group B give [1, 3]. On OK the
        /// hardware parameters are pushed; a model change also refreshes groups and operation-mode
        /// parameters and revalidates; a parameter reset with a loaded sequence triggers a reload.
        /// On cancel the modules configuration is loaded from file again.
        /// </summary>
        private void ShowTestParameterConfiguration()
        {
            List<TestStationViewModel> stationsToConfig = new List<TestStationViewModel>();

            foreach (var group in EnabledTestStations.GroupBy(x => x.TestGroup.Name))
            {
                stationsToConfig.Add(group.ToList().FirstOrDefault());
            }

            var vm = new TestParamConfigViewModel(stationsToConfig, TestStations.ToList());

            if (DialogService.ShowDialog(this, vm, true) == true)
            {
                UpdateHardwareParameters();

                if (vm.ModelChanged)
                {
                    UpdateStationsAndGroups(UpdateType.GROUPS);

                    foreach (var station in TestStations)
                    {
                        station.UpdateOperationModeParameters();
                    }

                    Validate();
                }

                if (vm.ParameterReseted && TestExec.IsSequenceLoaded)
                {
                    // Same busy setup as LoadTestSequence, because the reload ends in
                    // LoadUnloadFinished, which clears both flags.
                    isLoading = true;
                    IsBusy = true;
                    TestExec.Reload();
                }
            }
            else
            {
                GlobalConfig.ModulesConfig = GlobalConfig.LoadModulesConfig();
            }
        }

        #endregion

        #region TestStationConfiguration

        /// <summary>
        /// Whatever the dialog result, the model is disposed and both stations and groups are
        /// refreshed. Validation runs only on OK, and the selection is cleared afterwards.
        /// </summary>
        private void ShowTestStationConfiguration()
        {
            var vm = new TestStationConfigViewModel(TestStations, TestGroups);
            bool result = DialogService.ShowDialog(this, vm, true) == true;

            Model.Dispose();
            UpdateStationsAndGroups(UpdateType.BOTH);

            if (result)
            {
                Validate();
            }

            SelectedTestStation = null;
        }

        #endregion

        #region LimitsConfiguration

        /// <summary>
        /// Stations are refreshed only when the dialog returns true and reports a model change; the
        /// dialog view model is disposed in both cases.
        /// </summary>
        private void ShowLimitsConfiguration()
        {
            var vm = new LimitConfigViewModel();
            if (DialogService.ShowDialog(this, vm, false) == true && vm.ModelChanged)
            {
                UpdateStationsAndGroups(UpdateType.STATIONS);
                new DataRecordingConfigViewModel(AtLeastOnStationIsRunning);
            }

            vm.Dispose();
        }

        #endregion

        #region ErrorConfiguration

        /// <summary>
        /// The selected station's index is passed, or -1 when none is selected. Stations are
        /// refreshed only when errors were deleted.
        /// </summary>
        private void ShowErrorConfiguration()
        {
            var selectedStation = TestStations.FirstOrDefault(x => x.IsSelected);
            var vm = new ErrorConfigViewModel(EnabledTestStations, selectedStation?.TestStationIndex ?? -1);
            if (DialogService.ShowDialog(this, vm, true) == true && vm.HasDeletedErrors)
            {
                UpdateStationsAndGroups(UpdateType.STATIONS);
            }
        }

        #endregion

        #region TestExecMessages

        private void ShowTestExecMessages()
        {
            DialogService.ShowModelessDialog(TestExecMessageViewModel, null);
        }

        #endregion

        #region ConfigurationManagerCommand

        private void ShowConfigurationManagement()
        {
            ConfigManagerViewModel vm = null;
            vm = new ConfigManagerViewModel();
            // A restart request from the dialog is passed on through RequestRestartApplication for
            // the owner to handle.
            vm.RequestRestartApplication += () => RequestRestartApplication?.Invoke();
            // The station's own hashes: shown in the dialog, and what Compare holds an archive against.
            vm.CalculateHashes();
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region HelpCommand

        /// <summary>
        /// The help path is made absolute from the current directory and opened through the shell.
        /// </summary>
        private void ShowHelp()
        {
            var fileFullName = Path.GetFullPath(GlobalConfig.MainConfig.Paths.HelpFile);
            Process process = new Process
            {
                StartInfo =
                {
                    UseShellExecute = true,
                    FileName = fileFullName
                }
            };

            process.Start();
        }

        #endregion

        #region AboutCommand

        private void ShowAbout()
        {
            var vm = new AboutViewModel();
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region OpenInstruments

        /// <summary>
        /// Calls the "LTT Mod Show/Hide" sequence once per configured module of the type, with the
        /// type name, the module index and true. The array is reused, since every slot is set again
        /// on each pass.
        /// </summary>
        private void ShowHardwarePanel(ModuleType modType)
        {
            object[] parameter = new object[3];

            foreach (var mod in GlobalConfig.ModulesConfig.GetModuleNames(modType))
            {
                parameter[0] = modType.ToString();
                parameter[1] = LttModulesConfig.GetModuleIndex(mod);
                parameter[2] = true;

                TestExec.Execute("LTT Mod Show/Hide", parameter);
            }
        }

        #endregion

        #region ModuleConfig

        /// <summary>
        /// If the module path changed while a sequence is loaded, the user is asked whether to
        /// reload the sequence from the stored path.
        /// </summary>
        private void ShowModuleConfig()
        {
            var vm = new ModuleConfigViewModel();
            if (DialogService.ShowDialog(this, vm, true) == true)
            {
                if (vm.ModulePathHasChanged && !string.IsNullOrEmpty(loadedSequenceName))
                {
                    if (DialogService.ShowAskBox(Resources.Resources.TXT_MODULES_CONFIG,
                            Resources.Resources.TXT_MODCONF_CHANGED, false) == true)
                    {
                        LoadTestSequence(GlobalConfig.MainConfig.Flags.TestSequenceFile);
                    }
                }
            }
        }

        #endregion

        #region Error Statistics

        private void ShowErrorStatistics()
        {
            var vm = new ErrorStatisticsViewModel();
            DialogService.ShowDialog(this, vm, true);
        }

        /// <summary>
        /// Enabled only when the reporting path differs, as an exact string comparison, from the
        /// base path.
        /// </summary>
        private bool CanShowErrorStatistics()
        {
            return GlobalConfig.MainConfig.Paths.RendanorReportingPath !=
                   GlobalConfig.MainConfig.Paths.BasePath && !Locked; //Other network shares than the backup path.
        }

        #endregion

        #region ConfigTestStepsCommand

        private void ShowTestStepConfiguration()
        {
            DialogService.ShowMessageBox(Resources.Resources.TXT_INFO, Resources.Resources.TXT_NOT_IMPLEMENTED);
        }

        #endregion

        #region ConfigurePanel

        private void ShowTestPanelConfiguration()
        {
            // Opened as a modal dialog; this class does not read the result.
            var result = DialogService.ShowDialog(new TestPanelConfigView());
        }

        #endregion

        #region ConfigureErrorTriggers

        private void ShowErrorTriggerConfiguration()
        {
            var selectedStation = TestStations.FirstOrDefault(x => x.IsSelected);
            var vm = new ErrorTriggerConfigViewModel(EnabledTestStations, selectedStation?.TestStationIndex ?? -1);
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region ConfigureDataRecording

        private void ShowDataRecordingConfiguration()
        {
            var vm = new DataRecordingConfigViewModel(AtLeastOnStationIsRunning);
            if (DialogService.ShowDialog(this, vm, true) == true)
            {
                UpdateRecordingStatus();
            }
        }

        #endregion

        #region ProduceOvierviewStationType

        /// <summary>
        /// One selection dialog serves reset counters, reset all, delete history and add history
        /// entry; the type passed in sets what it does on apply.
        /// </summary>
        private void ShowSelectTestStation(TestStationSelectViewModelType type)
        {
            var vm = new TestStationSelectViewModel(EnabledTestStations, type);
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region ActionLogCommand

        private void ShowActionLog()
        {
            var vm = new ActionLogViewModel();
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region LiveMeasurementDisplayCommand

        /// <summary>
        /// Uses the selected station's bus and slot, otherwise the first enabled station's. With no
        /// selection and no enabled station nothing is called.
        /// </summary>
        public void ShowLiveMeasurementDisplay()
        {
            object[] parameter = new object[2];
            if (SelectedTestStation != null)
            {
                parameter[0] = SelectedTestStation.Bus;
                parameter[1] = SelectedTestStation.Slot;
                TestExec.Execute("LTT MesSy Show Live Values", parameter);
                return;
            }

            if (EnabledTestStations.Count > 0)
            {
                parameter[0] = EnabledTestStations[0].Bus;
                parameter[1] = EnabledTestStations[0].Slot;
                TestExec.Execute("LTT MesSy Show Live Values", parameter);
            }
        }

        #endregion

        #region HistoryDataCommand

        private void ShowHistoryData()
        {
            var selectedStation = TestStations.FirstOrDefault(x => x.IsSelected);
            var vm = new HistoryDataViewModel(EnabledTestStations, selectedStation?.TestStationIndex ?? -1);
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region ErrorLiveDisplay

        private void ShowLiveErrorDisplay()
        {
            var selectedStation = TestStations.FirstOrDefault(x => x.IsSelected);
            var vm = new ErrorLiveDisplayViewModel(EnabledTestStations, selectedStation?.TestStationIndex ?? -1);
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region TestStationOverview

        private void ShowTestStationOverview()
        {
            var vm = new TestStationOverViewModel(EnabledTestStations);
            DialogService.ShowDialog(this, vm, true);
        }

        #endregion

        #region FTPDataTransferCommand

        /// <summary>
        /// The dialog result is not checked. After the dialog closes, each non-empty field is
        /// copied into the backup settings and empty fields keep their old values. The password is
        /// stored AES-encrypted through CryptoHelper, and the configuration is saved every time.
        /// </summary>
        private void ShowDataTransfer()
        {
            var vm = new DataTransferViewModel();
            DialogService.ShowDialog(this, vm, true);

            var crypto = new CryptoHelper("<ENCRYPTION_KEY>");

            if (!string.IsNullOrEmpty(vm.Password))
            {
                GlobalConfig.MainConfig.BackupSettings.FtpPassword = crypto.EncryptAes(vm.Password);
            }

            if (!string.IsNullOrEmpty(vm.Username))
            {
                GlobalConfig.MainConfig.BackupSettings.FtpUsername = vm.Username;
            }

            if (!string.IsNullOrEmpty(vm.Hostname))
            {
                GlobalConfig.MainConfig.BackupSettings.FtpHostname = vm.Hostname;
            }

            if (!string.IsNullOrEmpty(vm.FtpDirectory))
            {
                GlobalConfig.MainConfig.BackupSettings.FtpRemoteDirectory = vm.FtpDirectory;
            }

            if (!string.IsNullOrEmpty(vm.NetworkBackupPath))
            {
                GlobalConfig.MainConfig.BackupSettings.NetworkDirectory = vm.NetworkBackupPath;
            }

            GlobalConfig.SaveMainConfig();
        }

        #endregion

        #region UserManagement

        /// <summary>
        /// The auth configuration is loaded again after the dialog closes so user changes take
        /// effect at once.
        /// </summary>
        private void ShowUserManagement()
        {
            var vm = new UserManagementViewModel();

            DialogService.ShowDialog(this, vm, true);
            AuthService.LoadConfiguration();
        }

        #endregion

        #region Lock GUI
        /// <summary>
        /// Does nothing if already locked. Otherwise it logs the user, logs them out, sets Locked,
        /// which recomputes every command's state, and raises changes for the lock icon and text.
        /// </summary>
        public void LockGUI()
        {
            if (Locked)
                return;

            Bootstrap.AppLog.Info("User '" + LoggedInUser + "' locked the GUI");

            AuthService.Logout();
            Locked = true;
            OnPropertyChanged("UnLockIcon");
            OnPropertyChanged("UnlockText");
        }

        /// <summary>
        /// Does nothing if not locked. A successful login with the unlock privilege unlocks. A
        /// login without that privilege shows a message and logs out again, so the GUI stays
        /// locked. A failed login changes nothing.
        /// </summary>
        public void UnlockGUI()
        {
            if (!Locked)
                return;

            if (AuthService.Login())
            {
                if (AuthService.CheckPrivilege(UserPrivileges.AllowUnlockGUI))
                {
                    Bootstrap.AppLog.Info("User '" + LoggedInUser + "' unlocked the GUI");

                    Locked = false;
                    OnPropertyChanged("UnLockIcon");
                    OnPropertyChanged("UnlockText");
                }
                else
                {
                    DialogService.ShowMessageBox(LttApp.AppName, Resources.Resources.TXT_UNLOCK_NOT_ALLOWED);
                    AuthService.Logout();
                }
            }
        }

        /// <summary>
        /// Bound to the lock button through UnLockGUICommand.
        /// </summary>
        private void DoLockUnlockAction()
        {
            if (Locked)
            {
                UnlockGUI();
            }
            else
            {
                LockGUI();
            }
        }

        private DelegateCommand openInTestStandCommand;
        /// <summary>
        /// The lazy commands below are created on first access and then reused, so every binding
        /// shares one instance.
        /// </summary>
        public DelegateCommand OpenInTestStandCommand => openInTestStandCommand ?? (openInTestStandCommand = new DelegateCommand(
                                                             param => OpenInTestStand()));

        private DelegateCommand addHistLogEntryCommand;
        public DelegateCommand AddHistLogEntryCommand => addHistLogEntryCommand ??
                                                      (addHistLogEntryCommand = new DelegateCommand(
                                                          param => ShowSelectTestStation(
                                                              TestStationSelectViewModelType.ADD_HIST_LOG_ENTRY),
                                                          param => !Locked));

        private DelegateCommand finishTestCommand;
        public DelegateCommand FinishTestCommand => finishTestCommand ??
                                                    (finishTestCommand = new DelegateCommand(
                                                        param => FinishTest(),
                                                        x => FinishTestEnabled()));

        private DelegateCommand unLockGUICommand;
        /// <summary>
        /// Lock and unlock are only offered when advanced security is enabled.
        /// </summary>
        public DelegateCommand UnLockGUICommand => unLockGUICommand ??
                                                   (unLockGUICommand = new DelegateCommand(
                                                       param => DoLockUnlockAction(),
                                                       param => AuthService.IsAdvSecurityEnabled)
                                                       );

        /// <summary>
        /// The setter has no equality check, so every assignment recomputes command states. It
        /// raises no change for Locked itself; the callers raise the icon and text changes.
        /// </summary>
        public bool Locked
        {
            get => locked;

            private set
            {
                locked = value;
                CommandRegistry.UpdateCanExecute();
            }
        }

        /// <summary>
        /// Shows the action the button will take next: unlock text while locked, lock text
        /// otherwise.
        /// </summary>
        public string UnlockText
        {
            get
            {
                if (Locked)
                    return Resources.Resources.TXT_GUI_UNLOCK;
                else
                    return Resources.Resources.TXT_GUI_LOCK;
            }
        }

        /// <summary>
        /// A new image is converted from the resource bitmap on every read.
        /// </summary>
        public BitmapImage UnLockIcon
        {
            get
            {
                if (Locked)
                    return BitmapToImageSource(Resources.Resources.IMG_LOCK);
                else
                    return BitmapToImageSource(Resources.Resources.IMG_UNLOCK);
            }
        }

        /// <summary>
        /// The bitmap is encoded to PNG in memory and the stream is rewound for reading. OnLoad
        /// caching makes the image fully decoded at EndInit, so disposing the stream on return
        /// leaves the image usable.
        /// </summary>
        private BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        #endregion

        #region FinishTest

        /// <summary>
        /// The recording configuration is loaded before the dialog opens. On OK the progress text
        /// is shown and a background task runs the chosen steps in a fixed order: MDF merge, error
        /// overview, archiving, transfer, reset. Without a transfer the continuation ends the
        /// process directly; with a transfer the end comes from the data transfer view model's
        /// TransferFinished event.
        /// </summary>
        private void FinishTest()
        {
            LttDataRecordingConfig recordingConfig = GlobalConfig.LoadDataRecordingConfig();
            var vm = new FinishTestDialogViewModel();
            if (DialogService.ShowDialog(this, vm, true) == true)
            {
                Bootstrap.AppLog.Info("Start 'finish test' ...");

                ProgressBarText = Resources.Resources.TXT_FINISH_TEST_PROCESS;

                Task.Factory.StartNew(() =>
                {
                    // Daily MDF4 files are merged only when MDF4 output and daily auto-merge are
                    // both configured. Each enabled station gets its own model, which is disposed
                    // after its merge.
                    if (recordingConfig.HasOutputTypeSet(LttDataRecordingConfig.RecordingOutputTypeEnum.Mdf4) &&
                        recordingConfig.MdfAutoMergeDaily)
                    {
                        foreach (var station in EnabledTestStations)
                        {
                            MesDatMdfModel mdfModel = new MesDatMdfModel();
                            // StationID is the station index with two digits; for example, index 3
                            // gives "03".
                            TestContainerSpec testContainerSpec = new TestContainerSpec()
                            {
                                StationID = station.TestStationIndex.ToString("D2"),
                                ProjectID = station.ProjectId,
                                TestOrderID = station.TestOrderId,
                                DutType = station.DutType.Name,
                                DutName = station.DUT.Name
                            };

                            mdfModel.Initialize(GlobalConfig.MainConfig.Paths.DataLogsBasePath,
                                ModelDirection.Writer);
                            mdfModel.MergeDailyMdfFiles(testContainerSpec, true, true);
                            mdfModel.Dispose();
                        }
                    }

                    if (vm.SaveErrorOverview)
                    {
                        SaveFinalErrorOverview();
                    }
                    if (vm.ArchiveHistoryFiles)
                    {
                        ArchiveHistoryFiles();
                    }
                    if (vm.TransferData)
                    {
                        TransferData();
                    }
                    if (vm.EmptyTestStations)
                    {
                        ResetsTestStations();
                    }
                }).ContinueWith(x =>
                {
                    if (vm.TransferData == false)
                    {
                        FinishTestCompleted(null, null);
                    }
                });
            }
        }

        /// <summary>
        /// One overview is exported twice: first with temporary error counters to every path from
        /// the temporary pattern, then with total counters to every path from the global pattern.
        /// Each Show call must come before the export loop it applies to.
        /// </summary>
        private void SaveFinalErrorOverview()
        {
            var overview = new TestStationOverviewData(EnabledTestStations, GlobalConfig.MainConfig.LttSettings.ProjectName, false);
            var fileManager = new TestStationOverviewFileManager(overview.ProjectName);

            var pattern = GlobalConfig.MainConfig.Paths.TemporaryErrorOverviewFinalFilePattern;
            var pattern2 = GlobalConfig.MainConfig.Paths.GlobalErrorOverviewFinalFilePattern;
            var tempErrorFiles = fileManager.GetSavePaths(EnabledTestStations, pattern);
            var globalErrorFiles = fileManager.GetSavePaths(EnabledTestStations, pattern2);

            overview.ShowTempErrorCounters();
            foreach (var filePath in tempErrorFiles)
            {
                fileManager.Export(overview.TestStations, overview.Errors, filePath);
            }

            overview.ShowTotalErrorCounters();
            foreach (var filePath in globalErrorFiles)
            {
                fileManager.Export(overview.TestStations, overview.Errors, filePath);
            }
        }

        /// <summary>
        /// Reuses the selection view model without showing it: all stations are passed, the
        /// selection is preset to the enabled ones, and the archive is applied directly before
        /// disposing.
        /// </summary>
        private void ArchiveHistoryFiles()
        {
            var vm = new TestStationSelectViewModel(TestStations, TestStationSelectViewModelType.ARCH_HISTORY)
            {
                TestStationSelection = new ObservableCollection<TestStationViewModel>(EnabledTestStations)
            };

            vm.OnApply();
            vm.Dispose();
        }

        /// <summary>
        /// One FTP transfer per distinct pair of project and test order among enabled stations. For
        /// example, stations with (P1,T1), (P1,T1), (P1,T2) and (P2,T1) give three transfers:
        /// P1/T1, P1/T2 and P2/T1. The special flag is set by the daily backup.
        /// </summary>
        private void TransferData(bool isSpecialTransfer = false)
        {
            var vm = new DataTransferViewModel();
            vm.TransferFinished += FinishTestCompleted;
            foreach (var projectId in (from x in EnabledTestStations select x.ProjectId).Distinct())
            {
                foreach (var testOrderId in EnabledTestStations.Where((TestStationViewModel x) =>
                    x.ProjectId.Equals(projectId)).Select(x => x.TestOrderId).Distinct())
                {
                    Bootstrap.AppLog.Info("Transfer data for " + projectId + "__" + testOrderId + " ...");
                    vm.FTPTransferData(projectId, testOrderId, isSpecialTransfer);
                }
            }
        }

        /// <summary>
        /// sender is null when finish test ends without a transfer; the log is then not read.
        /// Otherwise literal "\n" sequences in the transfer log become line breaks before it is
        /// logged.
        /// </summary>
        private void FinishTestCompleted(object sender, string log)
        {
            ProgressBarText = null;
            Bootstrap.AppLog.Info("... 'finish test' completed.");
            if (sender != null)
            {
                Bootstrap.AppLog.Info("data transfer log:\n" + log.Replace(@"\n", "\n").Trim());
            }
        }

        #endregion

        #region Reset

        /// <summary>
        /// Every station, enabled or not, gets an empty test order and the model's empty DUT, and
        /// is saved. The selection is then cleared and the stations are refreshed.
        /// </summary>
        private void ResetsTestStations()
        {
            foreach (var station in TestStations)
            {
                station.TestOrderId = string.Empty;
                station.DUT = station.Model.EmptyDUT;
                station.CommitChanges();
                station.Model.SaveChanges();
            }

            SelectedTestStation = null;
            UpdateStationsAndGroups(UpdateType.STATIONS);
        }

        /// <summary>
        /// Is triggers at one minute interval by a dispatcher timer
        /// </summary>
        private void OnReportTimer(object sender, EventArgs e)
        {
            // Only the first enabled station is checked. With no enabled station the backup and
            // the pending-change check are skipped, and the overview and report are still
            // generated.
            var station = EnabledTestStations.FirstOrDefault();
            if (station != null)
            {
                if (GlobalConfig.MainConfig.Flags.PerformDailyBackup)
                {
                    DateTime now = DateTime.Now;
                    // The backup runs once the day of the month differs from the last backup and
                    // the hour has reached DailyBackupHour. For example, with hour 2 a tick at
                    // hour 1 of a new day is skipped and the tick at hour 2 runs it and stores the
                    // new time.
                    if (lastBackupDateTime.Day != now.Day && now.Hour >= GlobalConfig.MainConfig.Flags.DailyBackupHour)
                    {
                        lastBackupDateTime = DateTime.Now;
                        DoDailyBackup();
                    }
                }

                // While any error entry of that station still has a ConfigContext, this tick
                // exports nothing; the next tick tries again.
                if (station.DutErrorData.Any(x => x.ConfigContext != null))
                {
                    //wait till the viewmodel changes are written to the db
                    return;
                }
            }
            GenerateOverviewData();

            GenerateLttReport();
        }

        /// <summary>
        /// Exports the current overview of enabled stations to the reporting overview file. Any
        /// exception is swallowed so a failed export does not stop the timer.
        /// </summary>
        private void GenerateOverviewData()
        {
            try
            {
                var overview = new TestStationOverviewData(EnabledTestStations, GlobalConfig.MainConfig.LttSettings.ProjectName, false);
                var fileManager = new TestStationOverviewFileManager(overview.ProjectName);

                fileManager.Export(overview.TestStations, overview.Errors, GlobalConfig.MainConfig.Paths.LttReportingOverviewFile);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Report failures are logged with their message and not thrown, both from the timer and
        /// from Terminate.
        /// </summary>
        private void GenerateLttReport()
        {
            try
            {
                ServiceLocator.Resolve<ILttReportingService>().CreateReport(TestGroups, TestStations);
            }
            catch (Exception e)
            {
                Bootstrap.AppLog.Error("Error writing LTT report: " + e.Message);
            }
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Stops both timers, stops the UPS service if enabled, disposes every station and group
        /// view model, disposes the history service and stops automation before the base class
        /// disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                updateTimer?.Stop();
                reportTimer?.Stop();

                if (UPSService.Enabled)
                {
                    UPSService.Stop();
                }

                foreach (var tsVM in TestStations)
                {
                    tsVM.Dispose();
                }

                foreach (var tgVM in TestGroups)
                {
                    tgVM.Dispose();
                }

                ServiceLocator.Resolve<IHistoryDataService>().Dispose();
                ServiceLocator.Resolve<IAutomationService>().Stop();
            }
            base.Dispose(disposing);
        }

        #region TermianteTestExecEngine

        /// <summary>
        ///     Called on termination of GUI
        /// </summary>
        public bool Terminate()
        {
            // Shows the busy state, writes a final report and starts the test execution shutdown;
            // TestExecTerminationCompleted reports when it has finished.
            DialogService.SetBusyState();
            GenerateLttReport();
            Bootstrap.AppLog.Info("shutdown TestStand");
            return TestExec.Shutdown();
        }

        #endregion

        #region ExitCommand

        private void OnExitCommand()
        {
            // The owner of this view model handles Exit; the exit command, the GUI shutdown and
            // the power-fail shutdown all raise it.
            Exit?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Exit asks the owner to close, TerminationCompleted reports the end of the test execution
        /// shutdown, and RequestRestartApplication passes on the configuration manager's restart
        /// request.
        /// </summary>
        public event EventHandler Exit;
        public event EventHandler TerminationCompleted;
        public event Action RequestRestartApplication;


        #region DIalogService

        public void ClosePersistentDialogs()
        {
            // Closes persistent dialogs through the dialog service, which keeps track of them.
            DialogService.ClosePersistentDialogs();
        }

        #endregion

        /// <summary>
        ///     is called when Testsand has completed the Shutdown
        /// </summary>
        private void TestExecTerminationCompleted(object sender, EventArgs e)
        {
            // Passes the test execution shutdown completion on to the owner.
            Bootstrap.AppLog.Info("TestStand shutdown completed");
            TerminationCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        ///     is triggered by a call from a TestSequenceBase derived instance with the information that a station completed its
        ///     test
        /// </summary>
        private void OnStationStopped(object sender, TestExecEventData e)
        {
            // During a power failure each stop is logged with a one-based number (socket 0 is
            // logged as station 1), and the stop that leaves no station running starts the delayed
            // shutdown. During a GUI shutdown the stop that leaves no station running raises Exit.
            // Independently, the overview is saved automatically when allowed and the save time is
            // recorded.
            if (isPowerFail)
            {
                Bootstrap.AppLog.Info("Station {0} stopped after power fail.", e.SocketIndex + 1);
                if (IsNoStationRunning)
                {
                    StartDelayedShutdown();
                }
            }
            else if (isGuiShutdown && IsNoStationRunning)
            {
                OnExitCommand();
            }

            if (IsSaveTestStationsOverviewEnabled())
            {
                var vm = new TestStationOverViewModel(EnabledTestStations);
                vm.SaveCommand.Command.Execute(null);

                _lastTimeOverviewGenerated = DateTime.Now;
            }
        }

        /// <summary>
        /// Starts at the default DateTime value, so the first cooldown check after startup passes.
        /// </summary>
        private DateTime _lastTimeOverviewGenerated;

        /// <summary>
        /// Sets the flag first so the stop events triggered by StopAllStations can raise Exit once
        /// the last station has stopped.
        /// </summary>
        public void ShutdownGui()
        {
            isGuiShutdown = true;
            StopAllStations();
        }

        /// <summary>
        /// Is triggert by a dispatcher timer one time a second
        /// </summary>
        private void GuiPerSecondTimer(object sender, EventArgs e)
        {
            // Only refreshes the clock; the change is raised only when the value differs.
            CurrentDateTime = DateTime.Now;
        }


        /// <summary>
        /// Tells the history service the configuration changed, then marks recording active
        /// whenever the output type is anything but None.
        /// </summary>
        private void UpdateRecordingStatus()
        {
            var svc = ServiceLocator.Resolve<IHistoryDataService>();
            svc.ConfigHasChanged();

            var recordingConfig = GlobalConfig.LoadDataRecordingConfig();
            IsRecordingActive = recordingConfig.RecordingOutputType != (int)LttDataRecordingConfig.RecordingOutputTypeEnum.None;
        }

        #endregion

        #region UPSevice

        /// <summary>
        /// If nothing is loaded or nothing runs, the delayed shutdown starts at once. Otherwise the
        /// running stations are recorded, the restore file and RunOnce autostart are written, and a
        /// power-fail entry goes to every station; the delay then starts from OnStationStopped when
        /// the last running station stops.
        /// </summary>
        private void PowerInterrupted(object sender, EventArgs e)
        {
            Bootstrap.AppLog.Info("Power interrupted!");
            isPowerFail = true;

            if (IsNoSequenceFileLoaded || IsNoStationRunning)
            {
                // some of the following calls may block the process in the case that we have a power fail at program start.
                StartDelayedShutdown();
            }
            else
            {
                runningStations = GetAllRunningStations();
                CreateRestoreFile();
                AddLttAutostart();
                RaisePowerFailSystemError();
            }
        }

        /// <summary>
        /// Adds a power-restored alarm to every station's history, cancels a pending delayed
        /// shutdown when one is running, and removes the restore file and the autostart entry.
        /// </summary>
        private void PowerRestored(object sender, EventArgs e)
        {
            Bootstrap.AppLog.Info("Power restored!");
            isPowerFail = false;

            foreach (var station in TestStations)
            {
                station.AddLogToHistoryQueue(Resources.Resources.HW_POW_RESTORE, HistoryInfoCategory.ALARM, false);
            }

            if (shutdownWaitTask != null && shutdownWaitTask.Status == TaskStatus.Running)
            {
                Bootstrap.AppLog.Info("Cancel delayed shutdown.");
                // The cancelled source is replaced so a later power failure gets a token that has
                // not been cancelled.
                cancelShutdownTokenSrc.Cancel();
                cancelShutdownTokenSrc = new CancellationTokenSource();
                shutdownWaitTask = null;
                delayedShutdownStarted = false;
            }

            RemoveRestoreFile();
            RemoveLttAutostart();
        }

        private IList<TestStationViewModel> GetAllRunningStations()
        {
            return TestStations.Where(x => x.IsRunning).ToList();
        }

        private void RaisePowerFailSystemError()
        {
            // Write power fail to LTT log files. No need to save error in database. Also no need to change the error state.
            foreach (var station in TestStations)
            {
                // The entry uses error code -1 and the same prefixed signal name that
                // CreateDefaultErrors creates for PowerFail, so the history entry refers to the
                // default system signal.
                var data = new TestResult
                {
                    Failed = true,
                    ErrorNumber = (int)LttSystemError.PowerFail,
                    ErrorCode = -1,
                    ErrorMsg = Resources.Resources.HW_POW_FAIL,
                    Description = "*** " + Resources.Resources.HW_POW_FAIL,
                    SignalName = $"{SYS_ERR_PREFIX}{(int)LttSystemError.PowerFail}"
                };

                station.AddResultToHistoryQueue(data, HistoryInfoCategory.ALARM);
            }
        }

        private bool IsSaveTestStationsOverviewEnabled()
        {
            // For example, 45 seconds since the last save with a 60-second cooldown gives false
            // and 61 seconds gives true. The save is also skipped while loading or when automatic
            // saving is off.
            var seconds = (DateTime.Now - this._lastTimeOverviewGenerated).TotalSeconds;
            return !isLoading &&
                   GlobalConfig.MainConfig.Flags.AutoSaveOverview &&
                   seconds > GlobalConfig.MainConfig.Flags.AutoSaveOverviewCoolDownTime;
        }

        /// <summary>
        /// FileHelpers record with a single field and newline as the delimiter, so each instance is
        /// one line of the restore file; empty lines are ignored when read.
        /// </summary>
        [DelimitedRecord("\n")]
        [IgnoreEmptyLines]
        internal class PowerFailureRestoreData
        {
            public string Value { get; set; }
        }

        /// <summary>
        /// Writes two lines: the indices of the running stations joined with ", " (for example "1,
        /// 3"), then the stored sequence path. runningStations must be set first, as
        /// PowerInterrupted does.
        /// </summary>
        private void CreateRestoreFile()
        {
            var restoreData = new List<PowerFailureRestoreData>();

            restoreData.Add(new PowerFailureRestoreData
            {
                Value = string.Join(", ", runningStations.Select(x => x.TestStationIndex).ToList())
            });

            restoreData.Add(new PowerFailureRestoreData
            {
                Value = GlobalConfig.MainConfig.Flags.TestSequenceFile
            });

            var engine = new FileHelperEngine<PowerFailureRestoreData>();
            engine.WriteFile(GlobalConfig.RestoreAfterPowerFailDataPath, restoreData);
        }

        /// <summary>
        ///     never call that method if some stations are running.
        /// </summary>
        public void RemoveRestoreFile()
        {
            // Deletes the file only if it exists, so a call without a prior power failure does
            // nothing.
            if (File.Exists(GlobalConfig.RestoreAfterPowerFailDataPath))
            {
                File.Delete(GlobalConfig.RestoreAfterPowerFailDataPath);
            }
        }

        /// <summary>
        /// Writes a "LTT GUI" value with the running assembly's path under the current user's
        /// RunOnce key in the 64-bit registry view, creating the key if it is missing. Windows
        /// removes RunOnce values once they have run. Failures are logged and not thrown.
        /// </summary>
        private static void AddLttAutostart()
        {
            var gui = Assembly.GetExecutingAssembly().Location;
            RegistryKey localKey = null;
            try
            {
                using (var view64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                {
                    localKey = view64.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true);
                    if (localKey == null)
                    {
                        view64.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce");
                        localKey = view64.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true);
                    }

                    localKey.SetValue("LTT GUI", gui);
                }
            }
            catch (Exception)
            {
                Bootstrap.AppLog.Error("Error while trying to create the LTT autostart registry key");
            }
            finally
            {
                localKey?.Close();
            }
        }

        /// <summary>
        /// DeleteValue throws when the value does not exist; that exception is caught and logged
        /// here, so a call with no autostart entry logs an error without failing.
        /// </summary>
        public void RemoveLttAutostart()
        {
            try
            {
                using (var view64 = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                {
                    using (var runKey = view64.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\RunOnce", true))
                    {
                        runKey?.DeleteValue("LTT GUI");
                    }
                }
            }
            catch (Exception)
            {
                Bootstrap.AppLog.Error("Error while trying to remove the LTT autostart registry key");
            }
        }

        /// <summary>
        /// Runs only once per power failure. After MsToWaitBeforeShutdown ms,
        /// DelayedPowerFailShutdown runs on the UI dispatcher. The log shows whole seconds through
        /// integer division: 30000 gives 30 and 1500 gives 1. Cancelling the token before the delay
        /// ends keeps the continuation from running.
        /// </summary>
        private void StartDelayedShutdown()
        {
            if (delayedShutdownStarted == false)
            {
                Bootstrap.AppLog.Info("Start delayed shutdown. Delay is {0} s.", UPSService.MsToWaitBeforeShutdown / 1000);
                delayedShutdownStarted = true;
                cancelShutdownToken = cancelShutdownTokenSrc.Token;
                shutdownWaitTask = Task.Delay(
                    UPSService.MsToWaitBeforeShutdown,
                    cancelShutdownToken).ContinueWith(
                        x => Application.Current.Dispatcher.Invoke(() => DelayedPowerFailShutdown(cancelShutdownToken)),
                        cancelShutdownToken);
            }
        }

        /// <summary>
        /// If the token was cancelled or power is back, the stations recorded at the interruption
        /// are restarted with Start(true) and the list is cleared. If power is still out, Exit is
        /// raised. In every case the shutdown state and isPowerFail are reset afterwards.
        /// </summary>
        private void DelayedPowerFailShutdown(CancellationToken cancelToken)
        {
            Bootstrap.AppLog.Info("Delayed shutdown is now executing.");
            if (cancelToken.IsCancellationRequested || UPSService.PowerIsInterrupted == false)
            {
                Bootstrap.AppLog.Info("Power fail shutdown canceled!");

                // Restart test sequences which were running before power fail.
                if (runningStations != null)
                {
                    foreach (var testStation in runningStations)
                    {
                        Bootstrap.AppLog.Info("Restart station {0}.", testStation.TestStationDisplayIndex);
                        testStation.Start(true);
                    }

                    runningStations = null;
                }

                shutdownWaitTask = null;
                delayedShutdownStarted = false;
                isPowerFail = false;
            }
            else if (UPSService.PowerIsInterrupted)
            {
                Bootstrap.AppLog.Info("Power is still interrupted -> Exit!");
                OnExitCommand();
            }

            shutdownWaitTask = null;
            delayedShutdownStarted = false;
            isPowerFail = false;
        }

        #endregion

        #region Test Execution

        /// <summary>
        /// Validates first, which can throw, and writes the test configuration and limit files. It
        /// then matches view models to model stations by index: new ones are created with runtime
        /// views and a stop handler, existing ones are updated unless a reload follows, and ones no
        /// longer in the model are unhooked, deactivated and disposed. Groups are matched by id the
        /// same way. A count change for stations or groups reloads the loaded sequence, or unloads
        /// it if no station is left.
        /// </summary>
        public void SynchronizeStationsAndGroups()
        {
            Validate();
            var reloadSequence = false;

            ServiceLocator.Resolve<IModelTransferService>().ExportTestConfig(GlobalConfig.MainConfig.Paths.TestConfigFile);
            ServiceLocator.Resolve<IModelTransferService>().ExportLimitDataToXml(GlobalConfig.MainConfig.Paths.LimitFilesBasePath,
                GlobalConfig.MainConfig.Paths.LimitFilePattern);

            using (Model)
            {
                // For example, four stations in the model against three view models sets
                // reloadSequence, as does a differing group count.
                reloadSequence = !(Model.TestStations.Count() == TestStations.Count);
                reloadSequence = reloadSequence || !(Model.TestGroups.Count() == TestGroups.Count);

                foreach (var station in Model.TestStations.OrderBy(x => x.TestStationIndex).ToList())
                {
                    var ts = TestStations.SingleOrDefault(x => x.TestStationIndex == station.TestStationIndex);
                    if (ts == null)
                    {
                        // Model stations are walked in index order, so new view models are
                        // appended in that order.
                        var testStationVM = new TestStationViewModel(station.TestStationIndex);
                        testStationVM.CreateRuntimeValuesView();
                        TestStations.Add(testStationVM);
                        testStationVM.TestStationStopped += OnStationStopped;
                    }
                    else
                    {
                        if (!reloadSequence) // otherwise the runtime values are removed and created in the constructor again.
                        {
                            ts.Update();
                        }
                    }
                }

                // remove unused stations
                foreach (var station in TestStations.ToArray())
                {
                    if (Model.TestStations.Find(station.TestStationIndex) == null)
                    {
                        station.TestStationStopped -= OnStationStopped;
                        // The removed station's active test order is switched off before the view
                        // model is disposed and dropped.
                        station.ActiveTestOrder.Active = false;
                        station.Dispose();
                        TestStations.Remove(station);
                    }
                }

                var groupIds = Model.GetGroupIds();
                var index = 0;

                foreach (var id in groupIds)
                {
                    var tg = TestGroups.SingleOrDefault(x => x.GroupId == id);
                    if (tg == null)
                    {
                        // The counter only grows for newly added groups. For example, ids [7, 9]
                        // with 7 already present give group 9 index 0.
                        TestGroups.Add(new TestGroupViewModel(index++, id, TestStations, this));
                    }
                    else
                    {

                        tg.Update();
                    }
                }

                foreach (var tg in TestGroups.ToArray())
                {
                    if (!groupIds.Contains(tg.GroupId))
                    {
                        tg.Dispose();
                        TestGroups.Remove(tg);
                    }
                }

            }

            if (reloadSequence && TestExec.IsSequenceLoaded)
            {
                // IsBusy is set before the reload or unload; LoadUnloadFinished clears it when
                // done.
                IsBusy = true;
                if (TestStations.Count > 0)
                {
                    TestExec.Reload();
                }
                else
                {
                    TestExec.Unload();
                }
            }
        }

        /// <summary>
        /// Assign hardware parameters from test configration to modules config
        /// </summary>
        public void UpdateHardwareParameters()
        {
            // The modules configuration is always saved. The hardware values are only pushed to
            // the sequence when no station runs (see the comment below).
            GlobalConfig.Save(GlobalConfig.MainConfig.Paths.ModuleConfigFile, GlobalConfig.ModulesConfig, false);

            // new hardware parameter values will be set in the sequenz and will then be included in the hash code.
            // If not all test stations are stopped we go further on because we do not want a hash code mismatch here.
            if (AtLeastOnStationIsRunning)
            {
                return;
            }

            double paramValue;
            double upperLimitValue;

            object[] parameter = new object[4];

            // power supplies
            foreach (var name in GlobalConfig.ModulesConfig.GetModuleNames(ModuleType.PS))
            {
                // Module index 0 is skipped. Each power supply gets two calls: mode 0 with the
                // nominal voltage, then mode 1 with the minimum and maximum voltage.
                int modNo = LttModulesConfig.GetModuleIndex(name);
                if (modNo == 0) //virtual station is not needed to be updated
                    continue;

                // Invariant culture means a stored "12.5" reads as 12.5 on any system locale.
                paramValue = Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue(name, PS_NOM_VOLT_PARAM), CultureInfo.InvariantCulture.NumberFormat);

                parameter[0] = 0;
                parameter[1] = modNo;
                parameter[2] = paramValue;
                TestExec.Execute("LTT PS Control", parameter);

                paramValue = Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue(name, PS_MIN_VOLT_PARAM), CultureInfo.InvariantCulture.NumberFormat);
                upperLimitValue = Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue(name, PS_MAX_VOLT_PARAM), CultureInfo.InvariantCulture.NumberFormat);

                parameter[0] = 1;
                parameter[1] = modNo;
                parameter[2] = paramValue;
                parameter[3] = upperLimitValue;
                TestExec.Execute("LTT PS Control", parameter);
            }

            // temperature sim
            foreach (var name in GlobalConfig.ModulesConfig.GetModuleNames(ModuleType.TS))
            {
                // Temperature simulators are also skipped for module index 0 and get one call with
                // mode 0.
                int modNo = LttModulesConfig.GetModuleIndex(name);
                if (modNo == 0) //virtual station is not needed to be updated
                    continue;
                paramValue = Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue(name, TS_MIN_TEMP_PARAM), CultureInfo.InvariantCulture.NumberFormat);
                upperLimitValue = Convert.ToDouble(GlobalConfig.ModulesConfig.GetModuleParamValue(name, TS_MAX_TEMP_PARAM), CultureInfo.InvariantCulture.NumberFormat);

                // For temperature modules, parameter[2] carries the minimum and parameter[3] the
                // maximum temperature.
                parameter[0] = 0;
                parameter[1] = modNo;
                parameter[2] = paramValue;
                parameter[3] = upperLimitValue;
                TestExec.Execute("LTT TS Control", parameter);
            }
        }

        /// <summary>
        ///     Updates the test station and test group viewmodels. Hardware instances from TSM are not updated! Hardware instances
        ///     are only updated on reload config.
        /// </summary>
        /// <param name="type">
        ///     Defines the viewmodel to update
        ///     0 = TestStation
        ///     1 = TestGroup
        ///     2 = Both
        /// </param>
        public void UpdateStationsAndGroups(UpdateType type)
        {
            // The station branch writes the limit files before refreshing stations; the group
            // branch refreshes groups before writing the test configuration.
            if (type == UpdateType.STATIONS || type == UpdateType.BOTH)
            {
                ServiceLocator.Resolve<IModelTransferService>()
                    .ExportLimitDataToXml(GlobalConfig.MainConfig.Paths.LimitFilesBasePath, GlobalConfig.MainConfig.Paths.LimitFilePattern);
                foreach (var station in TestStations)
                {
                    station.Update();
                }
            }

            if (type == UpdateType.GROUPS || type == UpdateType.BOTH)
            {
                foreach (var group in TestGroups)
                {
                    group.Update();
                }

                ServiceLocator.Resolve<IModelTransferService>().ExportTestConfig(GlobalConfig.MainConfig.Paths.TestConfigFile);
            }
        }

        #endregion

        #region Validate

        /// <summary>
        /// All enabled stations get the same timestamp; disabled stations are skipped.
        /// </summary>
        public void UpdateActionLog()
        {
            DateTime currentDateTime = DateTime.Now;
            foreach (var currentStation in TestStations)
            {
                if (currentStation.Enabled == false)
                {
                    continue;
                }
                ServiceLocator.Resolve<IActionLogger>().UpdateActionLog(currentStation, currentDateTime);
            }
        }

        /// <summary>
        /// The current model is disposed before validating in a using block. The model returns
        /// info, error and storage messages; the operation-mode mapping is checked only while a
        /// sequence is loaded, and otherwise keeps its last result. Active test orders that are no
        /// longer valid are deactivated and saved. Info messages replace InfoMessages, and the
        /// other messages are logged. Any error message is thrown as a CustomException; otherwise
        /// the result is true only when there are no info messages.
        /// </summary>
        public bool Validate()
        {
            Model.Dispose();
            IList<string> infoMessages, storageInfoMessages, errorMessages;

            using (Model)
            {
                Model.Validate(out infoMessages, out errorMessages, out storageInfoMessages);

                // MESSY
                if (Model.Signals.Where(x => !x.Name.StartsWith(SYS_ERR_PREFIX)).Count() > 0) //we have none-system signals from mesSy signals
                {
                    // The MesSy analog item names are read only when the model has signals without
                    // the system prefix; each name missing from the model signals is counted.
                    IList<string> mesSyAnalogSignals = new List<string>();
                    IMesSyConfig mesSyConfig = GlobalConfig.LoadMesSyConfig();
                    if (mesSyConfig != null)
                    {
                        mesSyAnalogSignals = mesSyConfig.GetItemNames("ANALOG").ToList();
                    }
                    if (mesSyAnalogSignals.Count > 0)
                    {
                        int cntWarnings = 0;
                        foreach (var signal in mesSyAnalogSignals)
                        {
                            if (!Model.Signals.Any(x => x.Name.Equals(signal)))
                            {
                                cntWarnings++;
                            }
                        }
                    }
                }

                // opmodes in testplan
                if (TestExec.IsSequenceLoaded)
                {
                    // Command states are recomputed right after, because start and stop commands
                    // read this flag.
                    opModeMappingIsValid = Model.ValidateOpModeMapping(TestExec.AvailableOpModes,
                        ref infoMessages);
                    CommandRegistry.UpdateCanExecute();
                }
            }

            // Only orders that are active and invalid are changed, and the model is saved only
            // when there is at least one.
            var orders = Model.TestOrders.ToList().Where(x => x.Active).Where(x => !x.IsValid);

            if (orders.Count() > 0)
            {
                foreach (var order in orders)
                {
                    order.Active = false; // because we only can set valid test orders active, so just set them off
                }

                Model.SaveChanges();
            }

            //return on new info messages
            InfoMessages = infoMessages; //storage info message needs no update, because file path is the same
            foreach (var error in storageInfoMessages)
            {
                Bootstrap.AppLog.Error(error);
            }
            foreach (var msg in errorMessages)
            {
                Bootstrap.AppLog.Error(msg);
            }

            // All error messages are joined with line breaks into one text; a non-empty text
            // aborts with that text in the exception.
            var resultMessage = string.Join(Environment.NewLine, errorMessages);

            if (!string.IsNullOrEmpty(resultMessage))
            {
                throw new CustomException(string.Format(Resources.Resources.ERR_CONF_INVALID, resultMessage), true);
            }

            return infoMessages.Count == 0; // if info messages > 0 -> validation not sucessful
        }

        #endregion

        #region ConfigDb

        /// <summary>
        /// Opens its own connection to the configuration database to rename signal names with the
        /// "HW-" prefix to the system prefix (for example "HW-5" becomes "SYS-5"). It then hands
        /// eight prefixed system signals and eight default limits to the model, and registers
        /// localized texts for the same eight system error numbers.
        /// </summary>
        public void CreateDefaultErrors()
        {
            var db = ServiceLocator.Resolve<IDbService>();
            db.Connect(GlobalConfig.MainConfig.DbSettings.ConfigDbServer, LttConfigModel.DbName,
                GlobalConfig.MainConfig.DbSettings.ConfigDbUser, GlobalConfig.MainConfig.DbSettings.ConfigDbPass);

            //Rename HW- to SYS-, because of buggy resource files.
            string query = "UPDATE `Signal` SET `Name` = REPLACE(`Name`, 'HW-', 'SYS-') WHERE `Name` LIKE 'HW-%'";
            db.ExecuteNonQuery(query);

            db.Disconnect();
            var signals = new List<Signal>{
                new Signal { Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.TestStandardFailure}" },
                new Signal{ Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.VoltageOutOfRange}" },
                new Signal { Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.CurrentOutOfRange}" },
                new Signal { Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.TemperatureOutOfRange}" },
                new Signal { Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.PowerFail}" },
                new Signal { Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.LimittestGenericError}" },
                new Signal { Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.TemperatureChamberGenericError}" },
                new Signal { Name = $"{SYS_ERR_PREFIX}{(int)LttSystemError.TestPlanFailure}" },
            };

            // Default limits have empty names and only carry their error numbers.
            var limits = new[]{
                new Limit{ Name = string.Empty, ErrorNumber = 0},
                new Limit{ Name = string.Empty, ErrorNumber = 5},
                new Limit{ Name = string.Empty, ErrorNumber = 6},
                new Limit{ Name = string.Empty, ErrorNumber = 9},
                new Limit{ Name = string.Empty, ErrorNumber = 13},
                new Limit{ Name = string.Empty, ErrorNumber = 16},
                new Limit{ Name = string.Empty, ErrorNumber = 18},
                new Limit{ Name = string.Empty, ErrorNumber = 21}
            };

            using (Model)
            {
                Model.CreateDefaultErrors(signals, limits);
            }

            // Keys are the LttSystemError numbers, so each text belongs to the system signal with
            // the same number.
            SystemError.SetLocalizedErrorTexts(new Dictionary<int, string>
            {
                { (int)LttSystemError.TestStandardFailure, Resources.Resources.HW_SYS },
                { (int)LttSystemError.VoltageOutOfRange, Resources.Resources.HW_PS_VOLTAGE },
                { (int)LttSystemError.CurrentOutOfRange, Resources.Resources.HW_PS_CURRENT },
                { (int)LttSystemError.TemperatureOutOfRange, Resources.Resources.HW_TS_LIMIT },
                { (int)LttSystemError.PowerFail, Resources.Resources.HW_POW_FAIL },
                { (int)LttSystemError.LimittestGenericError, Resources.Resources.HW_PS_ERR },
                { (int)LttSystemError.TemperatureChamberGenericError, Resources.Resources.HW_TS_ERR },
                { (int)LttSystemError.TestPlanFailure, Resources.Resources.HW_Testplan_ERR },
            });
        }

        /// <summary>
        /// Skipped in design mode. If the database does not exist it is created from the bundled
        /// script, with "LttConfig" replaced by the configured name. The schema statements that
        /// follow can run on every start: the table is created only if missing, and the column
        /// changes set the same definition again. Then the server's error log path is read and the
        /// default errors are created.
        /// </summary>
        private void CheckConfigDataBase()
        {
            if (IsInDesignMode)
            {
                return;
            }

            LttConfigModel.NoValueString = Resources.Resources.TXT_NONE1;
            using (Model)
            {
                try
                {
                    #region Create DB and Tables

                    if (!Model.Database.Exists())
                    {
                        var db = ServiceLocator.Resolve<IDbService>();
                        db.Connect(GlobalConfig.MainConfig.DbSettings.ConfigDbServer, GlobalConfig.MainConfig.DbSettings.ConfigDbUser,
                            GlobalConfig.MainConfig.DbSettings.ConfigDbPass);
                        Bootstrap.AppLog.Info("Database {0} does not exist. Create new database: {1}", Model.Database.Connection.Database, LttConfigModel.DbName);
                        var query = Resources.Resources.FILE_MYSQL_CONFIGDB_CREATE;
                        // The create script is run over a connection without a database name,
                        // since the database does not exist yet.
                        db.ExecuteNonQuery(query.Replace("LttConfig", LttConfigModel.DbName));

                        db.Disconnect();
                    }

                    Model.Database.ExecuteSqlCommand("CREATE TABLE IF NOT EXISTS DutTypeParameter(" +
"ParamID INT(11) AUTO_INCREMENT," +
"DutTypeID INT(11) NOT NULL," +
"Name VARCHAR(100) NOT NULL," +
"Value VARCHAR(100) NOT NULL," +
"Description VARCHAR(255)," +
"Type Enum('STRING', 'NUMBER', 'BOOl') NOT NULL DEFAULT 'String', " +
"PRIMARY KEY(ParamID), " +
"FOREIGN KEY(DutTypeID)   REFERENCES DutType(DutTypeID)  ON UPDATE CASCADE ON DELETE CASCADE " +
"); ");

                    Model.Database.ExecuteSqlCommand("ALTER TABLE `OperationModeParameter` CHANGE `Type` `Type` ENUM('STRING','NUMBER','BOOL','ENUM') CHARACTER SET latin1 COLLATE latin1_general_ci NOT NULL DEFAULT 'STRING';");
                    Model.Database.ExecuteSqlCommand("ALTER TABLE `GlobalError` CHANGE `ErrorMaxCount` `ErrorMaxCount` INT NOT NULL DEFAULT '0';" +
                                                     "ALTER TABLE `DutError` CHANGE `ErrorMaxCount` `ErrorMaxCount` INT NOT NULL DEFAULT '0';");

                    GetDatabaseErrorLogPath();

                    CreateDefaultErrors();

                    #endregion
                }
                catch (MySqlException ex)
                {
                    SplashManager.StopSplash();

                    // Handle with some delay from App.cs
                    CustomException cex = null;
                    // MySQL error number 1042 is reported with the connection error text; any
                    // other MySQL error uses the initialization text with its number. The splash
                    // screen is stopped in both cases before throwing.
                    if (ex.Number == 1042)
                    {
                        cex = new CustomException(Resources.Resources.ERR_CONFIG_DB_CONNECT, ex, true);
                    }
                    else
                    {
                        cex = new CustomException(string.Format(Resources.Resources.ERR_CONFIG_DB_INIT1, ex.Number), ex, true);
                    }

                    throw cex;
                }
                catch (Exception ex)
                {
                    // Any other exception is wrapped in the generic initialization error.
                    // Exceptions other than MySQL ones do not stop the splash screen here.
                    throw new CustomException(Resources.Resources.ERR_CONFIG_DB_INIT2, ex, true);
                }
            }
        }

        private void GetDatabaseErrorLogPath()
        {
            var db = ServiceLocator.Resolve<IDbService>();
            db.Connect(GlobalConfig.MainConfig.DbSettings.ConfigDbServer, GlobalConfig.MainConfig.DbSettings.ConfigDbUser,
                GlobalConfig.MainConfig.DbSettings.ConfigDbPass);
            // Reads the server's log_error variable; a result that is not a string is stored as
            // null.
            GlobalConfig.MainConfig.Paths.DbErrorLogFile = db.ExecuteScalar("SELECT @@global.log_error") as string;

            db.Disconnect();
        }

        /// <summary>
        /// Runs from OnReportTimer: it saves the overview through the overview view model's save
        /// command, runs the special transfer, and then resets the temporary error counters of the
        /// enabled stations.
        /// </summary>
        private void DoDailyBackup()
        {
            Bootstrap.AppLog.Info("Starting daily backup ...");
            var overView = new TestStationOverViewModel(EnabledTestStations); //generate data or set from machine data
            overView.SaveCommand.Command.Execute(null);
            TransferData(isSpecialTransfer: true);

            foreach (var testStation in EnabledTestStations)
            {
                testStation.ResetTempErrorCounter();
            }
        }
        #endregion
    }
}
