/*
 * Edits the show-error-status-colours flag: the checkbox is loaded from the global config when the
 * dialog is built, and OnSubmit writes it back and closes with a true result.
 */
using RENDANOR.LTT.Config;
using System.Windows;

namespace RENDANOR.LTT.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for TestPanelConfigView.xaml
	/// </summary>
	public partial class TestPanelConfigView : RENDANOR.LTT.UI.CustomWindowControl
	{
		public TestPanelConfigView()
		{
			InitializeComponent();

			Checkbox_ErrorStatusColors.IsChecked = GlobalConfig.MainConfig.Flags.ShowErrorStatusColors;
		}

		private void OnSubmit(object sender, RoutedEventArgs e)
		{
			GlobalConfig.MainConfig.Flags.ShowErrorStatusColors = Checkbox_ErrorStatusColors.IsChecked.Value;
			DialogResult = true;
		}

    }
}
