/*
 * Code-behind for the test groups wizard page; its constructor only loads the page's XAML layout.
 */
using System.Windows.Controls;
using System.Windows;

namespace RENDANOR.LTT.Views.Wizard
{
    /// <summary>
    /// Interaction logic for TestGroupsWizardPage.xaml
    /// </summary>
    public partial class TestGroupsWizardPage : UserControl
    {
        public TestGroupsWizardPage()
        {
            InitializeComponent();
        }
    }
}
