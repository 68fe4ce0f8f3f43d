/*
 * Keeps keyboard focus on the scanner text box: it is focused on construction and again after any
 * combo box selection or checkbox check, so scanned input lands there.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for TestStationScanView.xaml
	/// </summary>
	public partial class TestStationScanView : RENDANOR.LTT.UI.CustomWindowControl
	{
		public TestStationScanView()
		{
			InitializeComponent();

			ScannerTextBox.Focus();
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ScannerTextBox.Focus();
		}

		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			ScannerTextBox.Focus();
		}
	}
}
