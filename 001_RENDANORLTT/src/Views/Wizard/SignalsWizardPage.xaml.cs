/*
 * Code-behind for the signals wizard page; its constructor loads the XAML layout, and the column
 * generation handler makes no changes.
 */
using System.Windows.Controls;
using System.Windows;

namespace RENDANOR.LTT.Views.Wizard
{
    /// <summary>
    /// Interaction logic for SignalsWizardPage.xaml
    /// </summary>
    public partial class SignalsWizardPage : UserControl
    {
        public SignalsWizardPage()
        {
            InitializeComponent();
        }
        private void DataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
        }
    }
}
