// Stand-in for the DevExpress WPF data controls (DevExpress.Xpf.Grid.GridControl and TreeListControl): a
// WPF DataGrid shown through the control's view, with the grid members the parts use: items source,
// columns (given or generated from the items), selection, focused row, a filter in the DevExpress
// criteria form ("[Col] = 'x' OR ..."), grouping by column with collapsible groups, and row handles
// (row index; negative for group rows).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }

    public enum MultiSelectMode { None, Row, Cell, MultipleRow }

    public class ItemsSourceChangedEventArgs : EventArgs
    {
        public ItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource)
        {
            OldItemsSource = oldItemsSource;
            NewItemsSource = newItemsSource;
        }
        public object OldItemsSource { get; }
        public object NewItemsSource { get; }
    }

    public delegate void ItemsSourceChangedEventHandler(object sender, ItemsSourceChangedEventArgs e);

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public abstract class DataControlBase : ContentControl
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int NewItemRowHandle = int.MinValue + 1;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(DataControlBase),
            new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnItemsSourceChanged(e.OldValue, e.NewValue)));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(nameof(CurrentItem), typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).ScrollTo(e.NewValue)));
        public static readonly DependencyProperty FilterStringProperty = DependencyProperty.Register(nameof(FilterString), typeof(string), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).ApplyFilter()));
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(nameof(View), typeof(DataViewBase), typeof(DataControlBase),
            new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue)));
        /// <summary>A list (bound in XAML) kept equal to the rows selected in the grid.</summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems), typeof(IList), typeof(DataControlBase));
        /// <summary>Expanded state of a group row, kept on its GroupItem and bound to the group's expander.</summary>
        public static readonly DependencyProperty IsGroupExpandedProperty = DependencyProperty.RegisterAttached("IsGroupExpanded", typeof(bool), typeof(DataControlBase),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        internal readonly DataGrid Inner = new DataGrid
        {
            AutoGenerateColumns = false,
            CanUserAddRows = false,
            SelectionMode = DataGridSelectionMode.Single,
            IsSynchronizedWithCurrentItem = false
        };

        protected DataControlBase()
        {
            Columns.CollectionChanged += (s, e) => SyncColumns();
            Inner.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ItemsSource)) { Source = this, Converter = new EnumerableConverter() });
            Inner.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });
            Inner.SetBinding(DataGrid.CurrentItemProperty, new Binding(nameof(CurrentItem)) { Source = this, Mode = BindingMode.TwoWay });
            Inner.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource != Inner)
                    return;
                if (GetValue(SelectedItemsProperty) is IList bound)
                {
                    bound.Clear();
                    foreach (var item in Inner.SelectedItems)
                        if (item != CollectionView.NewItemPlaceholder)
                            bound.Add(item);
                }
                SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
            };
            Inner.PreviewKeyDown += (s, e) =>
            {
                if (!SelectAllOnCtrlA && e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
                    e.Handled = true;
            };
            ((INotifyCollectionChanged)Inner.Items).CollectionChanged += (s, e) => GenerateColumnsIfEmpty();
            var groupStyle = new GroupStyle();
            var expander = new FrameworkElementFactory(typeof(Expander));
            expander.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Name"));
            expander.SetBinding(Expander.IsExpandedProperty, new Binding { RelativeSource = RelativeSource.TemplatedParent, Path = new PropertyPath(IsGroupExpandedProperty), Mode = BindingMode.TwoWay });
            expander.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            groupStyle.ContainerStyle = new Style(typeof(GroupItem));
            groupStyle.ContainerStyle.Setters.Add(new Setter(TemplateProperty, new ControlTemplate(typeof(GroupItem)) { VisualTree = expander }));
            Inner.GroupStyle.Add(groupStyle);
        }

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        public string FilterString { get => (string)GetValue(FilterStringProperty); set => SetValue(FilterStringProperty, value); }
        public DataViewBase View { get => (DataViewBase)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
        public static bool GetIsGroupExpanded(DependencyObject d) => (bool)d.GetValue(IsGroupExpandedProperty);
        public static void SetIsGroupExpanded(DependencyObject d, bool value) => d.SetValue(IsGroupExpandedProperty, value);

        public ObservableCollection<ColumnBase> Columns { get; } = new ObservableCollection<ColumnBase>();
        /// <summary>The rows selected in the grid; changing the list changes the selection.</summary>
        public IList SelectedItems { get => Inner.SelectedItems; set => SetValue(SelectedItemsProperty, value); }
        public bool SelectAllOnCtrlA { get; set; } = true;
        /// <summary>
        /// Only kept; with this on, DevExpress reads data annotation attributes of the row type
        /// when generating columns, which this stub never does.
        /// </summary>
        public bool EnableSmartColumnsGeneration { get; set; }
        public DataTemplateSelector ColumnGeneratorTemplateSelector { get; set; }

        /// <summary>
        /// Cell and MultipleRow both give extended row selection here, and the getter then reports
        /// Row; DevExpress keeps the mode as set and selects single cells in Cell mode.
        /// </summary>
        public MultiSelectMode SelectionMode
        {
            get => Inner.SelectionMode == DataGridSelectionMode.Extended ? MultiSelectMode.Row : MultiSelectMode.None;
            set => Inner.SelectionMode = value == MultiSelectMode.None ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended;
        }

        public int VisibleRowCount => VisibleRows().Count;
        public DataController DataController => new DataController(this);

        public event ItemsSourceChangedEventHandler ItemsSourceChanged;
        public event GridSelectionChangedEventHandler SelectionChanged;
        public event RoutedEventHandler ColumnsGenerated;
        public event RoutedEventHandler FilterChanged;

        protected abstract bool AutoGenerates { get; }
        protected abstract ColumnBase CreateColumn();

        public void UnselectAll() => Inner.UnselectAll();

        public object GetRow(int rowHandle)
        {
            if (IsGroupRowHandle(rowHandle))
                return Inner.Items.Groups[-rowHandle - 1];
            var rows = VisibleRows();
            return rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;
        }

        /// <summary>
        /// Only top-level groups have handles here (-1 for the first, -2 for the next); with
        /// grouping by more than one column, DevExpress also gives nested group rows negative
        /// handles.
        /// </summary>
        public bool IsGroupRowHandle(int rowHandle)
            => rowHandle < 0 && rowHandle > NewItemRowHandle && Inner.Items.Groups != null && -rowHandle - 1 < Inner.Items.Groups.Count;

        public bool IsGroupRowExpanded(int rowHandle)
        {
            // Likewise, a group row without a container reports itself expanded.
            var item = GroupItemOf(rowHandle);
            return IsGroupRowHandle(rowHandle) && (item == null || GetIsGroupExpanded(item));
        }

        /// <summary>
        /// Only a group row that already has a container is collapsed; one without a container yet,
        /// as before the grid is shown, stays expanded, unlike DevExpress, which collapses it by
        /// handle.
        /// </summary>
        public void CollapseGroupRow(int rowHandle)
        {
            var item = GroupItemOf(rowHandle);
            if (item != null)
                SetIsGroupExpanded(item, false);
        }

        public int GetChildRowCount(int rowHandle)
            => IsGroupRowHandle(rowHandle) ? ((CollectionViewGroup)GetRow(rowHandle)).ItemCount : 0;

        public int GetChildRowHandle(int rowHandle, int childIndex)
            => GetRowHandle(((CollectionViewGroup)GetRow(rowHandle)).Items[childIndex]);

        internal int GetRowHandle(object row)
        {
            if (row == null)
                return InvalidRowHandle;
            if (row == CollectionView.NewItemPlaceholder || (Inner.Items is IEditableCollectionView edit && edit.IsAddingNew && edit.CurrentAddItem == row))
                return NewItemRowHandle;
            if (row is CollectionViewGroup group)
                return -Inner.Items.Groups.IndexOf(group) - 1;
            int index = VisibleRows().IndexOf(row);
            return index < 0 ? InvalidRowHandle : index;
        }

        GroupItem GroupItemOf(int rowHandle)
            => IsGroupRowHandle(rowHandle) ? Inner.ItemContainerGenerator.ContainerFromItem(GetRow(rowHandle)) as GroupItem : null;

        internal List<object> VisibleRows()
            => Inner.Items.Cast<object>().Where(x => x != CollectionView.NewItemPlaceholder).ToList();

        void OnViewChanged(DataViewBase oldView, DataViewBase newView)
        {
            if (oldView != null)
                oldView.Content = null;
            if (newView != null)
            {
                newView.DataControl = this;
                newView.Content = Inner;
            }
            Content = newView;
        }

        void OnItemsSourceChanged(object oldValue, object newValue)
        {
            GenerateColumnsIfEmpty();
            ItemsSourceChanged?.Invoke(this, new ItemsSourceChangedEventArgs(oldValue, newValue));
        }

        /// <summary>
        /// Unless generation is off, a grid without columns gets a column for each member of the rows (the typed list's properties, the members
        /// of a dynamic row, or the row type's properties) once the rows are there.
        /// </summary>
        void GenerateColumnsIfEmpty()
        {
            if (!AutoGenerates || Columns.Count > 0)
                return;
            IEnumerable<PropertyDescriptor> properties;
            object first = VisibleRows().FirstOrDefault();
            if (ItemsSource is ITypedList typedList)
                properties = typedList.GetItemProperties(null).Cast<PropertyDescriptor>();
            else if (first is IDictionary<string, object> members)
                properties = members.Keys.Select(k => (PropertyDescriptor)new MemberDescriptor(k));
            else if (first != null)
                properties = TypeDescriptor.GetProperties(first).Cast<PropertyDescriptor>();
            else
                return;
            foreach (var property in properties.ToList())
            {
                var column = ColumnGeneratorTemplateSelector?.SelectTemplate(new ColumnGeneratorItemContext(property), this)?.LoadContent() as ColumnBase ?? CreateColumn();
                column.FieldName = property.Name;
                if (column.Header == null)
                    column.Header = property.Name;
                Columns.Add(column);
            }
            if (Columns.Count > 0)
                ColumnsGenerated?.Invoke(this, new RoutedEventArgs());
        }

        void SyncColumns()
        {
            Inner.Columns.Clear();
            foreach (var column in Columns)
                Inner.Columns.Add(column);
            var groupFields = Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).Select(c => c.FieldName).ToList();
            if (!Inner.Items.GroupDescriptions.Select(g => ((PropertyGroupDescription)g).PropertyName).SequenceEqual(groupFields))
            {
                Inner.Items.GroupDescriptions.Clear();
                foreach (var field in groupFields)
                    Inner.Items.GroupDescriptions.Add(new PropertyGroupDescription(field));
            }
        }

        void ApplyFilter()
        {
            var filter = CriteriaFilter.Parse(FilterString);
            Inner.Items.Filter = filter == null ? null : new Predicate<object>(row => row == CollectionView.NewItemPlaceholder || filter(row));
            FilterChanged?.Invoke(this, new RoutedEventArgs());
        }

        void ScrollTo(object item)
        {
            if (item != null && Inner.Items.Contains(item))
                Inner.ScrollIntoView(item);
        }

        internal static T FindAncestor<T>(DependencyObject d) where T : DependencyObject
        {
            while (d != null && !(d is T))
                d = d is Visual || d is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            return (T)d;
        }

        class EnumerableConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value as IEnumerable;
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value;
        }

        /// <summary>A member of a dynamic row, named for column generation.</summary>
        class MemberDescriptor : PropertyDescriptor
        {
            public MemberDescriptor(string name) : base(name, null) { }
            public override Type ComponentType => typeof(IDictionary<string, object>);
            public override bool IsReadOnly => false;
            public override Type PropertyType => typeof(object);
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => ((IDictionary<string, object>)component)[Name];
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => ((IDictionary<string, object>)component)[Name] = value;
            public override bool ShouldSerializeValue(object component) => false;
        }
    }

    public class GridControl : DataControlBase
    {
        public GridControl() { View = new TableView(); }

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
        /// <summary>
        /// Any mode but None generates once, and only into an empty Columns; DevExpress treats
        /// AddNew, KeepOld and RemoveOld differently when columns already exist or the items source
        /// changes.
        /// </summary>
        protected override bool AutoGenerates => AutoGenerateColumns != AutoGenerateColumnsMode.None;
        protected override ColumnBase CreateColumn() => new GridColumn();
    }

    public class TreeListControl : DataControlBase
    {
        public TreeListControl() { View = new TreeListView(); }

        public bool AutoPopulateColumns { get; set; }
        protected override bool AutoGenerates => AutoPopulateColumns;
        protected override ColumnBase CreateColumn() => new TreeListColumn();
    }

    /// <summary>The rows the grid shows, after filter and sort.</summary>
    public class DataController
    {
        readonly DataControlBase control;
        internal DataController(DataControlBase control) { this.control = control; }
        public IList GetAllFilteredAndSortedRows() => control.VisibleRows();
    }
}
