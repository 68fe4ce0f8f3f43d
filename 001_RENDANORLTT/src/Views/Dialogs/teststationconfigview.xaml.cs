/*
 * Handles keys for the station configuration dialog: Return focuses the field, and on the cable id
 * box it also moves to the next station. A combo box handler limits typed text to 100 characters.
 */
using RENDANOR.LTT.Config;
using RENDANOR.LTT.UI;
using RENDANOR.LTT.ViewModels.Dialogs;
using System.Windows;
using System.Windows.Input;

namespace RENDANOR.LTT.Views.Dialogs
{
	/// <summary>
	/// Interaction logic for TestStationConfigView.xaml
	/// </summary>
	public partial class TestStationConfigView : RENDANOR.LTT.UI.CustomWindowControl
	{
		public TestStationConfigView()
		{
			InitializeComponent();
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				(sender as UIElement).Focus();
				// With three stations, index 1 moves to 2, while index 2 stays because it is
				// already the last entry.
				if (sender.Equals(CmbCableId) && TestStations.SelectedIndex < (TestStations.Items.Count - 1))
				{
					TestStations.SelectedIndex += 1;
				}
			}
		}

		private void ComboBox_MaxLength100(object sender, RoutedEventArgs e)
		{
			var comboBox = (System.Windows.Controls.ComboBox)sender;
            if (comboBox != null)
            {
                var comboBoxTextBox =
                    (System.Windows.Controls.TextBox)comboBox.Template.FindName("PART_EditableTextBox", comboBox);
                if (comboBoxTextBox != null)
                {
                    comboBoxTextBox.MaxLength = 100;
                }
            }
        }
	}
}
