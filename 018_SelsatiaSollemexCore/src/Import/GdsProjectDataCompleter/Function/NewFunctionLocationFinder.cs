/*
 * Locates building locations for imported channel views using both the import entries and the
 * repository's cached models. To find a device location it follows the view's first
 * channel-to-device association to the device entry and loads that physical device's cached model.
 * It then takes the device's first location association. To find a parent location it climbs the
 * entry hierarchy until an entry has a cached location model.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class NewFunctionLocationFinder : INewFunctionLocationFinder
    {
        private readonly IRepository repository;

        public NewFunctionLocationFinder(IRuntimeScope scope)
        {
            repository = scope.Resolve<IRepository>();
        }

        public ILocationModel GetDeviceLocation(IXmlEntry channelView, IEntityRetriever entityRetriever)
        {
            var associatedDevice = GetAssociatedDevice(channelView, entityRetriever);

            var physicalDevice = repository.GetCachedModelById<IPhysicalDeviceModel>(associatedDevice.GetEntityId());
            // FirstOrDefault yields null when the device has no location association.
            return repository.GetAssociatedEntities<ILocationModel>(physicalDevice, QualifiedName.TypedElementsAndDevicesAssociation)
                             .FirstOrDefault();
        }

        public ILocationModel GetParentLocationRecursive(IXmlEntry location, IEntityRetriever entityRetriever)
        {
            var directParent = entityRetriever.GetParentOf(location);
            var parentLocation = repository?.GetCachedModelById<ILocationModel>(directParent.GetEntityId());

            // An ancestor without a cached location model is skipped by recursing to its own
            // parent.
            if (parentLocation == null)
                return GetParentLocationRecursive(directParent, entityRetriever);
            // Reaching a System-subtype location ends the search with null, so the system level is
            // never reported as a parent. For example, entry → non-location parent → System
            // location returns null, while entry → non-system location returns that location.
            if (parentLocation.SubType == TypedElementSubTypeEnum.System)
                return null;
            return parentLocation;
        }

        private IXmlEntry GetAssociatedDevice(IXmlEntry channelView, IEntityRetriever entityRetriever)
        {
            // Only the first ChannelRelatedToDevice association is followed; any further device
            // links of the view are ignored.
            var channelToDeviceEndDevice = entityRetriever.GetAssociationsAssociatedWith(channelView, QualifiedName.ChannelRelatedToDevice)
                                                          .FirstOrDefault();
            return entityRetriever.GetAssociatedEntry(channelToDeviceEndDevice, EntityType.Device);
        }
    }
}
