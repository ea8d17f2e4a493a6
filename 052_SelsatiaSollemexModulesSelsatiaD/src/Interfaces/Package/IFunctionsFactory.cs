/*
 * Builds package function models for a package from raw functions models, the package definitions
 * and the channels in the shape IChannelsFactory returns, grouped under string keys.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IFunctionsFactory
    {
        IDictionary<string, IEnumerable<IPackageFunctionModel>> Create(string packageId, IEnumerable<RawFunctionsModel> functionsRawModels, PackageDefinitionsModel definitions, IDictionary<string, IEnumerable<IPackageChannelModel>> devicesChannels);
    }
}
