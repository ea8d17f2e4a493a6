/*
 * Converts a raw versions model into the package versions model in a single Create call.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IVersionsFactory
    {
        PackageVersionsModel Create(RawVersionsModel versionsRawModel);
    }
}
