using DevExpress.Xpf.Core;
using NLog;
using System;
using System.Windows;

namespace RENDANOR.LTT.HistoryConverter.ErrorService
{
    /// <summary>
    /// Logs an exception that reached the UI thread and shows it to the user.
    /// </summary>
    public class HisConvErrorHandler
    {
        private Logger _appLog = LogManager.GetLogger("ltt.histconv");

        public void LogAndShowException(Exception ex)
        {
            _appLog.Error(ex);
            // Inner exceptions carry the cause (the converters wrap row and worker errors).
            string message = ex.Message;
            for (var inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                message += Environment.NewLine + inner.Message;
            }
            DXMessageBox.Show(message, "History Converter", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
