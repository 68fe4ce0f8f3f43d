using RENDANOR.LTT.ViewModels.Base;

namespace RENDANOR.LTT.SplashScreen
{
    /// <summary>
    /// What the splash window shows during start-up: the version and the current step.
    /// SplashManager sets CloseDialog to close the window; Close calls it.
    /// </summary>
    public class SplashViewModel : PropertyChangedBase
    {
        public delegate void CloseDelegate();

        private string version;
        private string message;

        public string Version
        {
            get => version;
            set => SetProperty(ref version, value);
        }

        public string Message
        {
            get => message;
            set => SetProperty(ref message, value);
        }

        public CloseDelegate CloseDialog { get; set; }

        public void Close()
        {
            CloseDialog?.Invoke();
        }
    }
}
