/*
 * Formats where a channel is connected: the owning component's name, its physical device, its
 * first associated location, and the localized slot that contains the channel. The slot is looked
 * up in the package component model returned by the localization service, by matching the
 * channel's SlotId against slot channel ids.
 */
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Reports
{
    internal class SyriTroComponentChannelReportService : ISyriTroComponentChannelReportService
    {
        private readonly ILocalizationService localizationService;
        private readonly IRepositoryFactory repositoryFactory;

        public SyriTroComponentChannelReportService(ILocalizationService localizationService, IRepositoryFactory repositoryFactory)
        {
            this.localizationService = localizationService;
            this.repositoryFactory = repositoryFactory;
        }

        public string GetConnectedSlotAndPosition(IChannelModel channel)
        {
            using var repository = repositoryFactory.CreateRepository();

            var component = repository.GetParent<IComponentModel>(channel);
            // A channel without a parent component yields an empty string rather than a partial
            // description.
            if (component is not null)
            {
                // Result blocks until the asynchronous localization lookup completes, so this
                // method stays synchronous for its callers.
                var localizedComponent = GetLocalizedComponent(component).Result;
                var localizedSlot = GetLocalizedSlot(channel, localizedComponent);
                var location = repository.GetAssociatedEntities<ILocationModel>(component, QualifiedName.ComponentsAndTypedElementAssociation)?.FirstOrDefault();
                var device = repository.GetParent<IPhysicalDeviceModel>(component);

                // A missing device, location or slot becomes empty text in the concatenation. For
                // example, component "C1" on device "D1" with no location or slot gives "C1@D1 (),
                // ".
                return component.EntityName + "@" + device?.EntityName + " (" + location?.EntityName + "), " + localizedSlot?.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null when there is no localized component, no slot definitions or no search
        /// result. Otherwise it returns the first slot with a slot channel whose Id equals the
        /// channel's SlotId, or null if none matches.
        /// </summary>
        private IPackageSlotModelBase? GetLocalizedSlot(IChannelModel channel, IPackageComponentModel? localizedComponent)
        {
            if (localizedComponent == null)
            {
                return null;
            }

            var slotsDefinitions = localizedComponent.SlotsDefinitions;
            if (slotsDefinitions == null)
            {
                return null;
            }

            var foundSlotList = slotsDefinitions.FindSlots(slotDef =>
                slotDef.SlotChannels.Any(slotChannel => slotChannel.Id.Equals(channel.SlotId)));

            if (foundSlotList == null)
            {
                return null;
            }

            return foundSlotList.FirstOrDefault();
        }

        private async Task<IPackageComponentModel?> GetLocalizedComponent(IComponentModel componentModel)
        {
            return await localizationService.GetPackageComponentModelAsync(componentModel);
        }
    }
}
