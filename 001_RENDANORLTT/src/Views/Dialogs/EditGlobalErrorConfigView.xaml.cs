/*
 * Code-behind for the global error configuration editor; its constructor only builds the elements
 * defined in its XAML markup.
 */
using RENDANOR.LTT.UI;
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for EditGlobalErrorConfigView.xaml
    /// </summary>
    public partial class EditGlobalErrorConfigView : CustomWindowControl
    {
        public EditGlobalErrorConfigView()
        {
            InitializeComponent();
        }
    }

}
