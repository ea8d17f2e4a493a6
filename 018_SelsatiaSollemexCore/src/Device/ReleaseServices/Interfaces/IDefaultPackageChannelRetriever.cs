/*
 * Given a channel model, returns the package channel model that this contract treats as that
 * channel's default.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices.Interfaces
{
    internal interface IDefaultPackageChannelRetriever
    {
        IPackageChannelModel GetPackageModel(IChannelModel releaseMe);
    }
}
