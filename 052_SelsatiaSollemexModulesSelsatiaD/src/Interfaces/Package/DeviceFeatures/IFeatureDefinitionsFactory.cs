using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures
{
    /// <summary>
    ///     The device feature definition factory contract.
    /// </summary>
    public interface IFeatureDefinitionsFactory
    {
        /// <summary>
        ///     Creates the device feature definitions.
        /// </summary>
        /// <param name="packageId">The identifier of the package containing the definitions.</param>
        /// <param name="rawChannelMappingDefinitions">the raw channel mapping definition to use as an additional base if known.</param>
        /// <param name="rawFeaturesDefinitions">The device feature definitions in their raw format.</param>
        /// <returns>The device feature definitions.</returns>
        IPackageFeatureDefinitions Create(string packageId, Lazy<IRawChannelMappingDefinitions[]> rawChannelMappingDefinitions, params IRawFeatureDefinitions[] rawFeaturesDefinitions);
    }
}
