/*
 * Builds the user-facing status text for an add, update, pair or channel drop and stores it for
 * reading through Message. It chooses a localized format string by what was dropped and where.
 * Location templates are named by their room-type or subtype enum member, which is then looked up
 * as a resource key. Reset clears the text.
 */
namespace Sollemex.LegacyModule.Building.ViewModel
{
    using System;
    using System.Globalization;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LegacyModule.Contracts.Building;
    using Sollemex.LegacyModule.Contracts.Properties;

    public class ActionMessage : IActionMessage
    {
        /// <summary>
        /// Null until a SetMessage or Reset call; Reset sets it to an empty string instead.
        /// </summary>
        private string message;

        public string Message
        {
            get
            {
                return this.message;
            }
        }

        public void Reset()
        {
            message = string.Empty;
        }

        /// <summary>
        /// Formats the single-add text with the localized name of the location's type, looked up by
        /// its enum member name.
        /// </summary>
        public void SetMessage(ILocationBase templateViewModel)
        {
            var resourceName = GetResourceName(templateViewModel);
            message = string.Format(CultureInfo.CurrentUICulture, Resources.ActionMessageAdded, Resources.ResourceManager.GetString(resourceName));
        }

        /// <summary>
        /// For device transfers, the format depends on the model and the target. A catalog item
        /// dropped on a typed element reads "added", and on a device view model reads "updated". A
        /// discovered device dropped on a device view model reads "paired", and anywhere else reads
        /// "added". Non-device transfers go to the private channel overload.
        /// </summary>
        public void SetMessage(ITransferObject transferObject, IPositionable target)
        {
            var deviceTransfer = transferObject as IDeviceTransferObject;
            if (deviceTransfer == null)
            {
                this.SetMessage(transferObject);
                return;
            }

            // If no branch picks a format, for example a catalog item dropped on some other
            // target, formatting the empty string leaves the message empty.
            var messageRessource = string.Empty;
            if (deviceTransfer.Model is IDeviceCatalogItemModel)
            {
                if (target is ITypedElement)
                {
                    messageRessource = Resources.ActionMessageAdded;
                }
                else if (target is IDeviceViewModel)
                {
                    messageRessource = Resources.ActionMessageUpdated;
                }
            }
            else if (deviceTransfer.Model is IDiscoveredDeviceModel)
            {
                if (target is IDeviceViewModel)
                {
                    messageRessource = Resources.ActionMessagePaired;
                }
                else
                {
                    messageRessource = Resources.ActionMessageAdded;
                }
            }

            this.message = string.Format(
                CultureInfo.CurrentUICulture,
                messageRessource,
                deviceTransfer.Model.EntityName);
        }

        /// <summary>
        /// The localized location name and the count are passed as the first and second format
        /// arguments of the multiple-add format.
        /// </summary>
        public void SetMessage(ILocationBase templateViewModel, int countDropableChilds)
        {
            var resourceName = GetResourceName(templateViewModel);
            message = string.Format(CultureInfo.CurrentUICulture, Resources.ActionMessageAddedMultiple, Resources.ResourceManager.GetString(resourceName), countDropableChilds);
        }

        /// <summary>
        /// Same as the count overload above, except the caller supplies the display name instead of
        /// having it looked up.
        /// </summary>
        public void SetMessage(string resourceName, int countDropableChilds)
        {
            message = string.Format(CultureInfo.CurrentUICulture, Resources.ActionMessageAddedMultiple, resourceName, countDropableChilds);
        }

        public void SetMessage(ILocationBase templateViewModel, IStructureItem targetElement)
        {
            var resourceName = GetResourceName(templateViewModel);
            message = string.Format(CultureInfo.CurrentUICulture, Resources.ActionMessageAddedToSpecificChild, Resources.ResourceManager.GetString(resourceName), targetElement.Name);
        }

        public void SetMessage(string elementName, IStructureItem targetElement, bool withDestination = true)
        {
            if (withDestination)
            {
                this.message = string.Format(CultureInfo.CurrentUICulture, Resources.ActionMessageAdded, elementName);
            }
            else
            {
                this.message = string.Format(CultureInfo.CurrentUICulture, Resources.ActionMessageAddedToSpecificChild, elementName, targetElement.Name);
            }
        }

        private static string GetResourceName(IRoomType roomtype)
        {
            return Enum.GetName(typeof(TypedElementRoomSubTypeEnum), roomtype.RoomType);
        }

        private static string GetResourceName(ILocation locationType)
        {
            return Enum.GetName(typeof(TypedElementSubTypeEnum), locationType.SubType);
        }

        /// <summary>
        /// Room types are checked before plain locations, so a view model implementing both is
        /// named by its room type. Anything else gives an empty name.
        /// </summary>
        private static string GetResourceName(ILocationBase locationBase)
        {
            if (locationBase is IRoomType)
            {
                return GetResourceName(locationBase as IRoomType);
            }

            if (locationBase is ILocation)
            {
                return GetResourceName(locationBase as ILocation);
            }

            return string.Empty;
        }

        /// <summary>
        /// Transfers that are not channel transfers leave the previous message unchanged.
        /// </summary>
        private void SetMessage(ITransferObject transferObject)
        {
            var channelModel = transferObject as IChannelTransferObject;
            if (channelModel == null)
            {
                return;
            }

            var messageResource = Resources.ActionMessageChannelAdded;
            message = string.Format(
                CultureInfo.CurrentUICulture,
                messageResource,
                channelModel.Model.Name);
        }
    }
}
