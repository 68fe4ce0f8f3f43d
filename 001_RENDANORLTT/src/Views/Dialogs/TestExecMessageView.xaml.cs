/*
 * Code-behind for the test message window. Its button hides the window rather than closing it, so
 * the same instance can be shown again.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.UI;
using RENDANOR.LTT.ViewModels;
using System.Windows;

namespace RENDANOR.LTT.Views.Dialogs
{
    public partial class TestExecMessageView : CustomWindowControl
    {
        public TestExecMessageView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e) => Hide();
    }
}
