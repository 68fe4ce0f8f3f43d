using System.Windows;

namespace RENDANOR.MDF.Merger.Views
{
    /// <summary>
    /// Main window of the merger; its DataContext is the MainViewModel set by App.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
