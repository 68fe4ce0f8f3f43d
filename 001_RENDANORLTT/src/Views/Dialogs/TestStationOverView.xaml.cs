/*
 * Code-behind for the station overview window that keeps the Errors grid scrolled horizontally in
 * line with the Stations grid.
 */
using RENDANOR.LTT.UI;
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Views.Dialogs
{
    public partial class TestStationOverView : CustomWindowControl
    {
        public TestStationOverView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the offset one way only, from Stations to Errors, whichever grid raised the
        /// event.
        /// </summary>
        private void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var tableView1 = Stations;
            var tableView2 = Errors;

            var v1 = GetScrollViewerFrom(tableView1);
            var v2 = GetScrollViewerFrom(tableView2);

            SetHorizontalOffset(v1, v2);
        }

        /// <summary>
        /// Gets the ScrollViewer that hosts the grid's content presenter, or null when the
        /// presenter's templated parent is not a ScrollViewer.
        /// </summary>
        private ScrollViewer GetScrollViewerFrom(DevExpress.Xpf.Grid.TableView tableView)
            => ((ScrollContentPresenter)tableView.ScrollContentPresenter).TemplatedParent as ScrollViewer;

        private void SetHorizontalOffset(ScrollViewer from, ScrollViewer to)
            => to.ScrollToHorizontalOffset(from.HorizontalOffset);
    }
}
