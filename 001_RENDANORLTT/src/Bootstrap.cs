using System;
using System.IO;
using System.Windows;
using RENDANOR.Common;
using RENDANOR.DbService;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.ActionLogger;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.Services.AutomationService;
using RENDANOR.LTT.Services.DeleteDataService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.Services.HistoryData;
using RENDANOR.LTT.Services.LttReporting;
using RENDANOR.LTT.Services.ModelTransfer;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.Services.UPSService;
using RENDANOR.LTT.ViewModels.Base;
using Microsoft.Win32;
using NLog;
using NLog.Config;
using System.Globalization;
using System.Threading;
using RENDANOR.LTT.Commands;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.SplashScreen;

namespace RENDANOR.LTT
{
    /// <summary>
    /// Static start-up sequence; Init must run before any service is resolved through
    /// ServiceLocator, since it resets and refills the registrations.
    /// </summary>
    public static class Bootstrap
    {
        /// <summary>
        /// Year-style version of the installed test executive, or 0 when none at 2012 or above was
        /// found or the search failed.
        /// </summary>
        public static int TsVersion = 0;
        public static Logger AppLog;

        /// <summary>
        /// Bit flags so both options can be combined, e.g. NonUI | UseTestStand = 0x03.
        /// </summary>
        [Flags]
        public enum InitFlags
        {
            NonUI = 0x01,
            UseTestStand = 0x02
        }

        /// <summary>
        /// Returns false after showing an error and shutting the application down; in design mode
        /// nothing but logging runs and it returns true.
        /// </summary>
        public static bool Init(InitFlags flags)
        {
            // Logging setup errors throw here instead of being swallowed, so a broken log
            // configuration stops start-up.
            LogManager.ThrowExceptions = true;
            LogManager.Configuration = new XmlLoggingConfiguration(GlobalConfig.LogConfigPath);
            AppLog = LogManager.GetLogger("ltt.app");
            AppLog.Info(LttApp.AppName + " " + LttApp.Version);
            if (!ViewModelBase.IsInDesignModeStatic)
            {
                if (!flags.HasFlag(InitFlags.NonUI))
                {
                    SplashManager.StartSplash(LttApp.Version);
                    // Waits at most 10 seconds for the splash window; start-up continues even if
                    // it never signals.
                    SplashManager.Loaded.WaitOne(10000);
                }
                if (flags.HasFlag(InitFlags.UseTestStand))
                {
                    AppLog.Info("check TestStand ...");
                    SplashManager.SetMessage("check test execution ...");
                    // Must run before registration, because the controller chosen below depends on
                    // this version.
                    TsVersion = GetTestStandVersion();
                    AppLog.Info("version is {0}", TsVersion);
                }
                AppLog.Info("register services ...");
                SplashManager.SetMessage("register services ...");
                // reset registration
                ServiceLocator.Reset();

                //Register services
                ServiceLocator.RegisterSingleton<IWindowViewModelMappings, WindowViewModelMappings>();
                ServiceLocator.RegisterSingleton<ICommandRegistry, CommandRegistry>();
                if (flags.HasFlag(InitFlags.NonUI))
                {
                    ServiceLocator.RegisterSingleton<IDialogService, DialogServiceMock>();
                    ServiceLocator.Register<IOpenFileDialog, OpenFileDialogViewModel>();
                    ServiceLocator.Register<ISaveFileDialog, SaveFileDialogViewModel>();
                    ServiceLocator.Register<IFolderBrowserDialog, FolderBrowserDialogViewModel>();
                }
                else
                {
                    ServiceLocator.RegisterSingleton<IDialogService, DialogService>();
                    ServiceLocator.Register<IOpenFileDialog, OpenFileDialogViewModel>();
                    ServiceLocator.Register<ISaveFileDialog, SaveFileDialogViewModel>();
                    ServiceLocator.Register<IFolderBrowserDialog, FolderBrowserDialogViewModel>();
                }
                ServiceLocator.RegisterSingleton<ILttReportingService, LttReportingService>();
                ServiceLocator.RegisterSingleton<IHistoryDataService, HistoryDataService>();
                ServiceLocator.RegisterSingleton<IErrorService, ErrorService>();
                ServiceLocator.RegisterSingleton<IModelTransferService, ModelTransferService>();
                ServiceLocator.RegisterSingleton<IDbService, MySqlDbService>();
                ServiceLocator.RegisterSingleton<IAuthService, AuthService>();
                ServiceLocator.RegisterSingleton<IActionLogger, LttActionLogger>();
                ServiceLocator.RegisterSingleton<IUPSService, UPSService>();
                ServiceLocator.RegisterSingleton<IDeleteDataService, DeleteDataService>();
                ServiceLocator.RegisterSingleton<IAutomationService, IxvivanOpcAutomationService>();

                if (flags.HasFlag(InitFlags.UseTestStand))
                {
                    // Only 2012 or newer gets the real controller; everything else, including 0
                    // for "not found", falls back to the mock.
                    if (TsVersion >= 2012)
                    {
                        ServiceLocator.RegisterSingleton<ITestExecController, TsController>();
                    }
                    else
                    {
                        ServiceLocator.RegisterSingleton<ITestExecController, TsControllerMock>();
                    }
                }
                else
                {
                    ServiceLocator.RegisterSingleton<ITestExecController, TsControllerMock>();
                }
                
                AppLog.Info("load configuration ...");
                SplashManager.SetMessage("load configuration ...");
                // load GUI configuration
                for (int i = 0; i < 2; i++)
                {
                    // At most two attempts: the first failure restores from backup and retries, a
                    // second failure or a failed restore ends start-up.
                    try
                    {
                        GlobalConfig.LoadMainConfig(true);
                        break;
                    }
                    catch (Exception e) 
                    {
                        if (i == 0)
                        {
                            AppLog.Info("restore configuration from backup path...");
                            if (GlobalConfig.RestoreMainConfig())
                            {
                                continue;
                            }
                        }
                        MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        // The error service is resolvable here because registration already
                        // happened above.
                        ServiceLocator.Resolve<IErrorService>().LogException(e);
                        Application.Current.Shutdown(-1);
                        return false;
                    }
                }
                // Runs only after a successful load, so the backup always holds a configuration
                // that loaded.
                GlobalConfig.BackupMainConfig();
                try
                {
                    AppLog.Info("set language " + GlobalConfig.MainConfig.GuiSettings.Language);
                    // An unknown culture name throws, which ends start-up with a localized
                    // message.
                    var culture = new CultureInfo(GlobalConfig.MainConfig.GuiSettings.Language);
                    // Defaults cover threads created later; the current thread is set separately
                    // because it already exists.
                    CultureInfo.DefaultThreadCurrentCulture = culture;
                    CultureInfo.DefaultThreadCurrentUICulture = culture;
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                }
                catch (Exception e)
                {
                    MessageBox.Show(string.Format(Resources.Resources.ERR_LANG_SET, GlobalConfig.MainConfig.GuiSettings.Language), 
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    ServiceLocator.Resolve<IErrorService>().LogException(e);
                    Application.Current.Shutdown(-1);
                    return false;
                }
                // initialize database model
                LttConfigModel.Localization.Clear();
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_DUT_ASSIGN,
                    Resources.Resources.TXT_VALIDATION_DUT_ASSIGN);
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_MULTIPL_ORDERS,
                    Resources.Resources.TXT_VALIDATION_MULTIPL_ORDERS);
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_NO_OPMODE,
                    Resources.Resources.TXT_VALIDATION_NO_OPMODE);
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_NO_ORDER, 
                    Resources.Resources.TXT_VALIDATION_NO_ORDER);
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_NUM_DT,
                    Resources.Resources.TXT_VALIDATION_NUM_DT);
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_NUM_GRP, 
                    Resources.Resources.TXT_VALIDATION_NUM_GRP);
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_NUM_STA,
                    Resources.Resources.TXT_VALIDATION_NUM_STA);
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_OPMODE_NON_EXIST,
                    Resources.Resources.TXT_VALIDATION_OPMODE_NON_EXIST);
                // Built from two resources, with the second lowered to fit mid-sentence.
                LttConfigModel.Localization.Add(LttConfigModel.ResourceId.TXT_VALIDATION_DUP_LIMITS,
                    Resources.Resources.TXT_DUPLICATE + " " + Resources.Resources.TXT_LIMITS.ToLower());
                // Needs the loaded configuration, so it must stay after the load loop.
                InitLttConfigModelDb();
            }
            return true;
        }

        private static void InitLttConfigModelDb()
        {
            LttConfigModel.ServerName = GlobalConfig.MainConfig.DbSettings.ConfigDbServer;
            LttConfigModel.DbName = GlobalConfig.DbName;
            LttConfigModel.UserName = GlobalConfig.MainConfig.DbSettings.ConfigDbUser;
            LttConfigModel.Password = GlobalConfig.MainConfig.DbSettings.ConfigDbPass;
            AppLog.Info("use database: {0}@{1}", LttConfigModel.DbName, LttConfigModel.ServerName);
        }

        /// <summary>
        /// Returns the first TestStand folder under Program Files whose name yields a number of
        /// 2012 or more, e.g. "TestStand 2019" gives 2019; any I/O error, such as a missing folder,
        /// gives 0.
        /// </summary>
        private static int GetTestStandVersion()
        {
            try
            {
                foreach (var tsFolder in Directory.EnumerateDirectories(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                        "National Instruments"), "TestStand*", SearchOption.TopDirectoryOnly))
                {
                    // Names without a number give 0 and are skipped.
                    var version = (int)Utils.ExtractNumberFromString(Path.GetFileName(tsFolder), 0);
                    if (version != 0 && version >= 2012)
                    {
                        return version;
                    }
                }
            }
            catch (Exception) { }
            return 0;
        }
    }
}
