using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Gives the dual-technology information of device packages.
    /// </summary>
    public interface IDualTecPackageInformationProvider
    {
        IEnumerable<IPackageDualTecMapping> GetActuatorMappings(string packageId, string functionUrn, string functionId, string channelTypeUrn, string sensorChannelUrn, string sensorStyleUrn);
    }
}
