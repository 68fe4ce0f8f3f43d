/*
 * Code-behind for the main window: tracks whether the application is active, positions a popup and
 * opens the live measurement display on a list item double-click.
 */
using RENDANOR.LTT.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using RENDANOR.LTT.ViewModels.Main;
using System.Windows.Interop;

namespace RENDANOR.LTT.Views
{
	public partial class MainWindow: CustomWindowControl
	{
		public MainWindow()
		{
			InitializeComponent();
		}

		private System.Windows.Controls.Primitives.CustomPopupPlacement[] place_popup_bottom(Size popupSize, Size targetSize, Point p)
		{
			// Moves the popup up by its height plus 5, e.g. height 40 at Y 100 puts its top at 55
			// and its bottom 5 px above the point.
			p.Y = p.Y - popupSize.Height - 5;

			return new System.Windows.Controls.Primitives.CustomPopupPlacement[1]
			{
				new System.Windows.Controls.Primitives.CustomPopupPlacement(p, System.Windows.Controls.Primitives.PopupPrimaryAxis.Horizontal)
	        };
		}

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            ((CustomWindowControl)sender).ApplicationIsActive = true;
        }

        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            ((CustomWindowControl)sender).ApplicationIsActive = false;
        }

		private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Acts only when the DataContext is a MainViewModel.
			MainViewModel viewModel = (DataContext as MainViewModel);
			if (viewModel != null)
			{
				viewModel.ShowLiveMeasurementDisplay();
			}
		}
    }
}
