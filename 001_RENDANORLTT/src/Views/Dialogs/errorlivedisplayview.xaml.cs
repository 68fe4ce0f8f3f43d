namespace RENDANOR.LTT.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for ErrorLiveDisplayView.xaml
	/// </summary>
	public partial class ErrorLiveDisplayView : RENDANOR.LTT.UI.CustomWindowControl
	{
		/// <summary>
		/// Only loads the XAML; the window has no code-behind logic of its own.
		/// </summary>
		public ErrorLiveDisplayView()
		{
			InitializeComponent();
        }
    }
}
