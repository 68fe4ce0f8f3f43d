namespace RENDANOR.LTT.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for ErrorTriggerConfigView.xaml
	/// </summary>
	public partial class ErrorTriggerConfigView : RENDANOR.LTT.UI.CustomWindowControl
	{
		/// <summary>
		/// Only loads the XAML; the window has no code-behind logic of its own.
		/// </summary>
		public ErrorTriggerConfigView()
		{
			InitializeComponent();
		}
    }
}
