/*
 * Drives a borderless progress window after a TestStand installation. The constructor starts an
 * asynchronous wait for the TestStand Version Selector. Its completion handler either closes the
 * window on error or goes on to PerformActions, which can select a TestStand version before
 * calling DoOtherTasks. DoOtherTasks runs on a worker thread and starts this same executable as
 * child processes, one at a time, to set the config directory and then the LTT config, switching
 * the status picture on the UI thread through Invoke. When that task ends, a continuation on the
 * UI context closes the window, which ends ShowDialog in Program.Main.
 */
using NLog;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace RENDANOR {
    public partial class FrmTsPostInstallation : Form {
        private Logger logger = LogManager.GetCurrentClassLogger();

        private TsVersionSelector versionSelector;
        private String selTsVersion;
        private String tsCfgDir;
        private Boolean setLTT;

        /// <summary>
        /// All three arguments come from the --new-installation command line, and a null or false
        /// value skips the matching step.
        /// </summary>
        public FrmTsPostInstallation(String selTsVersion = null, String tsCfgDir = null, Boolean setLTT = false) {
            InitializeComponent();
            this.Text = Program.APP_NAME;
            labelStatus.Text = "please wait ...";

            this.selTsVersion = selTsVersion;
            this.tsCfgDir = tsCfgDir;
            this.setLTT = setLTT;

            logger.Info("wait for initial TestStand Version Selector to finish");
            SetStatus(TsPostInstallationStatus.TestStandFinalization);
            versionSelector = new TsVersionSelector();
            versionSelector.WaitForTestStandVersionSelectorCompleted += OnWaitForTestStandVersionSelectorCompleted;
            versionSelector.WaitForTestStandVersionSelectorAsync(60, 30);
        }

        /// <summary>
        /// The bitmap is looked up in the resources by the enum member's name. The two license
        /// states share the hint text and the taller 396-pixel layout, while finalization uses a
        /// 220-pixel form with a shorter picture.
        /// </summary>
        public void SetStatus(TsPostInstallationStatus status) {
            Bitmap bitmap = (Bitmap) RENDANOR.Properties.Resources.ResourceManager.GetObject(Convert.ToString(status));
            pictureBox1.Image = bitmap;

            switch (status) {
                case TsPostInstallationStatus.TestStandFinalization:
                    labelStatus.Text = "Waiting for TestStand Version Selector to finish installation ...";
                    this.Size = new Size(518, 220);
                    pictureBox1.Size = new Size(481, 112);
                    break;
                case TsPostInstallationStatus.TestStandLicenseEvaluate:
                case TsPostInstallationStatus.TestStandLicenseEvaluate2:
                    labelStatus.Text = "If the TestStand Licensing Wizard appears, click on 'Evaluate'";
                    this.Size = new Size(518, 396);
                    pictureBox1.Size = new Size(481, 287);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A non-null error closes the window without running any of the requested steps.
        /// </summary>
        private void OnWaitForTestStandVersionSelectorCompleted(Object sender, String error) {
            if (error != null) {
                logger.Error(error);
                Close();
                return;
            }
            PerformActions();
        }

        private void PerformActions() {
            if (selTsVersion != null) {
                versionSelector.SelectVersionCompleted += OnSelectVersionCompleted;
                versionSelector.SelectVersionAsync(selTsVersion);
            } else {
                // The continuation is scheduled on the UI synchronization context so that Close
                // runs on the form's thread, whether the task succeeded or faulted.
                DoOtherTasks().ContinueWith(x => {
                    Close();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void OnSelectVersionCompleted(Object sender, String result) {
            // The selection result is not inspected, and the remaining steps run either way.
            DoOtherTasks().ContinueWith(x => {
                Close();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Wraps an argument in double quotes for the child command line. For example, C:\cfg\ has
        /// one trailing backslash, so n = 1 and the result is "C:\cfg\\", which the receiving
        /// program parses back to C:\cfg\.
        /// </summary>
        private static String QuoteArg(String arg) {
            // Trailing backslashes are doubled so the closing quote is not escaped.
            int n = arg.Length - arg.TrimEnd('\\').Length;
            return "\"" + arg + new String('\\', n) + "\"";
        }

        private Task DoOtherTasks() {
            return Task.Run(() => {
                if (tsCfgDir != null) {
                    // The license hint is shown for every selected version except "14.0", and also
                    // when no version was selected.
                    if (selTsVersion == null || selTsVersion != "14.0") {
                        this.Invoke(new Action(() => {
                            SetStatus(TsPostInstallationStatus.TestStandLicenseEvaluate);
                        }));
                    }
                    logger.Info("call " + Application.ExecutablePath + " " + Program.OPT_SET_CFG + " " + QuoteArg(tsCfgDir));
                    // WaitForExit keeps the steps in order, so the LTT child process starts only
                    // after the config-dir child process has ended.
                    Process.Start(Application.ExecutablePath, Program.OPT_SET_CFG + " " + QuoteArg(tsCfgDir)).WaitForExit();
                }
                if (setLTT) {
                    if (selTsVersion == null || selTsVersion != "14.0") {
                        this.Invoke(new Action(() => {
                            SetStatus(TsPostInstallationStatus.TestStandLicenseEvaluate2);
                        }));
                    }
                    logger.Info("call " + Application.ExecutablePath + " " + Program.OPT_SET_LTT);
                    Process.Start(Application.ExecutablePath, Program.OPT_SET_LTT).WaitForExit();
                }
            });
        }
    }
}
