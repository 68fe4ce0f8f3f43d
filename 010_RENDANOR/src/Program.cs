/*
 * Parses the command line and takes one of three paths: a post-installation run that shows
 * FrmTsPostInstallation and returns, a standalone TestStand version selection, or the main window
 * started through the TestStand LaunchProtected helper. HasOption finds an option anywhere in the
 * arguments, and GetOptionParameter takes the argument right after an option as its value. After
 * the launch call returns, a restart marker file left by FrmMain decides whether the tool starts
 * itself again and with which options.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;
using NLog;
using NationalInstruments.TestStand.Utility;

namespace RENDANOR {
    static class Program {

        public const String APP_NAME = "RENDANOR.TS.Tool";

        /// <summary>
        /// These are exact, case-sensitive tokens. FrmTsPostInstallation and the restart step pass
        /// OPT_SET_CFG, OPT_SET_LTT and OPT_KEEP_OPEN to new copies of this same executable.
        /// </summary>
        public static readonly String OPT_SEL_VER = "--select-version";
        public static readonly String OPT_SET_CFG = "--set-config-dir";
        public static readonly String OPT_SET_LTT = "--set-ltt-config";
        public static readonly String OPT_NEW_INST = "--new-installation";
        public static readonly String OPT_KEEP_OPEN = "--keep-open";

        private static FrmMain mainForm = null;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        private static void PrintUsage() {
            Console.WriteLine(APP_NAME + " " + OPT_SEL_VER + " <version> [" + OPT_KEEP_OPEN + "]");
            Console.WriteLine(APP_NAME + " " + OPT_SET_CFG + " <directory>");
            Console.WriteLine(APP_NAME + " " + OPT_SET_LTT + " [" + OPT_KEEP_OPEN + "]");
            Console.WriteLine(APP_NAME + " " + OPT_NEW_INST + " [" + OPT_SEL_VER + " <version>] [" + OPT_SET_CFG + " <dir>] [" + OPT_SET_LTT + "]");
        }

        /// <summary>
        /// Only logs a non-empty argument list; nothing is rejected here, and the lookups below
        /// ignore unknown tokens.
        /// </summary>
        private static void CheckArguments(String[] args) {
            if (args.Length == 0) {
                return;
            }
            logger.Info(APP_NAME + " started with args: " + String.Join(" ", args));
        }

        /// <summary>
	    /// The main entry point for the application.
	    /// </summary>
	    [STAThread]
        static void Main(String[] args) {

            logger.Info("**********************************************************************");

            CheckArguments(args);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += Application_ThreadException;

            Boolean keepOpen = HasOption(args, OPT_KEEP_OPEN) >= 0;
            String selVer = GetOptionParameter(args, OPT_SEL_VER);

            // This is checked first, so with --new-installation every other option only feeds the
            // post-installation window and the main window is not launched in this process.
            if (HasOption(args, OPT_NEW_INST) >= 0) {
                // run after installation
                String selTsVersion = GetOptionParameter(args, OPT_SEL_VER);
                String tsCfgDir = GetOptionParameter(args, OPT_SET_CFG);
                Boolean setLTT = HasOption(args, OPT_SET_LTT) >= 0;
                new FrmTsPostInstallation(selTsVersion, tsCfgDir, setLTT).ShowDialog();
                logger.Info("post installation finished");
                return;
            }

            // Without --keep-open the process ends once the version is selected; with it,
            // execution falls through to launching the main window.
            if (selVer != null) {
                // only select TestStand version
                TsVersionSelector selector = new TsVersionSelector();
                selector.SelectVersion(selVer);
                if (!keepOpen) { return; }
            }

            // MainEntryPoint receives the full argument list and builds the form, while
            // DisplayError is the callback for launch errors. The restart check below runs once
            // this call returns.
            LaunchTestStandApplicationInNewDomain.LaunchProtected(
                                    new LaunchTestStandApplicationInNewDomain.MainEntryPointDelegateWithArgs(MainEntryPoint),
                                    args,
                                    APP_NAME,
                                    new LaunchTestStandApplicationInNewDomain.DisplayErrorMessageDelegate(DisplayError));

            // The path is relative to the working directory, as in FrmMain. The file is deleted
            // before relaunching so that the new process does not restart again; APPLY restarts
            // with --set-ltt-config --keep-open, and REMOVE or any other content restarts with no
            // options.
            if (File.Exists(APP_NAME + ".restart")) {
                String restartContent = File.ReadAllText(APP_NAME + ".restart");
                File.Delete(APP_NAME + ".restart");
                if (restartContent.StartsWith("APPLY")) {
                    Process.Start(Application.ExecutablePath, OPT_SET_LTT + " " + OPT_KEEP_OPEN);
                } else {
                    Process.Start(Application.ExecutablePath);
                }
            }
        }

        /// <summary>
        /// --set-config-dir takes precedence over --set-ltt-config, and its window always closes
        /// itself after the change because keepOpen is false.
        /// </summary>
        private static void MainEntryPoint(String[] args) {
            String tsCfgDir = GetOptionParameter(args, OPT_SET_CFG);
            if (tsCfgDir != null) {
                mainForm = new FrmMain(FrmMain.RunMode.SET_TS_CFG_DIR, tsCfgDir, false);
            } else if (HasOption(args, OPT_SET_LTT) >= 0) {
                Boolean keepOpen = HasOption(args, OPT_KEEP_OPEN) >= 0;
                mainForm = new FrmMain(FrmMain.RunMode.SET_LTT_CONFIG, null, keepOpen);
            } else {
                mainForm = new FrmMain();
            }

            if (mainForm != null) {
                ApplicationWrapper.Run(mainForm);
            }
        }

        /// <summary>
        /// Returns the index of the first exact match or -1, and callers test for &gt;= 0 to check
        /// presence.
        /// </summary>
        private static Int32 HasOption(String[] args, String option) {
            for (Int32 i = 0; i < args.Length; i++) {
                if (args[i].Equals(option)) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The value is whatever token follows the option. For "--set-config-dir --keep-open" it
        /// returns "--keep-open", and an option in last position yields null.
        /// </summary>
        private static String GetOptionParameter(String[] args, String option) {
            Int32 optionIndex = HasOption(args, option);
            // next argument should be the parameter of the option
            Int32 paramIndex = optionIndex;
            if ((optionIndex >= 0) && (args.Length > paramIndex + 1)) {
                return args[paramIndex + 1];
            }
            return null;
        }

        /// <summary>
        /// Main sets UnhandledExceptionMode.CatchException, so exceptions on the UI thread arrive
        /// here, where they are logged and shown while the application keeps running.
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
            logger.Error(e.Exception);
	        MessageBox.Show(e.Exception.Message, APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        static void DisplayError(String caption, String message) {
            logger.Error(message);
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }    
    }
}
