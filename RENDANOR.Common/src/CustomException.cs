using System;

namespace RENDANOR.Common
{
    /// <summary>
    /// An error whose message is meant for the user. ShowUiMessage tells the error service
    /// whether to show it in a message box or only to log it.
    /// </summary>
    public class CustomException : Exception
    {
        public CustomException(string message, bool showAsMsgBox = true)
            : base(message)
        {
            ShowUiMessage = showAsMsgBox;
        }

        public CustomException(string message, Exception innerException, bool showAsMsgBox = true)
            : base(message, innerException)
        {
            ShowUiMessage = showAsMsgBox;
        }

        public bool ShowUiMessage { get; private set; }
    }
}
