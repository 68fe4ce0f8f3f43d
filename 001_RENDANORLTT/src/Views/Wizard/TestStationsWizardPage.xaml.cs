/*
 * Code-behind for the test stations wizard page; its constructor only loads the page's XAML
 * layout.
 */
using System.Windows.Controls;
using System.Windows;

namespace RENDANOR.LTT.Views.Wizard
{
    /// <summary>
    /// Interaction logic for TestStationsWizardPage.xaml
    /// </summary>
    public partial class TestStationsWizardPage : UserControl
    {
        public TestStationsWizardPage()
        {
            InitializeComponent();
        }
    }
}
