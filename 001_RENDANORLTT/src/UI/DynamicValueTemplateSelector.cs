/*
 * Returns the boolean editor template for a DevExpress grid cell whose value is a bool, or the
 * text "true" or "false" in any casing. Every other cell gets null, so the grid falls back to its
 * default template.
 */
#region usings

using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
#endregion

namespace RENDANOR.LTT.UI
{
    public class DynamicValueTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Direct cast: an item that is not GridCellData throws InvalidCastException.
            var itemAsDataRow = (GridCellData)item;

            if (itemAsDataRow.Value is bool)
            {
                return (DataTemplate)((FrameworkElement)container).FindResource("booleanEditor");
            }

            // Any value that is neither bool nor string yields null here.
            var value =  itemAsDataRow.Value as string;
            if (value != null && (value.Equals("true", StringComparison.InvariantCultureIgnoreCase) || value.Equals("false", StringComparison.InvariantCultureIgnoreCase)))
            {
                return (DataTemplate)((FrameworkElement)container).FindResource("booleanEditor");
            }

            return null;
        }
    }
}
