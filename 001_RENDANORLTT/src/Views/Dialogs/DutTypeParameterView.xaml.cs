using RENDANOR.LTT.UI;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for DutTypeParameterView.xaml
    /// </summary>
    public partial class DutTypeParameterView : CustomWindowControl
    {
        public DutTypeParameterView()
        {
            InitializeComponent();
        }
    }
}
