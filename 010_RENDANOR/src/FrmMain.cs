/*
 * Runs the main tool window, which reads and changes TestStand settings through a TsController and
 * prints the results into the read-only output box. The constructor hands ShowMessage to the
 * controller as its output sink and wires the load, closing and shutdown events. On load, the run
 * mode chosen by Program decides whether the config directory or the LTT step types are set, and
 * then ShowInfo prints the version, config path, search paths and type palette. The two buttons
 * change the config, shut the controller down and leave a restart marker file that Program.Main
 * reads after the form has closed.
 */
using NLog;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;

namespace RENDANOR {
    public partial class FrmMain : Form {

        /// <summary>
        /// These paths are relative to the parent of the executable's folder (tsVersionDir in
        /// FrmMain_Load) and are combined with it before being added to the type palette.
        /// </summary>
        public static readonly String LTT_TYPES_INI = @"LTT TS\config\RENDANOR.LTT.Types.ini";
        public static readonly String MesSyI_TYPES_INI = @"LTT TS\lib\RENDANOR.MesSy\V1\RENDANOR.MesSyI.Types.ini";
        public static readonly String MesSyII_TYPES_INI = @"LTT TS\lib\RENDANOR.MesSy\RENDANOR.MesSyII.Types.ini";
        public static readonly String MesSyIIFD_TYPES_INI = @"LTT TS\lib\RENDANOR.MesSy.FD\RENDANOR.MesSyIIFD.Types.ini";

        public enum RunMode {
            NORMAL,
            SET_TS_CFG_DIR,
            SET_LTT_CONFIG,
        };

        /// <summary>
        /// UNKNOWN covers a missing config file, a missing MessyVersion node or any value other
        /// than the three recognised ones.
        /// </summary>
        public enum MesSyVersion {
            UNKNOWN,
            MESSY1,
            MESSY2,
            MESSY2FD
        };

        private Logger logger = LogManager.GetCurrentClassLogger();

        private TsController controller;
        private RunMode mode;
        /// <summary>
        /// param carries the directory for SET_TS_CFG_DIR; a false keepOpen makes the load handler
        /// shut the controller down right after the change.
        /// </summary>
        private String param;
        private Boolean keepOpen = true;

        public FrmMain(RunMode mode = RunMode.NORMAL, String param = null, Boolean keepOpen = true) {
            InitializeComponent();
            this.mode = mode;
            this.param = param;
            this.keepOpen = keepOpen;
            controller = new TsController(ShowMessage);
            this.Text = Program.APP_NAME;
            this.Load += new System.EventHandler(FrmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(FrmMain_FormClosing);
            controller.ShutdownFinished += new EventHandler(Controller_ShutdownFinished);
        }

        /// <summary>
        /// Reads LttMainConfig/LttSettings/MessyVersion from "LTT Config/ltt_main_config.xml" under
        /// the parent of the executable's folder. The text must match exactly, so "2.1" gives
        /// MESSY2FD while "2.10" or " 2" give UNKNOWN.
        /// </summary>
        private MesSyVersion GetMesSyVersion() {
            MesSyVersion version = MesSyVersion.UNKNOWN;
            String exePath = Assembly.GetExecutingAssembly().Location;
            String cfgFile = Path.Combine(Directory.GetParent(Directory.GetParent(exePath).FullName).FullName, @"LTT Config/ltt_main_config.xml");
            if (File.Exists(cfgFile)) {
                XmlDocument doc = new XmlDocument();
                doc.Load(cfgFile);
                String messyVersion = doc.SelectSingleNode("LttMainConfig/LttSettings/MessyVersion")?.InnerText;
                if ("1" == messyVersion) {
                    version = MesSyVersion.MESSY1;
                } else if ("2" == messyVersion) {
                    version = MesSyVersion.MESSY2;
                } else if ("2.1" == messyVersion) {
                    version = MesSyVersion.MESSY2FD;
                }
            }
            return version;
        }

        private void FrmMain_Load(Object sender, EventArgs e) {
            String tsVersionDir = Directory.GetParent(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName).FullName;
            switch (mode) {
                case RunMode.SET_TS_CFG_DIR:
                    // A null or empty param is passed through unchanged, which is the same call
                    // the remove button makes with "". Only a non-empty path that is not an
                    // existing directory is rejected, and it is just logged.
                    if (String.IsNullOrEmpty(param) || Directory.Exists(param)) {
                        controller.SetTsConfigPath(param);
                    } else {
                        logger.Error("config dir '" + param + "' does not exist");
                    }
                    // Program builds this mode only with keepOpen false, so the controller is shut
                    // down as soon as the change is made.
                    if (!keepOpen) {
                        controller.Shutdown();
                    }
                    break;
                case RunMode.SET_LTT_CONFIG:
                    controller.SetLttSearchPaths();
                    // Existing RENDANOR step types are removed first so that a change of
                    // measurement system version leaves no types from the old version in the
                    // palette.
                    controller.RemoveRendanorStepTypes();
                    // UNKNOWN adds no MesSy types, but the LTT types below are still added after
                    // this switch.
                    switch (GetMesSyVersion()) {
                        case MesSyVersion.MESSY1:
                            controller.AddTypesIniToPalette(Path.Combine(tsVersionDir, MesSyI_TYPES_INI));
                            break;
                        case MesSyVersion.MESSY2:
                            controller.AddTypesIniToPalette(Path.Combine(tsVersionDir, MesSyII_TYPES_INI));
                            break;
                        case MesSyVersion.MESSY2FD:
                            controller.AddTypesIniToPalette(Path.Combine(tsVersionDir, MesSyIIFD_TYPES_INI));
                            break;
                    }
                    controller.AddTypesIniToPalette(Path.Combine(tsVersionDir, LTT_TYPES_INI));
                    if (!keepOpen) {
                        controller.Shutdown();
                    }
                    break;
            }
            ShowInfo();
        }

        private void FrmMain_FormClosing(Object sender, FormClosingEventArgs e) {
            // Shutdown's result becomes e.Cancel, so the form stays open when it returns true;
            // Controller_ShutdownFinished ends the application with Application.Exit.
            e.Cancel = controller.Shutdown();
        }

        private void Controller_ShutdownFinished(Object sender, EventArgs e) {
            Application.Exit();
        }

        /// <summary>
        /// Sets the LTT config path, shuts down, then writes "APPLY" to APP_NAME.restart in the
        /// working directory. Program.Main later finds that file and restarts the tool with
        /// --set-ltt-config --keep-open, so the LTT types are added in the new process.
        /// </summary>
        private void buttonSetLttConfig_Click(Object sender, EventArgs e) {
            controller.SetLttTsConfigPath();
            MessageBox.Show(this, @"This application will now restart in order for the changes to take effect.", Program.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            controller.Shutdown();
            using (StreamWriter restartFile = new StreamWriter(Program.APP_NAME + ".restart")) { restartFile.WriteLine("APPLY"); }
        }

        /// <summary>
        /// Clears the config path with an empty string and writes "REMOVE". Any content other than
        /// APPLY makes Program.Main restart the tool with no arguments, which opens the plain
        /// NORMAL view.
        /// </summary>
        private void buttonRemoveLttConfig_Click(Object sender, EventArgs e) {
            controller.SetTsConfigPath("");
            MessageBox.Show(this, @"This application will now restart in order for the changes to take effect.", Program.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            controller.Shutdown();
            using (StreamWriter restartFile = new StreamWriter(Program.APP_NAME + ".restart")) { restartFile.WriteLine("REMOVE"); }

        }

        /// <summary>
        /// Each message goes to the log and to txtOutput. The clear flag empties the box first, and
        /// when the call comes off the UI thread both steps are marshalled with Invoke in the same
        /// order.
        /// </summary>
        private void ShowMessage(String message, Boolean clear = false) {
            logger.Info(message);
            if (this.txtOutput.InvokeRequired) {
                if (clear) { this.txtOutput.Invoke(new Action(() => { this.txtOutput.Text = ""; })); }
                this.txtOutput.Invoke(new Action(() => { this.txtOutput.Text += message + Environment.NewLine; }));
            } else {
                if (clear) { this.txtOutput.Text = ""; }
                this.txtOutput.Text += message + Environment.NewLine;
            }
        }

        private void ShowInfo() {
            // Only the first line passes clear, so each call rebuilds the whole box from the
            // start.
            ShowMessage("TestStand version: " + controller.VersionString, true);
            ShowMessage("TestStand config path: " + controller.ConfigPath);
            ShowSearchPaths();
            ShowTypePalette();
        }

        /// <summary>
        /// Each path is printed on its own tab-indented line. If fetching or printing throws, only
        /// the exception message is shown and null is returned; ShowTypePalette follows the same
        /// pattern.
        /// </summary>
        private IList<string> ShowSearchPaths() {
            try {
                ShowMessage("TestStand search paths:");
                IList<string> lsSearchPaths = controller.GetSearchPaths();
                foreach (String searchPath in lsSearchPaths) {
                    ShowMessage("\t" + searchPath);
                }
                return lsSearchPaths;
            } catch (Exception ex) {
                ShowMessage(ex.Message);
            }
            return null;
        }

        private IList<string> ShowTypePalette() {
            try {
                ShowMessage("TestStand type palette:");
                IList<string> lsTypeSegments = controller.GetTypePalette();
                foreach (String typeSegments in lsTypeSegments) {
                    ShowMessage("\t" + typeSegments);
                }
                return lsTypeSegments;
            } catch (Exception ex) {
                ShowMessage(ex.Message);
            }
            return null;
        }
    }
}
