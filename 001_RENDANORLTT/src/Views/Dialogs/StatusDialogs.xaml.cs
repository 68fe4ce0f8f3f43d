/*
 * Code-behind for several dialog windows built on CustomWindowControl, most of them only loading
 * their markup. GenericListView and ErrorConfigView keep grid selections from being lost when a
 * button is clicked: MouseEnter on a button records the selected rows, and while the pointer stays
 * over it, every SelectionChanged event puts those rows back. LimitConfigView handles edit focus,
 * a default name and Down-arrow movement from a nested limits grid into the enclosing signals
 * grid. ModulConfigView consumes combo-box wheel scrolling and writes checkbox states back as
 * "True"/"False" text. ButtonTemplateSelector picks a cell template from a row's IsStationRunning
 * flag.
 */
using DevExpress.Xpf.Editors;
using RENDANOR.LTT.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RENDANOR.LTT.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for GenericListView.xaml
    /// </summary>
    public partial class GenericListView : CustomWindowControl
    {
        /// <summary>
        /// Set by Button_MouseEnter and cleared by Button_MouseLeave; the two SelectionChanged
        /// handlers restore the recorded selection only while it is true.
        /// </summary>
        private bool InButton = false;
        /// <summary>
        /// Records of the master grid's selection, split by row type and filled on button hover;
        /// MasterGrid_SelectionChanged restores them in this order: test orders, DUTs, strings.
        /// </summary>
        List<ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.TestOrder>> CurrentSelectedTestOrders = new List<ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.TestOrder>>();
        List<ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.DUT>> CurrentSelectedDuts = new List<ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.DUT>>();
        List<ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<string>> CurrentSelectedStrings = new List<ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<string>>();
        List<string> CurrentSelectedChildStrings = new List<string>();

        public GenericListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Editing is cancelled on every row except the new-item row, so existing rows stay
        /// read-only and only a row being added can be typed into.
        /// </summary>
        private void MasterGridTableView_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            e.Cancel = !(MasterGridTableView.FocusedRowHandle == DevExpress.Xpf.Grid.GridControl.NewItemRowHandle);
        }

        private void Button_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            InButton = true;
            // The records are cleared first, so rows from an earlier hover cannot come back.
            CurrentSelectedTestOrders.Clear();
            CurrentSelectedDuts.Clear();
            CurrentSelectedStrings.Clear();
            CurrentSelectedChildStrings.Clear();
            // A selected row of any other type is not recorded, so it is dropped when the
            // selection is restored.
            for (int i = 0; i < MasterGrid.SelectedItems.Count; i++)
            {
                if (MasterGrid.SelectedItems[i] is ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.TestOrder>)
                {
                    CurrentSelectedTestOrders.Add((ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.TestOrder>)MasterGrid.SelectedItems[i]);
                }
                else if (MasterGrid.SelectedItems[i] is ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.DUT>)
                {
                    CurrentSelectedDuts.Add((ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<Model.EF.DUT>)MasterGrid.SelectedItems[i]);
                }
                else if (MasterGrid.SelectedItems[i] is ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<string>)
                {
                    CurrentSelectedStrings.Add((ViewModels.Dialogs.TestStationConfig.ItemList.ItemListBase<string>)MasterGrid.SelectedItems[i]);
                }
            }

            // Only string rows of the child grid are recorded.
            foreach (var item in ChildGrid.SelectedItems)
            {
                if (item is string)
                {
                    CurrentSelectedChildStrings.Add((string)item);
                }
            }
        }

        private void Button_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            InButton = false;
        }

        private void MasterGrid_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // While the pointer is over the button, the selection is cleared and rebuilt from the
            // records. For example, if two test orders and one DUT were selected when the pointer
            // entered and the click selects a single other row, all three come back and the
            // clicked row does not stay selected. The Contains check adds each item only once.
            if (InButton)
            {
                MasterGrid.SelectedItems.Clear();
                Views.Dialogs.GenericListView genericListView = this;
                foreach (var item in CurrentSelectedTestOrders)
                {
                    if (!genericListView.MasterGrid.SelectedItems.Contains(item))
                    {
                        genericListView.MasterGrid.SelectedItems.Add(item);
                    }
                }
                foreach (var item in CurrentSelectedDuts)
                {
                    if (!genericListView.MasterGrid.SelectedItems.Contains(item))
                    {
                        genericListView.MasterGrid.SelectedItems.Add(item);
                    }
                }
                foreach (var item in CurrentSelectedStrings)
                {
                    if (!genericListView.MasterGrid.SelectedItems.Contains(item))
                    {
                        genericListView.MasterGrid.SelectedItems.Add(item);
                    }
                }
            }
        }

        private void ChildGrid_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            if (InButton)
            {
                // Same clear-and-rebuild as the master grid, using the recorded child strings.
                ChildGrid.SelectedItems.Clear();
                Views.Dialogs.GenericListView genericListView = this;
                foreach (var item in CurrentSelectedChildStrings)
                {
                    if (!genericListView.ChildGrid.SelectedItems.Contains(item))
                    {
                        genericListView.ChildGrid.SelectedItems.Add(item);
                    }
                }
            }
        }
    }

    public partial class ErrorStatisticsView : CustomWindowControl
    {
        public ErrorStatisticsView()
        {
            InitializeComponent();
        }
    }

    public partial class AboutView : CustomWindowControl
    {
        public AboutView()
        {
            InitializeComponent();
        }

        private void OpenRendanorUrl(object sender, RoutedEventArgs e)
        {
            // Opens a fixed web address in the system's default handler.
            System.Diagnostics.Process.Start(@"https://www.vendor.example");
        }
    }

    public partial class GenericMessageDialog : CustomWindowControl
    {
        public GenericMessageDialog()
        {
            InitializeComponent();
        }
    }

    public partial class LimitGeneratorView : CustomWindowControl
    {
        public LimitGeneratorView()
        {
            InitializeComponent();
        }
    }

    public partial class LimitConfigView : CustomWindowControl
    {
        public LimitConfigView()
        {
            InitializeComponent();
        }

        private void DataGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            // Which column this applies to is chosen by its current display position: column 4
            // focuses a ComboBox and column 1 a TextBox. Either one must be the first visual child
            // of the editing element; if it is not, the cast gives null and focus is not moved.
            if (e.Column.DisplayIndex == 4)
            {
                var fe = VisualTreeHelper.GetChild(e.EditingElement, 0) as ComboBox;
                if (fe != null)
                    fe.Focus();
            }
            if (e.Column.DisplayIndex == 1)
            {
                var fe = VisualTreeHelper.GetChild(e.EditingElement, 0) as TextBox;
                if (fe != null)
                    fe.Focus();
            }
        }

        private void NameTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // An empty name becomes "default" and is fully selected, so the first keystroke
            // replaces it. Text that is not empty is only selected.
            if (textBox.Text == String.Empty)
            {
                textBox.Text = "default";
                textBox.SelectAll();
            }
            else
                textBox.SelectAll();
        }

        private void LimitsGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Down arrow on the last row of a limits grid moves the enclosing signals grid to
            // its next row. For example, with 3 limits and SelectedIndex 2, and the signals grid
            // at row 0 of 5, the signals grid moves to row 1. If the signals grid is already on
            // its last row, nothing changes. The key is not marked handled.
            if (e.Key == System.Windows.Input.Key.Down)
            {
                var dataGrid = sender as DataGrid;
                if (dataGrid.SelectedIndex == dataGrid.Items.Count - 1)
                {
                    //Jelöljük meg az aktív sort
                    var signalsDataGrid = UI.WpfUiTools.FindAncestor<DataGrid>(dataGrid, "SignalsGrid");
                    if (signalsDataGrid.SelectedIndex < signalsDataGrid.Items.Count - 1)
                    {
                        // The current cell is put on the last cell of the limits grid before its
                        // selection is cleared with -1, so nothing stays selected in it once the
                        // outer row changes.
                        dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[dataGrid.Items.Count - 1], dataGrid.Columns[dataGrid.Columns.Count - 1]);
                        dataGrid.Focus();
                        dataGrid.SelectedIndex = -1;
                        signalsDataGrid.SelectedIndex++;
                    }
                }
            }
        }
    }

    public partial class ModulConfigView : CustomWindowControl
    {
        public ModulConfigView()
        {
            InitializeComponent();
        }
        private void ComboBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Marking the preview wheel event handled stops the wheel from changing a combo-box
            // value. Bubbling wheel handlers further up the tree never see the event either.
            e.Handled = true;
        }

        private void CheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            var checkEdit = sender as CheckEdit;
            if (checkEdit == null)
                return;
            // The DataContext must be an EditGridCellData whose Row is a ModuleParamConfig;
            // otherwise the cast throws.
            var row = (ViewModels.Dialogs.ModuleParamConfig)((DevExpress.Xpf.Grid.EditGridCellData)checkEdit.DataContext).Row;
            if ((checkEdit.EditValue) is bool)
            {
                // The value is only rewritten when it already reads as a boolean, in any letter
                // case. "false" becomes "True" when the box is checked, while text such as "1" is
                // left as it is.
                if (row.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase) || row.Value.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                {
                    if ((bool)checkEdit.EditValue)
                        row.Value = "True";
                    else
                        row.Value = "False";
                }
            }
        }
    }

    public partial class DataRecordingConfigView : CustomWindowControl
    {
        public DataRecordingConfigView()
        {
            InitializeComponent();
        }
    }

    public partial class ErrorConfigView : CustomWindowControl
    {
        public ErrorConfigView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Same hover-and-restore scheme as GenericListView, but for a single row type.
        /// </summary>
        bool InButton = false;
        List<ViewModels.Advanced.DutErrorViewModel> CurrentSelectedItems = new List<ViewModels.Advanced.DutErrorViewModel>();
        private void Button_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            InButton = true;
            CurrentSelectedItems.Clear();
            for (int i = 0; i < MainGrid.SelectedItems.Count; i++)
            {
                // Direct cast: every selected row must be a DutErrorViewModel, or the cast throws.
                CurrentSelectedItems.Add((ViewModels.Advanced.DutErrorViewModel)MainGrid.SelectedItems[i]);
            }
        }

        private void Button_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            InButton = false;
        }

        private void MainGrid_SelectionChanged(object sender, DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // The selection is not cleared first: recorded rows that are missing are added back,
            // and rows the click selected stay selected alongside them.
            if (InButton)
            {
                Views.Dialogs.ErrorConfigView errorConfigView = this;
                foreach (var item in CurrentSelectedItems)
                {
                    if (!errorConfigView.MainGrid.SelectedItems.Contains(item))
                    {
                        errorConfigView.MainGrid.SelectedItems.Add(item);
                    }
                }
            }
        }
    }

    public class ButtonTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StationRunningTemplate { get; set; }
        public DataTemplate StationNotRunningTemplate { get; set; }

        /// <summary>
        /// Returns null when the item is not a grid cell or its row is not a DutErrorViewModel, so
        /// this selector supplies no template. Otherwise the row's IsStationRunning chooses between
        /// the two templates set on the properties.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cellData = item as DevExpress.Xpf.Grid.EditGridCellData;

            if (cellData == null)
            {
                return null;
            }

            var rowData = cellData.RowData.Row as ViewModels.Advanced.DutErrorViewModel;

            if (rowData == null)
            {
                return null;
            }

            if (rowData.IsStationRunning)
                return StationRunningTemplate;

            return StationNotRunningTemplate;
        }
    }
}
