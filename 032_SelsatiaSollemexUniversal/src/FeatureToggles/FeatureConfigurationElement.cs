/*
 * One feature entry in the config file: a required name, which is also its key, and an optional
 * enabled flag.
 */
using System;
using System.Configuration;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    public class FeatureConfigurationElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get => (string)this["name"];
            set => this["name"] = value;
        }

        /// <summary>
        /// When isEnabled is left out it defaults to true, so a listed feature is on unless it is
        /// turned off explicitly.
        /// </summary>
        [ConfigurationProperty("isEnabled", IsRequired = false, DefaultValue = true)]
        public bool IsEnabled
        {
            get => Convert.ToBoolean(this["isEnabled"]);
            set => this["isEnabled"] = value;
        }
    }
}
