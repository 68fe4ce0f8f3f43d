/*
 * Keeps a single instance running through a named mutex, builds the main window and view model at
 * startup, and sends every way of quitting through the view model's termination. The static
 * constructor claims the mutex before OnStartup runs. OnStartup then bootstraps and starts a
 * background thread that brings the TestStand dialog to the front. It then either restores a
 * power-fail run or auto-loads a sequence, checks the license and logs in. Menu exit, window close
 * and restart each call StartTermination, then either shut down at once or wait for
 * TerminationCompleted. OnExit then releases the mutex, saves the config and relaunches the
 * program if a restart was requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.IO;
using System.Collections;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Runtime.InteropServices;
using System.Diagnostics;
using RENDANOR.LTT.Views;
using RENDANOR.LTT.UI;
using RENDANOR.LTT.ViewModels.Main;
using RENDANOR.LTT.MesDat;
using RENDANOR.DbService;
using DevExpress.Xpf.Core;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Services.TestExecution;
using RENDANOR.LTT.ViewModels.TestStation;
using FileHelpers;
using RENDANOR.Common;
using RENDANOR.Licensing;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.AuthService;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.ErrorService;
using RENDANOR.LTT.SplashScreen;

namespace RENDANOR.LTT
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class LttApp : Application
	{
		/// <summary>
		/// Set only by OnRestartApplication; OnExit reads it to start a new process of the entry
		/// assembly after cleanup.
		/// </summary>
		public static bool isRestarting = false;

		//
		// This class provides properties that can be accessed from all over the application
		//

		public static ResourceDictionary StaticResources { get; private set; }

		public static string Version
		{
			get
			{
				Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
				return String.Format("V{0}.{1}.{2} Build {3}",
									 version.Major,
									 version.Minor,
									 version.Build,
									 version.Revision);
			}
		}

		/// <summary>
		/// Falls back to Undefined until CheckLicense has set licMan, so callers before the check
		/// see no valid status.
		/// </summary>
		public static LicenseStatus LicenseStatus
		{
			get
			{
				if (null != licMan)
					return licMan.Status;
				else
					return LicenseStatus.Undefined;
			}
		}

		/// <summary>
		/// Like MachineID below, returns an empty string until CheckLicense has created the license
		/// manager.
		/// </summary>
		public static string LicenseKey
		{
			get
			{
				if (null != licMan)
					return licMan.LicenseKey;
				else
					return "";
			}
		}

		public static string MachineID
		{
			get
			{
				if (null != licMan)
					return licMan.EncryptedFingerprint;
				else
					return "";
			}
		}

		public static string AppName
		{
			get
			{
				return "RENDANOR LTT GUI";
			}
		}


		/// <summary>
		/// Appends the project name and LTT number once the main config is loaded, giving "RENDANOR
		/// LTT GUI - name[number]"; before that only AppName is returned.
		/// </summary>
		public static string AppTitle
		{
			get
			{
				string title = AppName;
				if (GlobalConfig.MainConfig != null)
				{
					title += " - " + GlobalConfig.MainConfig.LttSettings.ProjectName + "[" + GlobalConfig.MainConfig.LttSettings.LttNumber + "]";
				}
				return title;
			}
		}


		//
		// The application MainView and MainViewModel instances
		//
		Views.MainWindow TheMainWindow = null;
		MainViewModel TheMainViewModel = null;

		//
		// used to prevent multiple instances
		// 

		static Mutex appLock;
		/// <summary>
		/// Set when the mutex could not be taken; OnStartup then shuts down at once and OnExit
		/// skips releasing a mutex it does not own.
		/// </summary>
		static bool quitApplication;
		/// <summary>
		/// True once a window close has started termination successfully, so OnExit does not close
		/// that window a second time.
		/// </summary>
		static bool WindowIsClosing;
		/// <summary>
		/// Marker file whose presence tells the next instance's static constructor that it was
		/// started by a restart.
		/// </summary>
		static string RestartPath
		{
			get { return Path.Combine(Path.GetTempPath(), "lttRestart.txt"); }
		}

		/// <summary>
		/// Runs before OnStartup, so the single-instance decision is made before any window or
		/// service exists.
		/// </summary>
		static LttApp()
		{
			if (IsRestartingApplication())
			{
				// The marker is removed first so that a later start is not treated as a restart.
				File.Delete(Path.Combine(Path.GetTempPath(), "lttRestart.txt"));
				// Allow some time for shutting down the previous instance.
				WaitUntilApplicationCanBeStarted(10000);
			}
			else
			{
				// A normal start does not wait: if another instance holds the mutex, the attempt
				// fails immediately.
				WaitUntilApplicationCanBeStarted(0);
			}

			GC.KeepAlive(appLock);
		}


		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			// quitApplication comes from the static constructor; exit code -1 marks the refused
			// second instance.
			if (quitApplication)
			{
				Application.Current.Shutdown(-1);
				return;
			}

			DevExpress.Xpf.Core.ApplicationThemeHelper.UseLegacyDefaultTheme = true;

			// On bootstrap failure the app exits with -1 before any window exists, so OnExit
			// returns early after handling the mutex.
			if (!Bootstrap.Init(Bootstrap.InitFlags.UseTestStand))
			{
				Bootstrap.AppLog.Info("Bootstrap failed");
				Application.Current.Shutdown(-1);
				return;
			}

			Bootstrap.AppLog.Info("Bootstrap finished");

			// The skin is merged before Resources is published through StaticResources, so the
			// static property already holds the skin dictionary.
			ApplySkin(GlobalConfig.MainConfig.GuiSettings.Skin);
			StaticResources = Resources;
			// A background thread cannot keep the process alive; it polls for the TestStand dialog
			// while the main window and view model are built.
			Thread tsWindFinder = new Thread(FindTestStandWindow);
			tsWindFinder.Name = "TestStandWatch";
			tsWindFinder.IsBackground = true;
			tsWindFinder.Start();

			SplashManager.SetMessage("startup ...");

			// initialize main window and main view model, handle exceptions in global handler
			DispatcherUnhandledException += UnhandledExceptionDispatcher;
			// Handlers are attached before construction so errors in later dispatcher callbacks
			// reach the error service.
			System.AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

			try
			{
				Bootstrap.AppLog.Info("create main window ...");
				TheMainWindow = new Views.MainWindow();

				Bootstrap.AppLog.Info("create main view model ...");
				TheMainViewModel = new MainViewModel();
				TheMainViewModel.RequestRestartApplication += new Action(OnRestartApplication);

				// A power-fail data file takes precedence over auto-loading; auto-load also
				// requires the configured sequence file to exist.
				if (IsRestoreAfterPowerFail)
				{
					RestoreAfterPowerFail();
				}
				else if (GlobalConfig.MainConfig.Flags.AutoLoadTestplan && File.Exists(GlobalConfig.MainConfig.Flags.TestSequenceFile))
				{
					TheMainViewModel.LoadTestSequence(GlobalConfig.MainConfig.Flags.TestSequenceFile);
				}
			}
			catch (Exception error)
			{
				SplashManager.StopSplash();

				// Picks the message by exception kind: a CustomException's own text, then one
				// wrapped as inner exception, then an inner COM error shown as a TestStand error,
				// otherwise the generic resource text.
				if (error is CustomException)
				{
					MessageBox.Show(error.Message, "Error",
									MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else if (error.InnerException is CustomException)
				{
					MessageBox.Show(error.InnerException.Message, "LTT GUI Error",
									MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else if ((error.InnerException != null) && (error.InnerException.GetType() == typeof(COMException)))
				{
					MessageBox.Show(error.InnerException.Message, "TestStand Error",
									MessageBoxButton.OK, MessageBoxImage.Error);
				}
				else
				{
					MessageBox.Show(RENDANOR.LTT.Resources.Resources.ERR_STD, "LTT GUI Error",
									MessageBoxButton.OK, MessageBoxImage.Error);

				}

				ServiceLocator.Resolve<IErrorService>().LogException(error);

				// A failure writing the diagnostic archive to the desktop is ignored so the
				// shutdown below still happens.
				try
				{
					var serverDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					var diagnosticFileName = "LTT_Diag_Data.zip";

					ServiceLocator.Resolve<IErrorService>().SaveData(Path.Combine(serverDataFolder, diagnosticFileName));
				}
				catch (Exception)
				{
				}

				// Stops the finder loop; the thread is background and is not joined on this path.
				_runTestStandFinder = false;
				Application.Current.Shutdown(-1);
				return;
			}
			_runTestStandFinder = false;
			// Waits for the finder to see the cleared flag, at most about one 500 ms sleep plus
			// one window search.
			tsWindFinder.Join();

			// Exit handlers are attached only after construction succeeded, so a failed startup
			// never runs termination.
			TheMainWindow.Closing += OnMainWindowExit;
			TheMainViewModel.Exit += OnMainViewModelExit;
			TheMainViewModel.TerminationCompleted += AsyncTerminationCompleted;
			TheMainWindow.DataContext = TheMainViewModel;

			SplashManager.SetMessage("done.");
			SplashManager.StopSplash();

			Bootstrap.AppLog.Info("show ...");
			TheMainWindow.Show();
			TheMainWindow.Activate();
			Bootstrap.AppLog.Info("done");

			// Check license
			if (!CheckLicense())
				return;

			//Auto Login
			Authenticate();

			//Check com modules
			CheckModConfig();
			// Memory logging runs only for a positive interval; zero or a negative value leaves
			// the logger idle.
			if (GlobalConfig.MainConfig.MiscSettings.MemWatchInvervall > 0)
			{
				procLogger.StartAsync(GlobalConfig.MainConfig.MiscSettings.MemWatchInvervall);
			}
		}



		/// <summary>
		/// A failed or throwing login locks the GUI instead of closing the application.
		/// </summary>
		private void Authenticate()
		{
			bool loggedIn = false;

			try
			{
				loggedIn = ServiceLocator.Resolve<IAuthService>().Login();
			}
			catch (Exception ex)
			{
				loggedIn = false;
				ServiceLocator.Resolve<IErrorService>().ErrorHandler(ex);
			}

			if (!loggedIn)
			{
				TheMainViewModel.LockGUI();
			}
		}

		private void CheckModConfig()
		{
			// Selects modules whose name starts with "PS" and whose Resource parameter value
			// starts with "COM".
			List<ModConfig> heightGauges = GlobalConfig.ModulesConfig.Modules.Where(x => x.Name.StartsWith("PS") && x.Parameters.Any(y => y.Name.Equals("Resource") && y.Value.StartsWith("COM"))).ToList();

			// Iterates each distinct Resource value once, e.g. COM3 shared by PS1 and PS2 yields a
			// single check for COM3.
			foreach (string resource in heightGauges.Select(x => x.Parameters.Where(y => y.Name.Equals("Resource")).Select(z => z.Value).FirstOrDefault()).Distinct().ToList())
			{
				List<ModConfig> hgPerResource = heightGauges.Where(x => x.Parameters.Any(y => y.Name.Equals("Resource") && y.Value.Equals(resource))).ToList();

				// A resource used by one module needs no lock; for several, the warning appears if
				// any lacks UseGlobalLock or their values differ, e.g. PS1 "A" and PS2 "B" give
				// two distinct values and a warning naming "PS1, PS2".
				if (hgPerResource.Count() != 1)
				{
					List<string> locks = hgPerResource.Select(x => x.UseGlobalLock).Distinct().ToList();
					if (locks.Any(x => x == null || locks.Count() > 1))
					{
						ServiceLocator.Resolve<IDialogService>().ShowMessageBox(RENDANOR.LTT.Resources.Resources.TXT_WARNING, String.Join(", ", hgPerResource.Select(x => x.Name)) + " " + RENDANOR.LTT.Resources.Resources.TXT_COM_GLOBALLOCK_MISSING);
					}
				}
			}
		}

		private static bool IsRestartingApplication()
		{
			return File.Exists(RestartPath);
		}

		/// <summary>
		/// Creates the named mutex on first call and tries to own it within waitTime ms; a timeout
		/// flags quitApplication, while an exception only shows a message and lets startup go on.
		/// </summary>
		private static void WaitUntilApplicationCanBeStarted(int waitTime)
		{
			if (appLock == null)
			{
				appLock = new Mutex(false, "2939B46A-A3A7-4813-9734-373FB065DB6F");
			}
			try
			{
				if (!appLock.WaitOne(waitTime, false))
				{
					MessageBox.Show("This application is already running and can only run once.");
					quitApplication = true;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format("An error occurred while trying to restart the application: {0}", ex.Message));
			}
		}


		//
		// Handling of application restart
		//
		#region RESTART APPLICATION
		private void OnRestartApplication()
		{
			// Set before termination so OnExit, reached through either shutdown path, relaunches
			// the program.
			isRestarting = true;
			// Written before shutdown so the new process finds it in its static constructor and
			// waits up to 10 s for this one to release the mutex.
			CreateRestartFile();

			// Only a true result shuts down at once; otherwise AsyncTerminationCompleted shuts
			// down later.
			if (StartTermination())
			{
				Application.Current.Shutdown(0);
			}
		}

		private static void CreateRestartFile()
		{
			string path = RestartPath;
			using (StreamWriter tw = File.CreateText(path))
			{
				tw.WriteLine("LTT GUI needs to be restarted.");
				tw.WriteLine(DateTime.Now);
				Bootstrap.AppLog.Info(path);
			}
		}
		#endregion

		#region Power fail functionality
		/// <summary>
		/// The presence of the power-fail data file alone decides whether startup restores.
		/// </summary>
		private bool IsRestoreAfterPowerFail
		{
			get { return File.Exists(GlobalConfig.RestoreAfterPowerFailDataPath); }
		}

		private void RestoreAfterPowerFail()
		{
			Bootstrap.AppLog.Info("Restore after power fail.");
			try
			{
				var seqFile = GetRestoreSeqFileName();

				Bootstrap.AppLog.Info("Load sequence " + seqFile + " ...");
				// The handler is attached before loading so it sees the load completion;
				// OnTestSequenceLoaded detaches it again.
				ServiceLocator.Resolve<ITestExecController>().LoadUnloadFinished += OnTestSequenceLoaded;
				TheMainViewModel.LoadTestSequence(seqFile);
			}
			catch (Exception)
			{
				// Any failure reading the file removes the restore file and autostart, so the next
				// start does not try again.
				Bootstrap.AppLog.Error("Failed to determine which sequence to load after power fail.");

				TheMainViewModel.RemoveRestoreFile();
				TheMainViewModel.RemoveLttAutostart();
			}
		}

		/// <summary>
		/// Record 1 of the restore data holds the sequence file path; fewer than two records
		/// throws, which RestoreAfterPowerFail catches.
		/// </summary>
		private string GetRestoreSeqFileName()
		{
			FileHelperEngine<MainViewModel.PowerFailureRestoreData> engine = new FileHelperEngine<MainViewModel.PowerFailureRestoreData>();
			MainViewModel.PowerFailureRestoreData[] data = engine.ReadFile(GlobalConfig.RestoreAfterPowerFailDataPath);
			return data[1].Value;
		}

		private IList<TestStationViewModel> GetRestoreTestStations()
		{
			FileHelperEngine<MainViewModel.PowerFailureRestoreData> engine = new FileHelperEngine<MainViewModel.PowerFailureRestoreData>();
			MainViewModel.PowerFailureRestoreData[] data = engine.ReadFile(GlobalConfig.RestoreAfterPowerFailDataPath);

			// Record 0 holds comma-separated station indexes, e.g. "0,2" selects stations whose
			// TestStationIndex is 0 or 2; a non-number throws and is caught by the caller.
			var restoreIndexes = data[0].Value.Trim().Split(',').Select(x => Convert.ToInt32(x)).ToList();
			return TheMainViewModel.TestStations.Where(x => restoreIndexes.Contains(x.TestStationIndex)).ToList();
		}

		private void OnTestSequenceLoaded(object sender, TestExecLoadEventData data)
		{
			Bootstrap.AppLog.Info("Sequence loaded after power fail.");

			try
			{
				IList<TestStationViewModel> restoreStations = GetRestoreTestStations();

				foreach (TestStationViewModel station in restoreStations)
				{
					Bootstrap.AppLog.Info("Start station " + station.TestStationDisplayIndex + " after power fail ...");
					station.Start(true);
				}
			}
			catch (Exception)
			{
				Bootstrap.AppLog.Error("Failed to determine which stations to start after power fail.");
			}
			finally
			{
				// Runs on success or failure, so the handler fires once and the restore data is
				// consumed after a single attempt.
				ServiceLocator.Resolve<ITestExecController>().LoadUnloadFinished -= OnTestSequenceLoaded;
				TheMainViewModel.RemoveRestoreFile();
				TheMainViewModel.RemoveLttAutostart();
			}
		}
		#endregion

		//
		// Handling of app exit
		//
		#region EXIT APPLICATION
		protected override void OnExit(ExitEventArgs e)
		{
			// The mutex is released only when no second-instance refusal was flagged; it is
			// disposed either way.
			if (appLock != null)
			{
				if (!quitApplication)
				{
					appLock.ReleaseMutex();
				}
				appLock.Dispose();
				appLock = null;
			}
			// Both are null when startup quit before construction, e.g. a second instance or a
			// bootstrap failure.
			if (TheMainWindow == null && TheMainViewModel == null)
				return; // well, nothing more to do
			procLogger.StopAsync();
			Config.GlobalConfig.SaveMainConfig();

			if (TheMainViewModel != null)
			{
				// open dialogs that are
				// created by the main view model hang
				// the application if they aren't closed.
				// So check to close them before exit
				if (!ViewModels.Base.ViewModelBase.IsInDesignModeStatic)
				{
					TheMainViewModel.ClosePersistentDialogs();
				}

				TheMainViewModel.Dispose();
				TheMainViewModel = null;

			}

			if (isRestarting)
			{
				// The mutex was already released above, so the new process can take it within its
				// 10 s wait.
				Process.Start(System.Reflection.Assembly.GetEntryAssembly().Location);
				Bootstrap.AppLog.Info(System.Reflection.Assembly.GetEntryAssembly().Location);
				Bootstrap.AppLog.Info("exit by Configuration Manager import configuration");

			}

			// close the window (if not already done)
			if (TheMainWindow != null && !WindowIsClosing)
				TheMainWindow.Close();
			TheMainWindow = null;

			Bootstrap.AppLog.Info("application exited with code " + e.ApplicationExitCode);
		}

		/// <summary>
		/// A false result means termination goes on asynchronously and AsyncTerminationCompleted
		/// shuts down, or the user declined.
		/// </summary>
		private void OnMainViewModelExit(object sender, EventArgs e)
		{
			Bootstrap.AppLog.Info("exit by menu command");

			if (StartTermination())
			{
				Application.Current.Shutdown(0);
			}
		}

		private void OnMainWindowExit(object sender, CancelEventArgs e)
		{
			// Without the AllowCloseGUI privilege the close is always cancelled.
			if (!ServiceLocator.Resolve<IAuthService>().CheckPrivilege(UserPrivileges.AllowCloseGUI))
			{
				ServiceLocator.Resolve<IDialogService>().ShowMessageBox(RENDANOR.LTT.Resources.Resources.TXT_APP_NAME, RENDANOR.LTT.Resources.Resources.TXT_GUI_CLOSE_NOT_ALLOWED);
				e.Cancel = true;
			}
			else if (TheMainViewModel.AtLeastOnStationIsRunning)
			{
				if (ServiceLocator.Resolve<IDialogService>().ShowAskBox(RENDANOR.LTT.Resources.Resources.TXT_APP_NAME, RENDANOR.LTT.Resources.Resources.TXT_GUI_CLOSE_FORBIDDEN, false) == false)
				{
					e.Cancel = true;
				}
				else
				{
					// With running stations, a yes asks the view model to shut down the GUI, but
					// this close is cancelled either way and the window stays open for now.
					TheMainViewModel.ShutdownGui();
					e.Cancel = true;
				}
			}
			else
			{
				Bootstrap.AppLog.Info("exit by window close");

				// A true result records the close so OnExit skips Close on the window already
				// closing; false cancels the close.
				WindowIsClosing = StartTermination();
				e.Cancel = !WindowIsClosing;
				if (WindowIsClosing)
				{
					Application.Current.Shutdown(0);
				}
			}
		}


		// Starts the termination sequence. Returns 'false' if the user doesn't
		// want to shut down the application or if an asynchronous chain of
		// termination is running already.
		private bool StartTermination()
		{
            if (TheMainViewModel != null)
            {
                // start termination
                Bootstrap.AppLog.Info("start termination ...");
                return TheMainViewModel.Terminate();
            }
            else
            {
                // With no view model there is nothing to terminate, so callers shut down at once.
                return true;
            }
		}

		/// <summary>
		/// Raised by the view model when asynchronous termination finishes; the shutdown leads to
		/// OnExit, which disposes the view model and closes the window.
		/// </summary>
		private void AsyncTerminationCompleted(object sender, EventArgs e)
		{
			Bootstrap.AppLog.Info("... termination completed");

			// close main window wniel shutting
			// down application -> done in OnExit which is called
			// by shut down
			Application.Current.Shutdown(0);
		}
		#endregion

		//
		// License
		//

		static RENDANOR.Licensing.LicenseManager licMan;

		/// <summary>
		/// Runs after the main window is shown; returns false and exits with code -2 when no
		/// license manager was obtained or its status is Undefined.
		/// </summary>
		private bool CheckLicense()
		{
			// While the mode is explicit, closing windows cannot end the app; last-window-close is
			// restored right after the check.
			Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
			LicenseProperties testProperties = new LicenseProperties()
			{
				ProductId = "003",
				ProductName = "RENDANOR LTT GUI",
				TrialDays = 30
			};
			Bootstrap.AppLog.Info("start license check ...");
			try
			{
				// A throw leaves licMan null, which the check below treats as no license.
				licMan = RENDANOR.Licensing.LicenseManager.DoLicenseCheck(testProperties);
			}
			catch (Exception e)
			{
				MessageBox.Show("Error getting license status for:\n"
								+ testProperties.ProductName + "\n"
								+ testProperties.ProductId + "\n\n"
								+ e.ToString(), "RENDANOR Licensing",
								MessageBoxButton.OK, MessageBoxImage.Error);
			}
			Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnLastWindowClose;
			if (null == licMan || LicenseStatus.Undefined == licMan.Status)
			{
				// don't start the application
				Application.Current.Shutdown(-2);
				return false;
			}

			if (null != licMan)
			{
				Bootstrap.AppLog.Info("license status: " + licMan.Status.ToString());
				if (!String.IsNullOrEmpty(licMan.AdditionalStatusMessage))
				{
					Bootstrap.AppLog.Info("license status message: " + licMan.AdditionalStatusMessage);
				}
				// Only whether a key exists is logged, not the key itself.
				Bootstrap.AppLog.Info("license key: " + (String.IsNullOrEmpty(licMan.LicenseKey) ? "none" : "present"));
				Bootstrap.AppLog.Info("license fingerprint (short): " + licMan.EncryptedFingerprint);
				Bootstrap.AppLog.Info("license fingerprint (full): " + licMan.FullFingerprint);
			}
			return true;
		}

		//
		// Skins 
		//

		public void ApplySkin(string skinName)
		{

			try
			{
				// Loads "./Resources/Skins/<name>/<name>.xaml"; clearing the merged dictionaries
				// first keeps a single skin active, and a result that is not a ResourceDictionary
				// leaves resources unchanged.
				ResourceDictionary rd = Application.LoadComponent(new System.Uri("./Resources/Skins/" + skinName + "/" + skinName + ".xaml", UriKind.Relative)) as ResourceDictionary;
				if (rd != null)
				{
					Resources.MergedDictionaries.Clear();
					Resources.MergedDictionaries.Add(rd);
				}
			}
			catch (Exception ex)
			{
				ServiceLocator.Resolve<IErrorService>().ErrorHandler(ex);
			}
		}

		#region Exception handling
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			SplashManager.StopSplash();
			// This event cannot mark the exception handled; it only stops the splash and reports
			// the error.
			ServiceLocator.Resolve<IErrorService>().ErrorHandler(e.ExceptionObject as Exception);
		}

		private void UnhandledExceptionDispatcher(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			SplashManager.StopSplash();
			ServiceLocator.Resolve<IErrorService>().ErrorHandler(e.Exception);
			// Marking the exception handled keeps the application running after it is reported.
			e.Handled = true;
		}
		#endregion

		/// <summary>
		/// Win32 window lookup and activation used by FindTestStandWindow.
		/// </summary>
		[DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("USER32.DLL")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// Started in OnStartup for a positive interval and stopped in OnExit.
		/// </summary>
		ProcessLogger procLogger = new ProcessLogger();
		/// <summary>
		/// volatile because the UI thread clears it while the finder thread reads it in its loop.
		/// </summary>
		volatile bool _runTestStandFinder = true;
		/// <summary>
		/// Polls every 500 ms for a top-level window of class "#32770" titled "TestStand", brings
		/// it to the foreground and stops; it also stops when OnStartup clears the flag.
		/// </summary>
		private void FindTestStandWindow()
		{
			while (_runTestStandFinder)
			{
				Thread.Sleep(500);
				IntPtr hWndTS = FindWindow("#32770", "TestStand");
				if (hWndTS != IntPtr.Zero)
				{
					SetForegroundWindow(hWndTS);
					_runTestStandFinder = false;
				}
			}
		}
	}
}
