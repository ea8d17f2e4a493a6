/*
 * Removes a deleted device's channel views that are linked to it through the ChannelViews
 * association. It works in the caller's repository and does not save, so the caller must commit
 * the changes.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using static Selsatia.Sollemex.ConfigurationServiceClient.Contracts.QualifiedNames;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class DeleteDeviceChannelviewsOperation : IDeleteDeviceChannelviewsOperation
    {
        public void DeleteChannelviews(IRepository repository, IPhysicalDeviceModel deletedDevice)
        {
            // Each associated channel view is passed to the repository's Delete. No matches
            // deletes nothing.
            repository.GetAssociatedEntities<IChannelviewModel>(deletedDevice, Universal.Types.QualifiedName.ChannelViews).ForEach(repository.Delete<IChannelviewModel>);
            //delete all channel views of the device
        }
    }
}
