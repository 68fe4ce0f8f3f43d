/*
 * Picks the editor template for an operation mode parameter row from its Type text, compared
 * ignoring case. Bool rows get the checkbox template, and Enum rows get EnumTemplate only when
 * they have a Description. Everything else, including Enum rows without a Description, gets the
 * text box template.
 */
#region usings

using System;
using System.Windows;
using System.Windows.Controls;
using RENDANOR.LTT.Model.EF;

#endregion

namespace RENDANOR.LTT.UI
{
    public class OpModeParameterTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object value, DependencyObject container)
        {
            if (value == null)
            {
                return null;
            }

            // Direct cast: a non-null item of another type throws, and the Type text must be
            // non-null for the Equals calls below.
            var propertyRow = (OperationModeParameter) value;

            if (propertyRow.Type.Equals("Bool", StringComparison.InvariantCultureIgnoreCase))
            {
                return (DataTemplate) ((FrameworkElement) container).FindResource("CheckboxTemplate");
            }

            if (propertyRow.Type.Equals("Enum", StringComparison.InvariantCultureIgnoreCase) &&
                !string.IsNullOrEmpty(propertyRow.Description))
            {
                return (DataTemplate) ((FrameworkElement) container).FindResource("EnumTemplate");
            }

            return (DataTemplate) ((FrameworkElement) container).FindResource("TextBoxTemplate");
        }
    }
}
