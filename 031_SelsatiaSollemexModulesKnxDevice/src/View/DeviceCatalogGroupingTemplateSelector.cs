/*
 * Picks AlarmTemplate for catalog grouping items whose system type is Alarm. Every other item,
 * including items of other types and null, gets GenericTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
    public class DeviceCatalogGroupingTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GenericTemplate { get; set; }
        public DataTemplate AlarmTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The pattern match runs first, so SystemType is read only for grouping items.
            if (item is ICatalogGroupingItemViewModel catalogGroupingItemViewModel && catalogGroupingItemViewModel.SystemType.Equals(SystemTypeEnum.Alarm))
            {
                return AlarmTemplate;
            }
            return GenericTemplate;
        }
    }
}
