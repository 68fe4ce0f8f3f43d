using System.Security.Principal;
using System;

namespace RENDANOR.LTT.Services.ErrorService
{
    /// <summary>
    /// Error and exception handling service.
    /// </summary>
    public interface IErrorService
    {
        /// <summary>
        /// Path of the log file the service writes to.
        /// </summary>
        string LogFile { get; }
        /// <summary>
        /// Handles the error. Saves all data to temporary file.
        /// </summary>
        /// <param name="ex">Exception.</param>
        void ErrorHandler(Exception ex);
        /// <summary>
        /// Logs the exception and also shows it to the user, unlike LogException.
        /// </summary>
        void LogAndShowException(Exception ex);
        /// <summary>
        /// Logs without user interaction, so it can be used where no dialog may be shown.
        /// </summary>
        void LogException(Exception ex);
        /// <summary>
        /// A null path leaves the choice of target to the implementation.
        /// </summary>
        void SaveData(string path = null);
    }
}
