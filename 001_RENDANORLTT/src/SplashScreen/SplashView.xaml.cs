using System.Windows;

namespace RENDANOR.LTT.SplashScreen
{
    /// <summary>
    /// Start-up window, shown by SplashManager on its own thread; bound to a SplashViewModel.
    /// </summary>
    public partial class SplashView : Window
    {
        public SplashView()
        {
            InitializeComponent();
        }
    }
}
