using RENDANOR.LTT.UI;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for FinishTestDialogView.xaml
    /// </summary>
    public partial class FinishTestDialogView : CustomWindowControl
    {
        public FinishTestDialogView()
        {
            InitializeComponent();
        }
    }
}
