/*
 * Builds package component models for a package from raw component models, the raw device
 * definition and the package definitions, and returns the results as key-value pairs grouped under
 * string keys.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentsFactory
    {
        IEnumerable<KeyValuePair<string, IEnumerable<IPackageComponentModel>>> Create(string packageId, IEnumerable<RawComponentsModel> rawComponentModels, RawDeviceDefinitionModel rawDeviceModel, PackageDefinitionsModel definitions);
    }
}
