/*
 * Chooses the WPF tree template for each discovered device: items implementing the alarm device
 * view model interface get AlarmDeviceTemplate, and all others get DeviceTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    public class DiscoveredDeviceTemplateSelector : DataTemplateSelector
    {
        public HierarchicalDataTemplate AlarmDeviceTemplate { get; set; }
        public HierarchicalDataTemplate DeviceTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item fails this type test, so it also receives DeviceTemplate.
            if (item is IDiscoveredAlarmDeviceViewModel)
            {
                return AlarmDeviceTemplate;
            }
            return DeviceTemplate;
        }
    }
}
