using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using RENDANOR.Common;
using RENDANOR.LTT.Config;
using RENDANOR.LTT.Services;
using RENDANOR.LTT.Services.HistoryData;
using RENDANOR.LTT.ViewModels.Dialogs;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Specialized;
using System.Diagnostics;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for HistoryDataView.xaml
    /// </summary>
    public partial class HistoryDataView : RENDANOR.LTT.UI.CustomWindowControl
	{
		/// <summary>
		/// Starts at DateTime.MinValue, so the first scroll always passes the one-second throttle
		/// check.
		/// </summary>
		private DateTime lastScrollToLastTime;
        /// <summary>
        /// Started in the constructor and stopped on Loaded, so the logged time covers
        /// InitializeComponent and layout up to the first load.
        /// </summary>
        private Stopwatch sw = new Stopwatch();

        private LttHistoryColumnConfig columnConfig;
		private string dateColumnName;
		private string timeColumnName;
		private string infoColumnName;

		public HistoryDataView()
		{
            sw.Start();

            Bootstrap.AppLog.Trace("");
			
			InitializeComponent();

            this.Loaded += OnWindowLoaded;
			this.Closing += OnWindowClosing;
			

			// Column names are read once here and later used to recognise the time column and to
			// read date, time and info values from row objects by key.
			columnConfig = ServiceLocator.Resolve<IHistoryDataService>().Configuration;
			dateColumnName = columnConfig.GetName(HistoryColumnID.Date);
			timeColumnName = columnConfig.GetName(HistoryColumnID.Time);
			infoColumnName = columnConfig.GetName(HistoryColumnID.Info);
		}

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            sw.Stop();
            Bootstrap.AppLog.Debug("history window loaded in {0} ms", sw.ElapsedMilliseconds);
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            Bootstrap.AppLog.Debug("history window closing ...", sw.ElapsedMilliseconds);
            // Detaches the handler added in OnColumnsGenerated, so later collection changes no
            // longer reach this closed window.
            DynRecord dyn = HistoryGrid.ItemsSource as DynRecord;
            if (dyn != null)
            {
                dyn.CollectionChanged -= OnCollectionChanged;
            }
        }

        private void OnItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            Bootstrap.AppLog.Trace("history data item source changed");
            // Only the old source is detached here; the new source is subscribed in
            // OnColumnsGenerated once its columns exist.
            DynRecord dyn = e.OldItemsSource as DynRecord;
            if (dyn != null)
            {
                dyn.CollectionChanged -= OnCollectionChanged;
            }
        }

        private void OnColumnsGenerated(object sender, RoutedEventArgs e)
		{
			int columnIndex = 0;
			GridControl grid = sender as GridControl;

			if (grid == null)
			{
				return;
			}

			if (grid.Columns.Count == 0)
			{
				return;
			}

			// install event delegate after csv data was loaded and displayed
			DynRecord records = HistoryGrid.ItemsSource as DynRecord;
			if (records == null)
			{
				return;
			}
			records.CollectionChanged += OnCollectionChanged;

			// The same index addresses both the definitions and the grid columns, so the generated
			// columns must follow ColumnDefinitions in order and be at least as many.
			foreach (var colDef in columnConfig.ColumnDefinitions)
			{
				grid.Columns[columnIndex].Header = colDef.ColumnName;

				// set property for date column
				if (colDef.Type == typeof(DateTime))
				{
					// DateTime columns use the definition's Format as a mask that is also the
					// display format.
					grid.Columns[columnIndex].EditSettings = new DateEditSettings()
					{
						TextWrapping = TextWrapping.Wrap,
						MaskType = MaskType.DateTime,
						MaskUseAsDisplayFormat = true,
						Mask = colDef.Format
					};

                    // display time picker in the time column popup editor, so that the user has the possbility to filter by 
                    //      - hour
                    //      - minute
                    //      - second

                    if ( colDef.ColumnName == timeColumnName )
                    {
                        // With rounding off, filter values keep hours, minutes and seconds, so the
                        // custom popup from the window resources can filter by time of day.
                        grid.Columns[columnIndex].EditSettings.StyleSettings = new DateEditTimePickerStyleSettings();
                        grid.Columns[columnIndex].RoundDateTimeForColumnFilter = false;
                        grid.Columns[columnIndex].CustomColumnFilterPopupTemplate = (DataTemplate)Resources["CustomColumnFilterPopupTemplate"];
                    }
				}
				else if (colDef.Type == typeof(string))
				{
					grid.Columns[columnIndex].EditSettings = new TextEditSettings()
					{
						TextWrapping = TextWrapping.Wrap,
						MaskType = MaskType.None,
						MaskUseAsDisplayFormat = true,
						Mask = null
					};
				}
				else
				{
					// Any type other than DateTime or string is treated as numeric and masked with
					// the definition's Format.
					grid.Columns[columnIndex].EditSettings = new TextEditSettings()
					{
						TextWrapping = TextWrapping.Wrap,
						MaskType = MaskType.Numeric,
						MaskUseAsDisplayFormat = true,
						Mask = colDef.Format
					};
				}

				// Content is centred by default, and the alignment checks below override it only
				// for left or right.
				grid.Columns[columnIndex].HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
				grid.Columns[columnIndex].EditSettings.HorizontalContentAlignment = EditSettingsHorizontalAlignment.Center;

				if (colDef.Alignment == HistoryColumnAlignment.left)
				{
					grid.Columns[columnIndex].EditSettings.HorizontalContentAlignment = EditSettingsHorizontalAlignment.Left;
				}
				else if (colDef.Alignment == HistoryColumnAlignment.right)
				{
					grid.Columns[columnIndex].EditSettings.HorizontalContentAlignment = EditSettingsHorizontalAlignment.Right;
				}

				grid.Columns[columnIndex].MaxWidth = 550;
				grid.Columns[columnIndex].MinWidth = 30;
              
				columnIndex++;
			}

            Bootstrap.AppLog.Trace("history data columns generated");

            // Filters are created only after the columns exist, then the columns are fitted to the
            // filtered rows.
            SetDefaultFilters();

            ExecuteBestFitAndScrollToBottom();
        }

        private void SetDefaultFilters()
        {
            HistoryDataViewModel vm = DataContext as HistoryDataViewModel;
            if (vm != null)
            {
                vm.CreateDefaultFilters();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ScrollToLastOrSelectedRow(HistoryGrid);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+A is marked handled, so elements later in the event route do not process it.
			if (e.Key == Key.A && e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control))
			{
				e.Handled = true;
			}
		}

		private void OnFilterChanged(object sender, RoutedEventArgs e)
		{
			Bootstrap.AppLog.Trace("history data filter changed: " + HistoryGrid.FilterString + "(" + HistoryGrid.DataController.GetAllFilteredAndSortedRows().Count.ToString() + " items visible)");
		}

		private void ScrollToLastOrSelectedRow(GridControl grid, bool force = false)
		{
			TimeSpan timeDiff = DateTime.Now - lastScrollToLastTime;
			// Throttle example: with the last scroll at t=0.5 s, a change at t=1.2 s is skipped
			// unless force is set, while one at t=1.6 s scrolls.
			if (force || timeDiff > new TimeSpan(0, 0, 1))
			{
				var visibleRows = grid.DataController.GetAllFilteredAndSortedRows();
				if (visibleRows.Count > 0)
				{
					// The target is the last row in the current filter and sort order, but a
					// selected row that is still visible takes precedence, so the user's selection
					// is kept.
					var targetItem = visibleRows[visibleRows.Count - 1];
					if (SelectedItemIsValid(grid, visibleRows))
					{
						targetItem = grid.SelectedItem;
					}
					if (targetItem != grid.CurrentItem)
					{
						grid.CurrentItem = targetItem; // jump to bottom of grid, since last item always visible
					}
				}
				// The timestamp is updated even when no rows are visible, which also restarts the
				// throttle window.
				lastScrollToLastTime = DateTime.Now;
			}
		}

		private bool SelectedItemIsValid(GridControl grid, System.Collections.IList visibleRows)
		{
			return grid.SelectedItem != null && visibleRows.Contains(grid.SelectedItem);
		}

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			TableViewHitInfo hitInfo = HistoryGridView.CalcHitInfo((DependencyObject)HistoryGridView.GetRowElementByMouseEventArgs(e));
			// Clicking the already focused row clears the selection and swallows the click, so the
			// next scroll falls back to the last visible row.
			if (hitInfo != null && hitInfo.InRow && hitInfo.RowHandle == HistoryGridView.FocusedRowHandle)
			{
				HistoryGrid.UnselectAll();
				e.Handled = true;
			}
		}

		private string GetRowString(object row)
		{
			string result = "";

			if (row == null)
			{
				return result;
			}

			System.Dynamic.ExpandoObject obj = row as System.Dynamic.ExpandoObject;
			// The casts require the date and time values to be DateTime. The result has the form
			// "dd.MM.yyyy;HH:mm:ss.fff;info", and a null row yields an empty string.
			string date = ((DateTime)obj.GetExpandoValue(dateColumnName)).ToString("dd.MM.yyyy");
			string timeOfDay = ((DateTime)obj.GetExpandoValue(timeColumnName)).ToString("HH:mm:ss.fff");
			string info = obj.GetExpandoValue(infoColumnName).ToString();

			result = date + ";" + timeOfDay + ";" + info;
			return result;
		}

		private void FitColumns_Click(object sender, RoutedEventArgs e)
		{
			ExecuteBestFitAndScrollToBottom();
		}

		private void ExecuteBestFitAndScrollToBottom()
		{
			// With a null grid the lifted comparison is false, so nothing runs; the same holds
			// when no rows are visible.
			if( HistoryGrid?.VisibleRowCount > 0)
            {
                var tableView = HistoryGrid.View as TableView;  
                if (tableView != null)
                {
                    // Best-fit is queued on the dispatcher, and the scroll waits for its
                    // completion so that it works on the fitted layout.
                    this.Dispatcher.InvokeAsync(() => tableView.BestFitColumns() ).Completed += OnBestFitCompleted ;
		        }
		    }
		}
    
        private void OnBestFitCompleted(object sender, EventArgs e)
        {
            (sender as DispatcherOperation).Completed -= OnBestFitCompleted;
            ScrollToLastOrSelectedRow(HistoryGrid);
        }
	}
}
