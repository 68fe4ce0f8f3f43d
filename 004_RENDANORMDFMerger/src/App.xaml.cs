/*
 * Starts the WPF application in one of two modes, chosen from the command-line arguments. With a
 * --dir option, it runs a daily merge through MainViewModel without a window, passing the
 * --additional and --include-today options, and then shuts down. Without --dir, it opens
 * MainWindow bound to a new MainViewModel. An optional --logid value renames the NLog log and
 * archive files before the first entry is written. One NLogSink instance is shared by the startup
 * code, the view model and the handlers for window closing and unhandled dispatcher exceptions.
 */
using System;
using System.Windows;
using Vector.Mdf4LibDotNet;
using NLog;
using NLog.Layouts;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using System.Reflection;
using RENDANOR.MDF.Merger.Views;

namespace RENDANOR.MDF.Merger
{
    public partial class App : Application
    {
        /// <summary>
        /// Options are matched by exact, case-sensitive string equality, and options that take a
        /// value expect it as the very next argument.
        /// </summary>
        public static readonly string OPT_LOGID = "--logid";
        public static readonly string OPT_DIR = "--dir";
        public static readonly string OPT_ADD_DIR = "--additional";
        public static readonly string OPT_INCLUDE_TODAY = "--include-today";
        NLogSink _logSink = new NLogSink();

        protected override void OnStartup(StartupEventArgs e)
        {
            // if log ID is given, change log file name.
            var logID = GetOptionParameter(e.Args, OPT_LOGID);
            if (logID != null)
            {
                // This is set before the banner below is logged, so every entry of this run goes
                // to the renamed file. Example: --logid 7 gives merge-7.log and the archive
                // pattern merge-7-{#}.log.
                LogManager.Configuration.Variables["logfile"] = new SimpleLayout("merge-" + logID + ".log");
                LogManager.Configuration.Variables["archfile"] = new SimpleLayout("merge-" + logID + "-{#}.log");
            }
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            _logSink.Log(LogLevel.Info, "-----------------------------------------------------------------------");
            _logSink.Log(LogLevel.Info, "Starting RENDANOR.MDF.Merger V" + version);
            _logSink.Log(LogLevel.Info, "-----------------------------------------------------------------------");

            // The handler is registered after the startup banner, so later exceptions on the UI
            // dispatcher are logged and shown instead of ending the process.
            DispatcherUnhandledException += App_DispatcherUnhandledException;

            // if there is the option for directory, run non-interactive mode.
            if (HasOption(e.Args, OPT_DIR) >= 0)
            {
                _logSink.Log(LogLevel.Info, "Command line operation: " + string.Join(",", e.Args));
                var dir = GetOptionParameter(e.Args, OPT_DIR);
                var add_dir = GetOptionParameter(e.Args, OPT_ADD_DIR);
                var incToday = HasOption(e.Args, OPT_INCLUDE_TODAY) >= 0;
                var model = new ViewModels.MainViewModel(_logSink);
                // The merge runs synchronously inside OnStartup, and the merged source files are
                // deleted afterwards in this mode. If --dir has no following value, dir is null.
                model.CommandLineMergeDaily(dir, add_dir, deleteAfterwards: true, includeToday: incToday);
                // No window was created, so the application must be shut down explicitly once the
                // merge call returns.
                Application.Current.Shutdown();
            }
            else
            {
                var model = new ViewModels.MainViewModel(_logSink); 
                MainWindow view = new MainWindow { DataContext = model };
                view.Show();
                // This handler only logs and does not cancel the close.
                view.Closing += View_Closing;
            }
        }

        private void ShowUsage(string[] args)
        {
            _logSink.OnLogEntry(LogSinkLevel.eError, "Invalid command line arguments: " + String.Join(",", args));
        }

        private void View_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _logSink.Log(LogLevel.Info, "Closing RENDANOR.MDF.Merger ...");
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            _logSink.OnLogEntry(LogSinkLevel.eError, e.Exception.ToString());
            DXMessageBox.Show("We are sorry for the inconvenience but an unexpected error happend just right now." + 
                "\nPlease send the error log to support for analysis.", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            // Marking the exception as handled keeps the application running after the message box
            // is dismissed.
            e.Handled = true;
        }

        /// <summary>
        /// Returns the index of the first exact match, or -1 when the option is absent.
        /// </summary>
        static int HasOption(string[] args, string option)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].Equals(option))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the argument after the option, or null if the option is absent or is the last
        /// argument. Example: for "--dir --include-today", the value of --dir is "--include-today",
        /// because the next argument is taken whatever it is.
        /// </summary>
        static string GetOptionParameter(string[] args, string option)
        {
            var idx = HasOption(args, option);
            if (idx >= 0 && args.Length > (idx + 1))
            {
                return args[idx + 1];
            }
            return null;
        }
    }

    public class NLogSink : ILogSink, IDisposable
    {
        private NLog.Logger logger = LogManager.GetLogger("rendanor.mdf.merger");

        public string GetIdentifier()
        {
            return "NlogLogger";
        }

        public void Log(LogLevel level, string msg)
        {
            logger.Log(level, msg);
        }

        /// <summary>
        /// Errors and fatal errors go to NLog as Error, warnings and info go to NLog as Trace, and
        /// any other level is dropped.
        /// </summary>
        public void OnLogEntry(LogSinkLevel level, string msg)
        {
            switch (level)
            {
                case LogSinkLevel.eError:
                case LogSinkLevel.eFatalError:
                    logger.Error(msg);
                    break;
                case LogSinkLevel.eWarning:
                    logger.Trace(msg);
                    break;
                case LogSinkLevel.eInfo:
                    logger.Trace(msg);
                    break;
            }
        }

        public void Dispose()
        {
        }
    }

}
