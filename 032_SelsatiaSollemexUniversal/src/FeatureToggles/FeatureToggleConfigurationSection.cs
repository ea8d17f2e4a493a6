/*
 * The config section that holds the strict flag and the feature entries.
 */
using System;
using System.Configuration;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    public class FeatureToggleConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Strict mode defaults to off when the attribute is missing.
        /// </summary>
        [ConfigurationProperty("isStrict", IsRequired = false, DefaultValue = false)]
        public bool IsStrict
        {
            get => Convert.ToBoolean(this["isStrict"]);
            set => this["isStrict"] = value;
        }

        /// <summary>
        /// The feature entries sit directly inside the section element, with no wrapper element.
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public FeatureCollection Features => (FeatureCollection)this[string.Empty];
    }
}
