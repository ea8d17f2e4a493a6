/*
 * Holds the description of an alarm component: icon, channels, ordering, catalog and commissioning
 * flags, system type, tags, type code and a map of setting strings. Most setters are internal, so
 * most values are filled in from within this assembly. GetChannel filters the channels by type
 * URN. GetComponentProperty reads a setting back as a typed value by converting its stored string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    /// <summary>
    /// The package alarm component model.
    /// </summary>
    public class PackageAlarmComponentModel : PackageModelBase, IPackageAlarmComponentModel
    {
        /// <summary>
        /// Setting menu properties for components.
        /// Possible properties: AlarmSystem_Components_AlarmSystem_Components_SettingsTitle, AlarmSystem_Components_AlarmSystem_Components_SettingText, and label
        /// </summary>
        private IDictionary<string, string> settingProperties;

        /// <inheritdoc />
        public string DefaultIcon { get; internal set; }

        /// <inheritdoc />
        public IEnumerable<IPackageChannelModel> Channels { get; internal set; }

        /// <inheritdoc />
        public IPackageComponentOrder Order { get; internal set; }

        /// <inheritdoc />
        public bool ShowInCatalog { get; internal set; }

        /// <inheritdoc />
        public bool ResetOnObvobexCommisioning { get; internal set; }

        /// <inheritdoc />
        public SystemTypeEnum SystemType { get; internal set; }

        /// <inheritdoc />
        public IEnumerable<string> Tags { get; set; } = new List<string>();

        /// <inheritdoc />
        public string TypeCode { get; internal set; }

        /// <inheritdoc />
        public IDictionary<string, string> SettingProperties
        {
            // Write-only. The map is read only by GetComponentProperty, so it must be assigned
            // before that method is called.
            set => this.settingProperties = value;
        }

        /// <inheritdoc />
        public IEnumerable<IPackageChannelModel> GetChannel(string urn)
        {
            // The filter runs lazily, each time the result is enumerated, so it reflects whatever
            // Channels holds then. It yields an empty sequence when no channel has a matching
            // TypeUrn, and throws if Channels is null.
            return this.Channels.Where(ch => ch.TypeUrn == urn);
        }

        /// <inheritdoc />
        public T GetComponentProperty<T>(string key)
        {
            // A missing key gives default(T) and raises no error: null for strings, 0 for int,
            // false for bool.
            if (!this.settingProperties.ContainsKey(key))
            {
                return default(T);
            }

            // Invariant culture makes parsing independent of machine locale, so "1.5" with
            // T=double gives 1.5 everywhere, and "42" with T=int gives 42. A string that cannot be
            // converted to T makes ChangeType throw.
            return (T)System.Convert.ChangeType(this.settingProperties[key], typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
