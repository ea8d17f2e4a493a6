/*
 * Chooses a tool tip resource from the application resources by the bound object's runtime type,
 * in one direction only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
    public class ToolTipSelectorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the simple type name is compared, so namespaces and base types play no part.
            // Every other type gets the container tool tip, and a missing key makes FindResource
            // throw.
            string typeName = value.GetType().Name;

            if (typeName == "DeviceComponentViewModel")
            {
                return Application.Current.FindResource("TreeViewKnxDevicesTemplateChannelToolTip");
            }
            else
            {
                return Application.Current.FindResource("TreeViewKnxDevicesTemplateContainerTemplateToolTip");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
