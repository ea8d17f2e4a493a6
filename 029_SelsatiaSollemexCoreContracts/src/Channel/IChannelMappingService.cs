/*
 * Creates, looks up and deletes channel mappings between device channels and channelviews, with
 * each operation taking the repository it works against. GetAssociatedChannels goes from a mapping
 * back to its channels.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public interface IChannelMappingService
    {
        /// <summary>
        /// Links a channelview to a device channel, using the supported cross-device feature
        /// result.
        /// </summary>
        IChannelMappingModel Create(IChannelviewModel channelview, IChannelModel deviceChannel, ICrossDeviceFeatureResult supportedFeatureResult, IRepository repository);
        
        /// <summary>
        /// Overload without a channelview, starting from the device channel alone.
        /// </summary>
        IChannelMappingModel Create(IChannelModel deviceChannel, ICrossDeviceFeatureResult supportedFeatureResult, IRepository repository);

        void Delete(IChannelMappingModel channelMapping, IRepository repository);

        void DeleteChannelMappingIfUnconnected(IChannelMappingModel channelMapping, IRepository repository);

        /// <summary>
        /// Both arguments default to null, so callers may omit the repository and the channel or
        /// channelview filter.
        /// </summary>
        IObservableCollection<IChannelMappingModel> GetChannelMappings(IRepository repository = null, IServiceObject channelOrChannelview = null);

        IObservableCollection<IChannelModel> GetAssociatedChannels(IChannelMappingModel channelMapping);
    }
}
