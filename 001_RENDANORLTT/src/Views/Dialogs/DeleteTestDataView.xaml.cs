/*
 * Code-behind for the delete test data window; its constructor only loads the layout declared in
 * XAML.
 */
using RENDANOR.LTT.UI;
using System.Windows;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for DeleteTestDataView.xaml
    /// </summary>
    public partial class DeleteTestDataView : CustomWindowControl
    {
        public DeleteTestDataView()
        {
            InitializeComponent();
        }       
    }
}
