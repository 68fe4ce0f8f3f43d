// Stand-in for the DevExpress WPF grid views (DevExpress.Xpf.Grid.TableView, TreeListView): the element that
// shows a data control's rows, here the host of the control's WPF DataGrid, so mouse and scroll events of
// the rows pass through it. Row handles, hit info, best fit, the editing gate (ShowingEditor) and the
// new-item row are worked out on that DataGrid.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public class ShowingEditorEventArgs : CancelEventArgs
    {
        public ShowingEditorEventArgs(int rowHandle) { RowHandle = rowHandle; }
        public int RowHandle { get; }
    }

    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    public class TableViewHitInfo
    {
        internal TableViewHitInfo(bool inRow, int rowHandle)
        {
            InRow = inRow;
            RowHandle = rowHandle;
        }
        public bool InRow { get; }
        public int RowHandle { get; }
    }

    public abstract class DataViewBase : ContentControl
    {
        DataControlBase dataControl;

        public DataControlBase DataControl
        {
            get => dataControl;
            internal set
            {
                dataControl = value;
                ApplySettings();
                value.Inner.BeginningEdit += (s, e) =>
                {
                    var args = new ShowingEditorEventArgs(FocusedRowHandle);
                    ShowingEditor?.Invoke(this, args);
                    e.Cancel = args.Cancel;
                };
            }
        }

        NewItemRowPosition newItemRowPosition;
        bool showIndicator = true;
        bool autoWidth;
        bool allowEditing = true;

        public NewItemRowPosition NewItemRowPosition { get => newItemRowPosition; set { newItemRowPosition = value; ApplySettings(); } }
        public bool ShowIndicator { get => showIndicator; set { showIndicator = value; ApplySettings(); } }
        public bool AutoWidth { get => autoWidth; set { autoWidth = value; ApplySettings(); } }
        public bool AllowEditing { get => allowEditing; set { allowEditing = value; ApplySettings(); } }
        public bool ShowTotalSummary { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowSearchPanel { get; set; }
        public object SearchPanelClearButtonToolTip { get; set; }

        public event ShowingEditorEventHandler ShowingEditor;

        /// <summary>Handle of the row holding the current cell; the new-item row while a new row is edited.</summary>
        public int FocusedRowHandle => dataControl?.GetRowHandle(dataControl.Inner.CurrentItem) ?? DataControlBase.InvalidRowHandle;

        public ScrollContentPresenter ScrollContentPresenter => FindChild<ScrollContentPresenter>(dataControl?.Inner);

        public int GetRowHandleByMouseEventArgs(MouseEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            var row = DataControlBase.FindAncestor<DataGridRow>(source);
            if (row != null)
                return dataControl.GetRowHandle(row.Item);
            var group = DataControlBase.FindAncestor<GroupItem>(source);
            if (group != null)
                return dataControl.GetRowHandle(dataControl.Inner.ItemContainerGenerator.ItemFromContainer(group));
            return DataControlBase.InvalidRowHandle;
        }

        public FrameworkElement GetRowElementByMouseEventArgs(MouseEventArgs e)
            => DataControlBase.FindAncestor<DataGridRow>(e.OriginalSource as DependencyObject);

        public TableViewHitInfo CalcHitInfo(DependencyObject d)
        {
            var row = DataControlBase.FindAncestor<DataGridRow>(d);
            return new TableViewHitInfo(row != null, row == null ? DataControlBase.InvalidRowHandle : dataControl.GetRowHandle(row.Item));
        }

        /// <summary>Sizes every column to its content.</summary>
        public void BestFitColumns()
        {
            foreach (var column in dataControl.Inner.Columns)
                column.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
        }

        void ApplySettings()
        {
            if (dataControl == null)
                return;
            var grid = dataControl.Inner;
            grid.CanUserAddRows = newItemRowPosition != NewItemRowPosition.None;
            grid.HeadersVisibility = showIndicator ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column;
            grid.ColumnWidth = autoWidth ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.SizeToHeader;
            grid.IsReadOnly = !allowEditing;
        }

        static T FindChild<T>(DependencyObject d) where T : DependencyObject
        {
            if (d == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
            {
                var child = VisualTreeHelper.GetChild(d, i);
                var found = child as T ?? FindChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class TableView : DataViewBase
    {
        public GridControl Grid => (GridControl)DataControl;
    }

    /// <summary>
    /// Tree view of a TreeListControl. The stand-in shows the rows as a flat list of root nodes.
    /// </summary>
    public class TreeListView : DataViewBase
    {
        readonly Dictionary<object, TreeListNode> nodes = new Dictionary<object, TreeListNode>();

        /// <summary>One root node per row shown, keeping each row's node while the row stays.</summary>
        public IList<TreeListNode> Nodes
        {
            get
            {
                var rows = DataControl?.VisibleRows() ?? new List<object>();
                foreach (var gone in nodes.Keys.Except(rows).ToList())
                    nodes.Remove(gone);
                return rows.Select(row => nodes.TryGetValue(row, out var node) ? node : nodes[row] = new TreeListNode(row)).ToList();
            }
        }
    }

    public class TreeListNode
    {
        internal TreeListNode(object content) { Content = content; }
        public object Content { get; }
        public bool IsCheckBoxEnabled { get; set; } = true;
        public IList<TreeListNode> Nodes { get; } = new List<TreeListNode>();
    }

    /// <summary>Walks the nodes depth first, children after their parent.</summary>
    public class TreeListNodeIterator
    {
        readonly Stack<TreeListNode> pending = new Stack<TreeListNode>();

        public TreeListNodeIterator(IList<TreeListNode> nodes, bool visibleOnly)
        {
            foreach (var node in nodes.Reverse())
                pending.Push(node);
        }

        public TreeListNode Current { get; private set; }

        public bool MoveNext()
        {
            if (pending.Count == 0)
                return false;
            Current = pending.Pop();
            foreach (var child in Current.Nodes.Reverse())
                pending.Push(child);
            return true;
        }
    }
}
