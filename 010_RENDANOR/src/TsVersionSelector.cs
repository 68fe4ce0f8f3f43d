/*
 * Switches the active TestStand version by running the external selector tool and waiting for its
 * window to appear and then close, and reads the current version through a short-lived engine COM
 * object. SelectVersion compares the current and requested versions and starts the tool only when
 * they differ and the tool exists. It then waits and returns the version read afterwards. The
 * Async variants run the same methods on a BackgroundWorker and report the string result, or the
 * exception message, through the two completion events. Waiting polls FindWindow by window title
 * every 500 ms.
 */
using RENDANOR.Properties;
using NationalInstruments.TestStand.Interop.API;
using NLog;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace RENDANOR
{
    public enum TsPostInstallationStatus { TestStandFinalization, TestStandLicenseEvaluate, TestStandLicenseEvaluate2 }

    public class TsVersionSelector
    {
        /// <summary>
        /// When this file is missing, SelectVersion returns without switching.
        /// </summary>
        public const string TS_VER_SELECT_EXE = @"C:\Program Files (x86)\National Instruments\Shared\TestStand Version Selector\TSVerSelect.exe";
        public const string TS_VER_SEL_WINDOW_TITEL = @"NI TestStand Version Selector";
        /// <summary>
        /// The async wait reports this after either timeout; a successful wait reports null
        /// instead.
        /// </summary>
        public const string TS_WAIT_ERROR = "Failed to wait for TestStand version selector window";

        /// <summary>
        /// Win32 lookup of a top-level window by class and title; a null class matches any class,
        /// and IntPtr.Zero means no window was found.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        private static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName);

        #region "private" 
        NLog.Logger logger = LogManager.GetCurrentClassLogger();
        #endregion 

        #region "public" 
        /// <summary>
        /// action invoked after "SelectVersion()" returns 
        /// </summary>
        public event EventHandler<string> SelectVersionCompleted;
        /// <summary>
        /// Raised with null after both waits succeed, with TS_WAIT_ERROR after a timeout, or with
        /// the exception message if the wait threw.
        /// </summary>
        public event EventHandler<string> WaitForTestStandVersionSelectorCompleted;

        /// <summary>
        /// Timeouts are in seconds. The method returns at once, and the worker's completion handler
        /// raises the event later.
        /// </summary>
        public void WaitForTestStandVersionSelectorAsync(int windowOpenTimeout = 30, int windowCloseTimeout = 30)
        {
            WaitForTestStandVersionSelectorAsyncParam param = new WaitForTestStandVersionSelectorAsyncParam();
            param.windowOpenTimeout = windowOpenTimeout;
            param.windowCloseTimeout = windowCloseTimeout;

            var win = new BackgroundWorker();
            win.RunWorkerCompleted += OnWaitForTestStandVersionSelectorAsyncCompleted;
            win.DoWork += WaitForTestStandVersionSelectorAsyncThread;
            win.RunWorkerAsync(param);
        }
        /// <summary>
        /// Blocks until the selector window has appeared and then closed. Returns false if it did
        /// not appear within windowOpenTimeout seconds or did not close within windowCloseTimeout
        /// seconds; seconds become milliseconds, e.g. 30 becomes 30000.
        /// </summary>
        public bool WaitForTestStandVersionSelector(int windowOpenTimeout = 30, int windowCloseTimeout = 30)
        {
            logger.Info("Waiting for TestStand version selector ...");

            bool result;

            result = WaitWindowOpen(null, "NI TestStand Version Selector", windowOpenTimeout * 1000);
            if (result)
            {
                logger.Info("NI TestStand Version Selector detected.");
            }
            else
            {
                logger.Info("Waiting for NI TestStand Version Selector timed out.");
                return false;
            }

            result = WaitWindowClosed(null, "NI TestStand Version Selector", windowCloseTimeout * 1000);
            if (result)
            {
                logger.Info("NI TestStand Version Selector closed.");
            }
            else
            {
                logger.Info("Waiting for NI TestStand Version Selector close timed out.");
            }

            return result;
        }
        public void SelectVersionAsync(string version)
        {
            var win = new BackgroundWorker();
            win.RunWorkerCompleted += OnSelectVersionAsyncCompleted;
            win.DoWork += SelectVersionAsyncThread;
            win.RunWorkerAsync(version);
        }
        /// <summary>
        /// Returns the version read after switching, or the unchanged current version when nothing
        /// was done.
        /// </summary>
        public string SelectVersion(string requestedVersion)
        {
            // get current version 
            string currentVersion = GetCurrentTsVersion();
            logger.Info("Current TS version is '" + currentVersion + "'. Requested version is '" + requestedVersion + "'.");
            // This is a substring test, so a request of "2019" matches any current string
            // containing it. An empty request always matches.
            if (currentVersion.Contains(requestedVersion))
            {
                logger.Info("Nothing to do.");
                return currentVersion;
            }

            // sanity check 
            string exe = TS_VER_SELECT_EXE;
            if (!File.Exists(exe))
            {
                logger.Info("Cannot selecting TS version '" + requestedVersion + "' because TSVerSelect.exe not found.");
                return currentVersion;
            }

            // call TS version selector 
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo()
            {
                UseShellExecute = true,
                FileName = exe,
                Arguments = @"/version " + requestedVersion + " /noprompt /installing"
            };
            process.Start(); //  start selection but do not wait for it to end 

            // wait for version selector 
            WaitForTestStandVersionSelector();

            // get current version 
            currentVersion = GetCurrentTsVersion();
            // The version is read again only after the selector window has closed.
            logger.Info("Current TS version is now '" + currentVersion + "'");
            return currentVersion;
        }
        /// <summary>
        /// Creates an engine COM object only to read VersionString, then releases it. Any exception
        /// leaves the result at "0.0".
        /// </summary>
        public string GetCurrentTsVersion()
        {
            string currentVersion = "0.0";

            try
            {
                var engine = new EngineClass();
                currentVersion = engine.VersionString;      // required to instanciate version selector dialog 
                ReleaseComObject(engine);
            }
            catch (Exception)
            {
            }

            return currentVersion;
        }
        #endregion 

        #region "private" 
        void SelectVersionAsyncThread(object sender, DoWorkEventArgs e)
        {
            // extract params 
            string version = e.Argument.ToString();

            // call method 
            e.Result = SelectVersion(version);
        }
        /// <summary>
        /// On error, the exception message becomes the event argument and the error is logged;
        /// e.Result is read only when there was no error.
        /// </summary>
        void OnSelectVersionAsyncCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // check exception 
            string result = (e.Error != null) ? e.Error.Message : e.Result.ToString();
            if (e.Error != null)
            {
                logger.Error(e.Error);
            }

            // send callback 
            if (SelectVersionCompleted != null)
            {
                SelectVersionCompleted(this, result);
            }
        }
        void WaitForTestStandVersionSelectorAsyncThread(object sender, DoWorkEventArgs e)
        {
            // extract param 
            WaitForTestStandVersionSelectorAsyncParam param = (WaitForTestStandVersionSelectorAsyncParam)e.Argument;

            // call method 
            if (!WaitForTestStandVersionSelector(param.windowOpenTimeout, param.windowCloseTimeout))
            {
                e.Result = TS_WAIT_ERROR;
            }
        }
        /// <summary>
        /// e.Result is null after a successful wait, so ?. avoids calling ToString on it.
        /// </summary>
        void OnWaitForTestStandVersionSelectorAsyncCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // check exception 
            string result = (e.Error != null) ? e.Error.Message : e.Result?.ToString();
            if (e.Error != null)
            {
                logger.Error(e.Error);
            }

            // send callback 
            if (WaitForTestStandVersionSelectorCompleted != null)
            {
                WaitForTestStandVersionSelectorCompleted(this, result);
            }
        }
        /// <summary>
        /// Decrements the runtime callable wrapper's reference count right away instead of waiting
        /// for garbage collection.
        /// </summary>
        void ReleaseComObject(object o)
        {
            if (o != null)
            {
                Marshal.ReleaseComObject(o);
                o = null;
            }
        }
        /// <summary>
        /// Each pass sleeps 500 ms before checking for the window, so the window is never checked
        /// at time zero.
        /// </summary>
        bool WaitWindowClosed(string className, string wndTitel, int timeoutMs = 60000)
        {
            bool cont = true;
            int elapsedTimeMs = 0;
            bool windowClosed = false;

            while (cont)
            {
                // Reaching the timeout ends the loop only after this pass has done its last check.
                if (elapsedTimeMs >= timeoutMs)
                {
                    cont = false;
                }

                System.Threading.Thread.Sleep(500);

                IntPtr wnd = FindWindow(className, wndTitel);
                if (wnd == IntPtr.Zero)
                {
                    windowClosed = true;
                    cont = false;
                }

                elapsedTimeMs += 500;
            }
            return windowClosed;
        }
        /// <summary>
        /// The timeout is tested before the sleep, so one more check follows once it is reached.
        /// With 30000 ms, checks happen after 500, 1000 ... 30500 ms, which is 61 checks in all.
        /// </summary>
        bool WaitWindowOpen(string className, string wndTitel, int timeoutMs = 60000)
        {
            bool cont = true;
            int elapsedTimeMs = 0;
            bool windowOpen = false;

            while (cont)
            {
                if (elapsedTimeMs >= timeoutMs)
                {
                    cont = false;
                }

                System.Threading.Thread.Sleep(500);

                IntPtr wnd = FindWindow(className, wndTitel);
                if (wnd != IntPtr.Zero)
                {
                    windowOpen = true;
                    cont = false;
                }

                elapsedTimeMs += 500;
            }

            return windowOpen;
        }
        #endregion 

        #region "private structures / enums" 
        /// <summary>
        /// Carries both timeouts, in seconds, to the worker thread as a single argument.
        /// </summary>
        struct WaitForTestStandVersionSelectorAsyncParam
        {
            public int windowOpenTimeout;
            public int windowCloseTimeout;
        }
        #endregion 
    }
}
