/*
 * Supplies localized label and help texts for two profile temperature parameters. Each text is
 * keyed by the parameter id and the property name, and the base provider reads this map alongside
 * the resource manager exposed here.
 */
namespace Selsatia.Sollemex.Core.Parameter
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;

    using Selsatia.Sollemex.Resources;

    /// <summary>
    /// Parameter resource provider for generic parameter.
    /// </summary>
    /// <seealso cref="ParameterResourceProviderBase" />
    public class DefaultParameterResourceProvider : ParameterResourceProviderBase
    {
        /// <inheritdoc />
        protected override ResourceManager ResourceManager => Resources.ResourceManager;

        /// <inheritdoc />
        protected override IDictionary<string, string> ParameterResources { get; } =
            new[]
            {
                new
                {
                    // Keys take the form "ParameterId:PropertyName". ToDictionary throws if two
                    // entries share a key, and it does so each time an instance is constructed.
                    // The resource strings are read once per instance, when this initializer runs.
                    ParameterIdWithPropertyName = "Profile.InnerTemperature:Label",
                    Resource = Resources.Profile_InnerTemperature
                },
                new
                {
                    ParameterIdWithPropertyName = "Profile.InnerTemperature:HelpText",
                    Resource = Resources.VisuParameterHintProviderProfileInnerTemperature
                },
                new
                {
                    ParameterIdWithPropertyName = "Profile.OuterTemperature:Label",
                    Resource = Resources.Profile_OuterTemperature
                },
                new
                {
                    ParameterIdWithPropertyName = "Profile.OuterTemperature:HelpText",
                    Resource = Resources.VisuParameterHintProviderProfileOuterTemperature
                }
            }.ToDictionary(entry => entry.ParameterIdWithPropertyName, entry => entry.Resource);
    }
}
