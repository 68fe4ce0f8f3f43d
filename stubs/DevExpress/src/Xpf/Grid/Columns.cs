// Stand-in for the DevExpress WPF grid columns (DevExpress.Xpf.Grid): a column shows the row member named by
// FieldName as a WPF DataGrid text column; the editor settings give its display format, wrapping,
// alignment and (image combo box) its editor; a cell template or selector shows the cell through a
// GridCellData, as the DevExpress grid hands it to cell templates.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Grid
{
    public class ColumnBase : DataGridTextColumn
    {
        string fieldName;
        BaseEditSettings editSettings;
        HorizontalAlignment headerAlignment = HorizontalAlignment.Stretch;

        public string FieldName
        {
            get => fieldName;
            set { fieldName = value; UpdateDisplay(); }
        }

        public bool AllowEditing
        {
            get => !IsReadOnly;
            set => IsReadOnly = !value;
        }

        public BaseEditSettings EditSettings
        {
            get => editSettings;
            set { editSettings = value; UpdateDisplay(); }
        }

        public HorizontalAlignment HorizontalHeaderContentAlignment
        {
            get => headerAlignment;
            set
            {
                headerAlignment = value;
                var style = new Style(typeof(DataGridColumnHeader));
                style.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, value));
                HeaderStyle = style;
            }
        }

        /// <summary>Grouping position of the column; -1 leaves the rows ungrouped by it.</summary>
        public int GroupIndex { get; set; } = -1;

        public bool RoundDateTimeForColumnFilter { get; set; } = true;
        public DataTemplate CustomColumnFilterPopupTemplate { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplateSelector CellTemplateSelector { get; set; }

        /// <summary>
        /// Rebuilds the cell binding and style from FieldName and the editor settings; a new binding
        /// makes the grid rebuild the cells it already shows.
        /// </summary>
        void UpdateDisplay()
        {
            var binding = new Binding(fieldName ?? "");
            var textSettings = editSettings as TextEditSettings;
            if (textSettings != null && textSettings.MaskUseAsDisplayFormat && !string.IsNullOrEmpty(textSettings.Mask))
                binding.StringFormat = textSettings.Mask.Contains("{") ? textSettings.Mask : "{0:" + textSettings.Mask + "}";
            var style = new Style(typeof(TextBlock));
            if (textSettings != null)
                style.Setters.Add(new Setter(TextBlock.TextWrappingProperty, textSettings.TextWrapping));
            switch (editSettings?.HorizontalContentAlignment ?? EditSettingsHorizontalAlignment.Default)
            {
                case EditSettingsHorizontalAlignment.Left: style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Left)); break;
                case EditSettingsHorizontalAlignment.Center: style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center)); break;
                case EditSettingsHorizontalAlignment.Right: style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right)); break;
            }
            ElementStyle = style;
            if (fieldName != null)
                Binding = binding;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate == null && CellTemplateSelector == null)
                return base.GenerateElement(cell, dataItem);
            return new ContentPresenter
            {
                Content = new EditGridCellData(dataItem, fieldName),
                ContentTemplate = CellTemplate,
                ContentTemplateSelector = new ValueTemplateFallback(CellTemplateSelector)
            };
        }

        /// <summary>Where the selector picks no template, the cell shows its value as text.</summary>
        class ValueTemplateFallback : DataTemplateSelector
        {
            static readonly DataTemplate valueTemplate = CreateValueTemplate();
            readonly DataTemplateSelector selector;

            public ValueTemplateFallback(DataTemplateSelector selector) { this.selector = selector; }

            public override DataTemplate SelectTemplate(object item, DependencyObject container)
                => selector?.SelectTemplate(item, container) ?? valueTemplate;

            static DataTemplate CreateValueTemplate()
            {
                var text = new FrameworkElementFactory(typeof(TextBlock));
                text.SetBinding(TextBlock.TextProperty, new Binding(nameof(GridCellData.Value)));
                return new DataTemplate { VisualTree = text };
            }
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var comboSettings = editSettings as ImageComboBoxEditSettings;
            if (comboSettings == null)
                return base.GenerateEditingElement(cell, dataItem);
            var comboBox = new ComboBox { ItemsSource = comboSettings.Items, DisplayMemberPath = "DisplayValue", SelectedValuePath = "EditValue" };
            comboBox.SetBinding(Selector.SelectedValueProperty, new Binding(fieldName) { Mode = BindingMode.TwoWay });
            return comboBox;
        }
    }

    public class GridColumn : ColumnBase
    {
    }

    public class TreeListColumn : ColumnBase
    {
    }

    public class RowData
    {
        public RowData(object row) { Row = row; }
        public object Row { get; }
    }

    /// <summary>
    /// What a cell template sees: the row, and Value bound two-way to the row member of the column.
    /// </summary>
    public class GridCellData : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(GridCellData));

        public GridCellData(object row, string fieldName)
        {
            RowData = new RowData(row);
            if (!string.IsNullOrEmpty(fieldName))
                BindingOperations.SetBinding(this, ValueProperty, new Binding(fieldName) { Source = row, Mode = BindingMode.TwoWay });
        }

        public object Row => RowData.Row;
        public RowData RowData { get; }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }

    public class EditGridCellData : GridCellData
    {
        public EditGridCellData(object row, string fieldName) : base(row, fieldName) { }
    }

    /// <summary>
    /// The member a column is generated for, handed to GridControl.ColumnGeneratorTemplateSelector.
    /// </summary>
    public class ColumnGeneratorItemContext
    {
        public ColumnGeneratorItemContext(PropertyDescriptor propertyDescriptor) { PropertyDescriptor = propertyDescriptor; }
        public PropertyDescriptor PropertyDescriptor { get; }
    }
}
