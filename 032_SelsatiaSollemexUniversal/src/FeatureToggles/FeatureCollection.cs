/*
 * Defines how the config system reads the list of feature elements: their element name, how a new
 * one is made, and their key.
 */
using System.Configuration;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    public class FeatureCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// BasicMap lets the entries appear directly as feature elements, without add, remove or
        /// clear tags.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType => ConfigurationElementCollectionType.BasicMap;

        protected override string ElementName => "feature";

        protected override ConfigurationElement CreateNewElement()
        {
            return new FeatureConfigurationElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Each entry is keyed by its name attribute.
            return ((FeatureConfigurationElement)element).Name;
        }
    }
}
