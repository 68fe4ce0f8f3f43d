/*
 * Code-behind for the project wizard window; it only loads the XAML.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Model;
using RENDANOR.LTT.Model.EF;
using RENDANOR.LTT.UI;
using RENDANOR.LTT.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Views.Dialogs
{
    public partial class ProjectWizardView : CustomWindowControl
    {
        public ProjectWizardView()
        {
            InitializeComponent();
        }
    }
}
