namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for TestStationSelectView.xaml
    /// </summary>
    public partial class TestStationSelectView : RENDANOR.LTT.UI.CustomWindowControl
	{
		/// <summary>
		/// Only loads the XAML; the window has no code-behind logic of its own.
		/// </summary>
		public TestStationSelectView()
		{
			InitializeComponent();
        }
    }
}
