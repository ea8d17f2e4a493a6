/*
 * Builds alarm component models for a package from the raw device definition and the raw alarm
 * component models. It also takes the package channels, in the same string-keyed shape that
 * IChannelsFactory.Create returns, and the package definitions, and returns the results as
 * string-keyed pairs.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IAlarmComponentsFactory
    {
        IEnumerable<KeyValuePair<string, IEnumerable<IPackageAlarmComponentModel>>> Create(string packageId, RawDeviceDefinitionModel rawDeviceDefinitionModel,  IEnumerable<RawAlarmComponentsModel> alarmComponentsModels, IDictionary<string, IEnumerable<IPackageChannelModel>> packageChannels, PackageDefinitionsModel packageDefinitionsModel);
    }
}
