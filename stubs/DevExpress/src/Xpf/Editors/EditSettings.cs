// Stand-in for the DevExpress WPF editor settings (DevExpress.Xpf.Editors.Settings) that grid columns
// take: how a column shows its value (mask as display format, wrapping, alignment) and, for the image
// combo box, the choices its editor offers.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Editors.Settings
{
    public enum EditSettingsHorizontalAlignment { Default, Left, Center, Right, Stretch }

    public class BaseEditSettings : DependencyObject
    {
        public EditSettingsHorizontalAlignment HorizontalContentAlignment { get; set; }
        public BaseEditStyleSettings StyleSettings { get; set; }
    }

    public class TextEditSettings : BaseEditSettings
    {
        public TextWrapping TextWrapping { get; set; }
        public MaskType MaskType { get; set; }
        public bool MaskUseAsDisplayFormat { get; set; }
        public string Mask { get; set; }
    }

    public class DateEditSettings : TextEditSettings
    {
    }

    public class ImageComboBoxEditSettings : BaseEditSettings
    {
        public ObservableCollection<ImageComboBoxEditItem> Items { get; } = new ObservableCollection<ImageComboBoxEditItem>();
    }

    /// <summary>
    /// One choice of the image combo box: the value written to the row, the text and the image shown.
    /// </summary>
    public class ImageComboBoxEditItem : DependencyObject
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(ImageComboBoxEditItem));

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public object DisplayValue { get; set; }
        public ImageSource Image { get; set; }
        public Thickness ImageMargin { get; set; }

        public override string ToString() => DisplayValue?.ToString() ?? "";
    }
}

namespace DevExpress.Xpf.Editors
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, TimeSpan }

    public class BaseEditStyleSettings
    {
    }

    /// <summary>
    /// Date editor look with a time picker; the stand-in's date columns edit as text, so it adds nothing.
    /// </summary>
    public class DateEditTimePickerStyleSettings : BaseEditStyleSettings
    {
    }

    /// <summary>
    /// Check box editor whose EditValue is the check state.
    /// </summary>
    public class CheckEdit : System.Windows.Controls.CheckBox
    {
        public object EditValue
        {
            get => IsChecked;
            set => IsChecked = value as bool?;
        }
    }
}
