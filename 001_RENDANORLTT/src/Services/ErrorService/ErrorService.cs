/*
 * Sends exceptions to the NLog logger named "ltt.error" and, when required, to an error dialog; it
 * also packs diagnostic files into a zip archive. ErrorHandler only logs a CustomException, found
 * either as the exception itself or as its immediate inner exception, unless ShowUiMessage is set;
 * any other exception is logged and shown. The text shown is the CustomException message or the
 * generic ERR_STD resource. SaveData collects files named by GlobalConfig together with temporary
 * exports of the configuration and the Windows System and Application event logs, zips them to a
 * chosen path, and afterwards deletes the temporary exports.
 */
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Resources;
using RENDANOR.LTT.Services.DialogService;
using RENDANOR.LTT.Services.DialogService.FrameworkDialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows;

using NLog;
using NLog.Targets;

namespace RENDANOR.LTT.Services.ErrorService
{
    public class ErrorService : IErrorService
    {
        private const string ERROR_LOGGER = "ltt.error";
        private const string ERROR_LOG_TARGET = "ltt.error";

        /// <summary>
        /// Flag values for the Windows EvtExportLog call; ChannelPath makes its path argument an
        /// event channel name rather than a log file.
        /// </summary>
        [Flags]
        enum EventExportLogFlags
        {
            ChannelPath = 1,
            LogFilePath = 2,
            TolerateQueryErrors = 0x1000
        }

        /// <summary>
        /// Returns false on failure; with a zero session handle the export runs on the local
        /// computer.
        /// </summary>
        [DllImport("wevtapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool EvtExportLog(IntPtr sessionHandle, string path, string query, string targetPath, [MarshalAs(UnmanagedType.I4)] EventExportLogFlags flags);

        private IDialogService dialogService;

        private Logger errorLogger = LogManager.GetLogger(ERROR_LOGGER);

        public string LogFile
        {
            // Full path of the file target named "ltt.error", or null when no target has that name
            // or it is not a file target.
            get { return GetNLogTarget(ERROR_LOG_TARGET); }
        }

        public ErrorService(IDialogService ds)
        {
            dialogService = ds;
        }

        public void ErrorHandler(Exception ex)
        {
            // Only one level of InnerException is checked, so a CustomException wrapped deeper is
            // handled like any other exception. When the inner exception matches, that inner
            // exception is what gets logged and shown, not the outer one.
            if (ex is CustomException || ex.InnerException is CustomException)
            {
                var cex = ex as CustomException;
                if (cex == null) cex = ex.InnerException as CustomException;
                if (cex.ShowUiMessage)
                    LogAndShowException(cex);
                else
                    LogException(cex);
            }
            else
                LogAndShowException(ex);
            
        }

        public void LogAndShowException(Exception ex)
        {
            string msg = GetErrorMessage(ex);

            LogException(ex);

            // Off the UI thread, the dialog is queued on the dispatcher without waiting; on the UI
            // thread, or with no Application at all, it is shown directly. In both cases logging
            // has already happened.
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
                Application.Current.Dispatcher.InvokeAsync(() => dialogService.ShowErrorMessage(msg));
            else
                dialogService.ShowErrorMessage(msg);
        }

        public void LogException(Exception ex)
        {
            string msg = GetErrorMessage(ex);

            errorLogger.Error(ex, msg);
        }
        
        public void SaveData(string path = null)
        {
            // The three temporary exports go to the user's temp folder and are deleted in finally,
            // whether or not the zip succeeded.
            string db_path = Path.Combine(Path.GetTempPath(), GlobalConfig.DbName + ".sql");
            string sys_log_path = Path.Combine(Path.GetTempPath(), "System.evtx");
            string app_log_path = Path.Combine(Path.GetTempPath(), "Application.evtx");
            // Any exception while collecting or zipping is caught and discarded, so a missing
            // directory ends the collection with no message and no archive.
            try
            {
                List<string> filesToZip = new List<string>();

                // Without MainConfig nothing is collected, so no dialog appears and no archive is
                // written.
                if (GlobalConfig.MainConfig != null)
                {
                    // Directory.GetFiles lists only the top level of each folder, not subfolders.
                    filesToZip.AddRange(Directory.GetFiles(GlobalConfig.MainConfig.Paths.SysLogsBasePath));
                    filesToZip.AddRange(Directory.GetFiles(GlobalConfig.MainConfig.Paths.BasePath));
                    filesToZip.Add(GlobalConfig.MainConfig.Flags.TestSequenceFile);
                    filesToZip.AddRange(Directory.GetFiles(GlobalConfig.MainConfig.Paths.LimitFilesBasePath));
                    if (File.Exists(GlobalConfig.MainConfig.Paths.DbErrorLogFile))
                        filesToZip.Add(GlobalConfig.MainConfig.Paths.DbErrorLogFile);
                    // A null result from ExportConfiguration is taken to mean the SQL export was
                    // written, and only then is it added.
                    if (GlobalConfig.ExportConfiguration(db_path) == null)
                        filesToZip.Add(db_path);
                    // Each event log goes in only if the export call reports success.
                    if (EvtExportLog(IntPtr.Zero, "System", "*", sys_log_path, EventExportLogFlags.ChannelPath))
                        filesToZip.Add(sys_log_path);
                    if (EvtExportLog(IntPtr.Zero, "Application", "*", app_log_path, EventExportLogFlags.ChannelPath))
                        filesToZip.Add(app_log_path);
                }

                if (filesToZip.Count > 0)
                {
                    if (path == null)
                    {
                        var dialog = ServiceLocator.Resolve<ISaveFileDialog>();
                        dialog.AddExtension = true;
                        dialog.CheckFileExists = false;
                        dialog.CheckPathExists = false;
                        dialog.DefaultExt = ".zip";
                        dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        // hh is the 12-hour hour, so exports made twelve hours apart on the same
                        // day get the same default name.
                        dialog.FileName = String.Format("LTT_Data_{0:yyMMddhhmm}.zip", DateTime.Now);
                        dialog.Title = "Select location to store the zipped error data.";
                        dialog.Filter = "Zip archive (*.zip)|*.zip";
                        // A null dialog result counts as cancel; path then stays null and nothing
                        // is zipped.
                        if (ServiceLocator.Resolve<IDialogService>().ShowSaveFileDialog(dialog, null).GetValueOrDefault())
                            path = dialog.FileName;
                    }
                    if (path != null)
                        Utils.Zip(filesToZip, path, false);
                }
            }
            catch (Exception) { }
            finally
            {
                if (File.Exists(db_path))
                    File.Delete(db_path);
                if (File.Exists(sys_log_path))
                    File.Delete(sys_log_path);
                if (File.Exists(app_log_path))
                    File.Delete(app_log_path);
            }

        }

        private string GetErrorMessage(Exception ex)
        {
            var msg = Resources.Resources.ERR_STD;
            var cex = ex as CustomException;
            if (cex != null)
                msg = cex.Message;
            return msg;
        }

        private string GetNLogTarget(string logTargetName)
        {
            Target error_target = LogManager.Configuration.FindTargetByName(logTargetName);
            if (error_target != null)
            {
                if (error_target is FileTarget)
                {
                    var t = (FileTarget)error_target;
                    // The file-name layout is rendered for a made-up Error event whose logger name
                    // is the target name, and GetFullPath resolves a relative result against the
                    // current directory.
                    return Path.GetFullPath(t.FileName.Render(new LogEventInfo(LogLevel.Error, logTargetName, "")));
                }
            }
            return null;
        }

    }
}
