/*
 * Code-behind for the action log window; its constructor only builds the element tree declared in
 * the XAML markup.
 */
using RENDANOR.LTT.UI;
using System.Windows;
using System.Windows.Controls;


namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ActionLogView.xaml
    /// </summary>
    public partial class ActionLogView : CustomWindowControl
    {
        public ActionLogView()
        {
            InitializeComponent();
        }
    }
}
