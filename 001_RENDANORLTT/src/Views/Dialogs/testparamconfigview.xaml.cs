namespace RENDANOR.LTT.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for TestParamConfigView.xaml
	/// </summary>
	public partial class TestParamConfigView : RENDANOR.LTT.UI.CustomWindowControl
	{
		/// <summary>
		/// Only loads the XAML; the window has no code-behind logic of its own.
		/// </summary>
		public TestParamConfigView()
        {
            InitializeComponent();
		}
    }
}
