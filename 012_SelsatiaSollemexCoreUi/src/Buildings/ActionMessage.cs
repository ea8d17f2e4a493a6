/*
 * Builds the localized status text shown after an add, move, update or pair action. The text lives
 * in one string field that Message exposes and each SetMessage overload replaces. Overloads taking
 * a typed element look up a display name in the resource manager, keyed by an enum name that
 * GetResourceName picks. That name goes into an "added" format string, either alone, with a count
 * of children, or with the target's name. The drag-drop overloads choose the format string from
 * the kind of transferred model and the kind of target. All formatting uses the current UI
 * culture.
 */
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Resources;
using ITypedElementBase = Selsatia.Sollemex.Core.Contracts.ITypedElementBase;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Buildings;
namespace Selsatia.Sollemex.Core.Ui.Buildings {
    public class ActionMessage : IActionMessage {
        #region Methods

        /// <summary>
        /// Clears the text so no message from an earlier action remains.
        /// </summary>
        public void Reset() {
            this.message = string.Empty;
        }

        public void SetMessage(ITypedElementBase templateViewModel) {
            var resourceName = GetResourceName(templateViewModel);
            this.message = string.Format(
                CultureInfo.CurrentUICulture,
                Resources.Resources.ActionMessageAdded,
                Resources.Resources.ResourceManager.GetString(resourceName));
        }

        public void SetMessage(ILocationModel locationModel) {
            // The cast makes the call bind to the typed-element overload; without it the call
            // would resolve to this same method and recurse.
            this.SetMessage((ITypedElementBase)locationModel);
        }

        public void SetMessage(ILocationModel locationModel, int countDropableChilds) {
            // Cast for the same reason, so the call reaches the typed-element overload that takes
            // a count.
            this.SetMessage((ITypedElementBase)locationModel, countDropableChilds);
        }

        /// <summary>
        /// Text for moving the given objects onto targetElement: one object gives the plain
        /// "moved" text, several the count.
        /// </summary>
        public void SetMessage(IEnumerable<ITransferObject> transferObjects, IStructureItem targetElement) {
            // A null sequence counts as zero, so zero or one object both give the single "moved"
            // text. Three objects give the multiple-move text formatted with 3.
            var count = transferObjects == null ? 0 : transferObjects.Count();
            this.message = count > 1
                ? string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageMovedMultiple, count)
                : Resources.Resources.ActionMessageMoved;
        }

        public void SetMessage(ITransferObject transferObject, IPositionable target) {
            var deviceTransferObject = transferObject as IDeviceTransferObject;
            // Any other transfer object goes to the private overload, which writes a message only
            // for device component transfers.
            if(deviceTransferObject == null) {
                this.SetMessage(transferObject);
                return;
            }
            // If the model is neither a catalog item nor a discovered device, or a catalog item
            // lands on some other kind of target, no key is chosen. Formatting an empty format
            // string then yields an empty message.
            string messageKey = string.Empty;
            // A catalog item dropped on a location is "added"; dropped on a device it is
            // "updated".
            if(deviceTransferObject.Model is IDeviceCatalogItemModel) {
                if(target is ILocationViewModel) {
                    messageKey = Resources.Resources.ActionMessageAdded;
                } else if(target is IDeviceViewModel) {
                    messageKey = Resources.Resources.ActionMessageUpdated;
                }
            } else if(deviceTransferObject.Model is IDiscoveredDeviceModel) {
                // A discovered device dropped on a device is "paired"; dropped anywhere else it
                // counts as "added".
                if(target is IDeviceViewModel) {
                    messageKey = Resources.Resources.ActionMessagePaired;
                } else {
                    messageKey = Resources.Resources.ActionMessageAdded;
                }
            }

            // The chosen resource text is itself the format string, filled with the model's entity
            // name.
            this.message = string.Format(CultureInfo.CurrentUICulture, messageKey, deviceTransferObject.Model.EntityName);
        }

        public void SetMessage(ITypedElementBase templateViewModel, int countDropableChilds) {
            var resourceName = GetResourceName(templateViewModel);
            this.message = string.Format(
                CultureInfo.CurrentUICulture,
                Resources.Resources.ActionMessageAddedMultiple,
                Resources.Resources.ResourceManager.GetString(resourceName),
                countDropableChilds);
        }

        /// <summary>
        /// Unlike the typed-element overload, resourceName is inserted as given, not looked up in
        /// the resource manager.
        /// </summary>
        public void SetMessage(string resourceName, int countDropableChilds) {
            this.message = string.Format(
                CultureInfo.CurrentUICulture,
                Resources.Resources.ActionMessageAddedMultiple,
                resourceName,
                countDropableChilds);
        }

        public void SetMessage(ITypedElementBase templateViewModel, IStructureItem targetElement) {
            var resourceName = GetResourceName(templateViewModel);
            this.message = string.Format(
                CultureInfo.CurrentUICulture,
                Resources.Resources.ActionMessageAddedToSpecificChild,
                Resources.Resources.ResourceManager.GetString(resourceName),
                targetElement.Name);
        }

        public void SetMessage(string elementName, IStructureItem targetElement, bool withDestination = true) {
            if(withDestination) {
                this.message = string.Format(
                CultureInfo.CurrentUICulture,
                Resources.Resources.ActionMessageAdded,
                elementName);
            } else {
                this.message = string.Format(
                CultureInfo.CurrentUICulture,
                Resources.Resources.ActionMessageAddedToSpecificChild,
                elementName,
                targetElement.Name);
            }
        }

        /// <summary>
        /// Room types are named by their UiType, so a room type with UiType Office looks up the
        /// resource "Office".
        /// </summary>
        private static string GetResourceName(IRoomType roomtype) {

            return System.Enum.GetName(typeof(UiTypeEnum), roomtype.UiType);
        }

        private static string GetResourceName(TypedElementSubTypeEnum subtype) {
            return (string)System.Enum.GetName(typeof(TypedElementSubTypeEnum), subtype);
        }

        private static string GetResourceName(ITypedElementBase locationBase) {
            // The room-type check comes first, so a room type is named by its UiType rather than
            // by its SubType.
            if(locationBase is IRoomType) {
                return ActionMessage.GetResourceName(locationBase as IRoomType);
            }

            if(locationBase != null) {
                return GetResourceName(locationBase.SubType);
            }
            // A null element gives an empty resource name.
            return string.Empty;
        }
        private void SetMessage(ITransferObject transferObject) {
            var deviceTransferObject = transferObject as IDeviceComponentTransferObject;
            var messageKey = Resources.Resources.ActionMessageChannelAdded;
            // Any other transfer object leaves the current message unchanged.
            if(deviceTransferObject != null) {
                this.message = string.Format(CultureInfo.CurrentUICulture, messageKey, deviceTransferObject.Name);
            }
        }
        #endregion

        #region Fields

        private string message;
        #endregion

        #region Properties

        public string Message {
            get {
                return this.message;
            }
            set {
                this.message = value;
            }
        }
        #endregion

        
    }
}
