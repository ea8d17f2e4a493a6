/*
 * Picks the Component style for items that are IConfigurableCommissioningComponentViewModel and
 * the Device style for every other item, including null, so one items control can show both kinds.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class ItemContainerStyleSelector : StyleSelector
    {
        public Style Device { get; set; }

        public Style Component { get; set; }

        override public Style SelectStyle(object item, DependencyObject container)
        {
            if (item is IConfigurableCommissioningComponentViewModel)
            {
                return this.Component;
            }

            return this.Device;
        }
    }
}
