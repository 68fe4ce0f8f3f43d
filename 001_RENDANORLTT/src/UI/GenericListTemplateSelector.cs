/*
 * Reads the item's ButtonTemplate string property by reflection and returns the resource with that
 * key, looked up from the container.
 */
#region usings

using System.Windows;
using System.Windows.Controls;
using RENDANOR.LTT.Model.EF;

#endregion

namespace RENDANOR.LTT.UI
{
    public class GenericListTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object vm, DependencyObject container)
        {
            var buttonTemplate = (string) vm.GetType().GetProperty("ButtonTemplate").GetValue(vm, null);
            return (DataTemplate) ((FrameworkElement) container).FindResource(buttonTemplate);
        }
    }
}
