/*
 * Maps catalog item view models to a DataTemplate by interface, checking in a fixed order and
 * returning the first match. Items that match none of them, including null, get null, and WPF then
 * falls back to its default handling.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    public class DeviceCatalogItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeviceTemplate { get; set; }
        public DataTemplate GenericComponentTemplate { get; set; }
        public DataTemplate GenericSubComponentTemplate { get; set; }
        public DataTemplate AlarmComponentTemplate { get; set; }
        public DataTemplate DiscoveredAlarmComponentTemplate { get; set; }
        public DataTemplate FunctionTemplate { get; set; }
        public DataTemplate ExpanderGroupingTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Order matters: an item that implements several of these interfaces gets the earliest
            // template. For example, an item that is both a device catalog item and a function
            // gets DeviceTemplate.
            if (item is IDeviceCatalogItemViewModel)
            {
                return DeviceTemplate;
            }

            if (item is IDeviceGenericComponentViewModel)
            {
                return GenericComponentTemplate;
            }

            if (item is IDeviceSubComponentViewModel)
            {
                return GenericSubComponentTemplate;
            }

            if (item is IDeviceAlarmComponentViewModel)
            {
                return AlarmComponentTemplate;
            }

            if (item is IDiscoveredAlarmComponentViewModel)
            {
                return DiscoveredAlarmComponentTemplate;
            }

            if (item is IDeviceFunctionViewModel)
            {
                return FunctionTemplate;
            }

            // Checked last, so only items that match none of the earlier interfaces get
            // ExpanderGroupingTemplate.
            if (item is ICatalogExpanderItemViewModel)
            {
                return ExpanderGroupingTemplate;
            }
            return null;
        }
    }
}
