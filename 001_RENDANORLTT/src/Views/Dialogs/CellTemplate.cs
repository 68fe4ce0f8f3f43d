/*
 * Chooses the display template for a grid cell from the comparison status of the HashItem in that
 * cell's row. The four template properties are set by whoever declares this selector, and one is
 * returned per status.
 */
using RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager;
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Views.Dialogs
{
    public class CellTemplate : DataTemplateSelector
    {
        public DataTemplate ValueIsTrueTemplate { get; set; }

        public DataTemplate ValueIsFalseTemplate { get; set; }

        public DataTemplate ValueIsMissingTemplate { get; set; }

        public DataTemplate ValueIsOtherTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Cells whose row is not a HashItem skip every branch and fall through to the default
            // below.
            if (item is EditGridCellData cell && cell.Row is HashItem hashItem)
            {
                if (hashItem.Status == HashResultStatus.Equal)
                {
                    return ValueIsTrueTemplate;
                } 
                else if (hashItem.Status == HashResultStatus.NotEqual)
                {
                    return ValueIsFalseTemplate;
                }
                else if (hashItem.Status == HashResultStatus.Missing)
                {
                    return ValueIsMissingTemplate;
                }
                else if (hashItem.Status == HashResultStatus.Other)
                {
                    return ValueIsOtherTemplate;
                }
            }

            // Fallback for other rows and for any status outside the four listed, so unmatched
            // cells look like a failed (NotEqual) comparison.
            return ValueIsFalseTemplate;
        }
    }

}
