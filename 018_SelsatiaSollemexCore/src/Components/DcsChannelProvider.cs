/*
 * Collects the channels whose type URN is in a requested list from the DCS sub-device of a
 * physical device. It takes the first sub-device whose application types include DCS. It then
 * walks that sub-device's root components, and each root's sub-components, through the component
 * service, filtering their channels by URN.
 */
namespace Selsatia.Sollemex.Core.Components
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;

    public class DcsChannelProvider : IDcsChannelProvider
    {
        private readonly IComponentService componentService;

        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        public DcsChannelProvider(IComponentService componentService, IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.componentService = componentService;

            this.devicesCollectionProvider = devicesCollectionProvider;
        }

        public IEnumerable<IChannelModel> GetChannels(IPhysicalDeviceModel deviceModel, params string[] urns)
        {
            // Results are appended in order: each root's channels first, then the channels of its
            // sub-components.
            var matchingChannels = new List<IChannelModel>();

            // Only the first DCS sub-device is used; any further ones are ignored.
            var dcsSubDevice = this.devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(deviceModel, sd => sd.ApplicationTypes.Contains(ApplicationType.DCS)).FirstOrDefault();

            var dcsRootComponents = this.componentService.GetComponents(dcsSubDevice);
            foreach (var component in dcsRootComponents)
            {
                var compChannels = this.componentService.GetChannels(component);
                // Matching is by exact string, so calling with no URNs returns an empty result.
                this.AddMatchingChannels(matchingChannels, compChannels, urns.ToList());

                // The sub-components returned here are not themselves expanded further.
                var childComponents = this.componentService.GetSubComponents(component);
                foreach (var childComponent in childComponents)
                {
                    var childChannels = this.componentService.GetChannels(childComponent);
                    this.AddMatchingChannels(matchingChannels, childChannels, urns.ToList());
                }
            }

            return matchingChannels;
        }

        private void AddMatchingChannels(List<IChannelModel> matchingChannels, IEnumerable<IChannelModel> allChannels, List<string> urns)
        {
            // A channel is appended each time it matches, with no check for duplicates.
            matchingChannels.AddRange(allChannels.Where(c => urns.Contains(c.TypeUrn)));
        }
    }
}
