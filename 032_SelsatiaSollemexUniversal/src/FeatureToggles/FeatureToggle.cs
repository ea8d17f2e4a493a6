/*
 * Holds the feature on/off table for the process in a single instance created on first access.
 * That instance is filled from the "features" section of the exe configuration. Lookups go through
 * the indexer, which FeatureToggleWrapper and the markup extensions read. ReloadInstance swaps in
 * a new instance built from another section.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    public class FeatureToggle
    {
        /// <summary>
        /// This static field is shared by Instance, ReloadInstance and every reader through the
        /// wrapper.
        /// </summary>
        private static FeatureToggle instance;
        private Dictionary<string, bool> features;
        private bool isStrict;

        protected FeatureToggle()
        {
            features = new Dictionary<string, bool>();

            // This reads the configuration file of the running executable. If the features section
            // is absent, the table stays empty and strict mode is off.
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var featuresConfiguration = configuration.GetSection("features") as FeatureToggleConfigurationSection;

            if (featuresConfiguration != null)
            {
                LoadConfigurationSection(featuresConfiguration);
            }
            else
            {
                isStrict = false;
            }
        }

        public static FeatureToggle Instance => instance ?? (instance = new FeatureToggle());

        /// <summary>
        /// The setter replaces the whole dictionary, including values added through the indexer.
        /// </summary>
        public Dictionary<string, bool> AllFeatures
        {
            get => features;
            set => features = value;
        }

        /// <summary>
        ///     Gets a value indicating whether a specified Feature is enabled or not.
        /// </summary>
        public bool this[string feature]
        {
            get
            {
                var enabled = true;

                // On a miss, TryGetValue writes false to enabled. An unknown feature therefore
                // reads as false when not strict, and throws when strict.
                if (features.TryGetValue(feature, out enabled) || !isStrict)
                {
                    return enabled;
                }

                throw new FeatureToggleException(String.Format(CultureInfo.InvariantCulture,
                                                               "Feature '{0}' not found in applicaiton configuration.",
                                                               feature));
            }
            set
            {
                // The setter adds unknown names, so a feature set in code also passes later strict
                // lookups.
                if (features.ContainsKey(feature))
                {
                    features[feature] = value;
                }
                else
                {
                    features.Add(feature, value);
                }
            }
        }

        internal static void ReloadInstance(FeatureToggleConfigurationSection configuration)
        {
            // The constructor loads the exe configuration first. Because loading skips names
            // already present, those entries win over the passed section, while isStrict comes
            // from the passed section.
            instance = new FeatureToggle();
            instance.LoadConfigurationSection(configuration);
        }

        private void LoadConfigurationSection(FeatureToggleConfigurationSection configuration)
        {
            isStrict = configuration.IsStrict;

            foreach (FeatureConfigurationElement ce in configuration.Features)
            {
                // Only the first entry for a name is kept.
                if (!features.ContainsKey(ce.Name))
                {
                    features.Add(ce.Name, ce.IsEnabled);
                }
            }
        }

        /// <summary>
        /// The wrapper holds no state and reads Instance on each call, so it sees an instance
        /// swapped in by ReloadInstance.
        /// </summary>
        public class FeatureToggleWrapper : IFeatureToggle
        {
            /// <summary>
            ///     Gets a value indicating whether a specified Feature is enabled or not.
            /// </summary>
            public bool this[string key] => Instance[key];
        }
    }
}
