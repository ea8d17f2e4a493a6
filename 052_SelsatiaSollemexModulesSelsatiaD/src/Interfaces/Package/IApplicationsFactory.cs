/*
 * Converts a raw applications model into the package applications model in a single Create call.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IApplicationsFactory
    {
        PackageApplicationsModel Create(RawApplicationsModel apllicationsModel);
    }
}
