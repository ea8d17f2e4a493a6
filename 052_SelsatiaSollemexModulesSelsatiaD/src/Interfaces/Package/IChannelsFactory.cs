/*
 * Builds a package's channel models from its raw device definition and package definitions,
 * returning lists keyed by string; IAlarmComponentsFactory and IFunctionsFactory take this
 * dictionary as their channel input.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IChannelsFactory
    {
        IDictionary<string, IEnumerable<IPackageChannelModel>> Create(string packageId, RawDeviceDefinitionModel deviceDefinitionRawModel, PackageDefinitionsModel packageDefinitionsModel);
    }
}
