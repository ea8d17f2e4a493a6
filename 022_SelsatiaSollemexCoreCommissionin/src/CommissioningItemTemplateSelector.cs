/*
 * Chooses the WPF data template for each commissioning list item by testing which view-model
 * interface it implements, and falls back to the plain item template.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System.Windows;
    using System.Windows.Controls;
    using Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces;
    using Selsatia.Sollemex.Core.Commissioning.Interfaces;

    public class CommissioningItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CommissionigItem { get; set; }
        public DataTemplate ConfigurableCommissioningItem { get; set; }
        public DataTemplate ConfigurableCommissioningComponent { get; set; }
        public DataTemplate DualTecConfigurableCommissioningComponent { get; set; }
        public DataTemplate DualTecConfigurableCommissioningItem { get; set; }

        /// <summary>
        /// The checks run in order and the first match wins. An item that implements both a DualTec
        /// interface and a plain configurable interface gets the DualTec template, so reordering
        /// the checks changes what is shown.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is IDualTecConfigurableCommissioningItemViewModel)
            {
                return this.DualTecConfigurableCommissioningItem;
            }
            
            if (item is IDualTecConfigurableCommissioningComponentViewModel)
            {
                return this.DualTecConfigurableCommissioningComponent;
            }
            
            if (item is IConfigurableCommissioningItemViewModel)
            {
                return this.ConfigurableCommissioningItem;
            }
            
            if (item is IConfigurableCommissioningComponentViewModel)
            {
                return this.ConfigurableCommissioningComponent;
            }

            // Every other object, including null, gets this template; if the property was never
            // set, null is returned.
            return this.CommissionigItem;
        }
    }
}
