/*
 * Code-behind for the wizard page listing DUT types; its constructor only loads the page's XAML
 * layout.
 */
using System.Windows.Controls;
using System.Windows;

namespace RENDANOR.LTT.Views.Wizard
{
    /// <summary>
    /// Interaction logic for DutTypesWizardPage.xaml
    /// </summary>
    public partial class DutTypesWizardPage : UserControl
    {
        public DutTypesWizardPage()
        {
            InitializeComponent();
        }
    }
}
