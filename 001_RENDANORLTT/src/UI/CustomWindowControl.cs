using System.Windows;

namespace RENDANOR.LTT.UI
{
    /// <summary>
    /// Window base of the program's views. ApplicationIsActive tells the window's style whether
    /// the application has focus (MainWindow sets it from Activated/Deactivated).
    /// </summary>
    public class CustomWindowControl : Window
    {
        public static readonly DependencyProperty ApplicationIsActiveProperty =
            DependencyProperty.Register("ApplicationIsActive", typeof(bool), typeof(CustomWindowControl), new PropertyMetadata(true));

        public bool ApplicationIsActive
        {
            get { return (bool)GetValue(ApplicationIsActiveProperty); }
            set { SetValue(ApplicationIsActiveProperty, value); }
        }
    }
}
