/*
 * Resets every data point the repository lists as a child of the channel: disables and hides it,
 * sets its read and write group addresses to 0, empties its listener addresses and both data type
 * strings, and turns off KNX integration for device data points. Each point is passed to Update
 * right after it is reset; SaveChanges is not called here.
 */
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Device.ReleaseServices.Interfaces;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices
{
    internal class ReleaseDatapointsService : IReleaseDatapointsService
    {
        public void Release(IChannelModel channel, IRepository repository)
        {
            repository.GetChildCollection<IDataPointModel>(channel).ForEach(model =>
                                                                     {
                                                                         model.Enabled = model.Visible =
                                                                             false;
                                                                         model.ReadGroupAddress =
                                                                         model.WriteGroupAddress =
                                                                             0;
                                                                         // The listener collection may be null and is only
                                                                         // cleared when present.
                                                                         model.ListenerGroupAddressCollection
                                                                             ?.Clear();
                                                                         model.DataTypeKnx =
                                                                         model.DataTypeKnxString =
                                                                             string.Empty;
                                                                         // KnxIntegration lives only on
                                                                         // IDeviceDataPointModel, so it is reset through a
                                                                         // pattern match and other data points skip it.
                                                                         if (model is
                                                                             IDeviceDataPointModel
                                                                                 dataPointModel
                                                                            )
                                                                         {
                                                                             dataPointModel.KnxIntegration =
                                                                                 false;
                                                                         }

                                                                         // Updating inside the loop means an exception
                                                                         // partway leaves the earlier points already reset
                                                                         // and updated.
                                                                         repository.Update(model);
                                                                     });
        }
    }
}
