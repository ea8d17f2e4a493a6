/*
 * Reinitializer that resets a released channel's name to the name the package defines for that
 * channel, looked up through the localization service.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices
{
    internal class ReInitializeChannel : IReInitializer
    {
        private readonly ILocalizationService packageDeviceService;

        public ReInitializeChannel(ILocalizationService packageDeviceService)
        {
            this.packageDeviceService = packageDeviceService;
        }

        public void SetDefaults(IChannelModel channel)
        {
            var packageChannelModel = this.packageDeviceService.GetPackageChannelModel(channel, true);
            // Overwrites whatever name the channel had with the package channel name.
            channel.EntityName = packageChannelModel.Name;
        }
    }
}
