/*
 * Chooses a template for each generated grid column by its bound property name: the "Description"
 * column gets the labels template and every other column gets the data template.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace RENDANOR.LTT.Views.Dialogs
{
    public class ColumnTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StationHeaderLabelsTemplate { get; set; }
        public DataTemplate StationHeaderDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var columnGeneratorItemContext = item as ColumnGeneratorItemContext;

            var columnName = columnGeneratorItemContext.PropertyDescriptor.Name;
            
            // The comparison is ordinal and case-sensitive, so "description" gets the data
            // template.
            var dataTemplate = columnName.Equals("Description") ? StationHeaderLabelsTemplate : StationHeaderDataTemplate;
            
            return dataTemplate;
        }
    }
}
