/*
 * Builds localized status text for the shell and keeps only the latest text in one string field.
 * Each SetMessage overload picks a resource format string and formats it with CurrentUICulture,
 * overwriting whatever was stored before, so the last call wins. Reset empties the text again. The
 * overloads cover adding a location, dropping a transfer object on a target, pasting or adding
 * several items, adding to a structure item, and moving elements.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using ITypedElementBase = Selsatia.Sollemex.Core.Contracts.ITypedElementBase;

namespace Selsatia.Sollemex.Core
{
    public class ActionMessage : IActionMessage
    {
        private string message;

        /// <summary>
        /// Gets or sets the actionmessage for the shell
        /// </summary>
        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }

        /// <summary>
        /// Clears actionmessage
        /// </summary>
        public void Reset()
        {
            message = string.Empty;
        }

        /// <summary>
        /// Sets action-messag via working location-model
        /// </summary>
        /// <param name="locationModel">Working locationmodel</param>
        public void SetMessage(ILocationModel locationModel)
        {
            // locationModel must not be null; its EntityName fills the single placeholder of the
            // ActionMessageAdded format.
            message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageAdded, locationModel.EntityName);
        }

        /// <summary>
        /// Sets actionmessage in regards to a transfero-object and its target.
        /// </summary>
        /// <param name="transferObject">Created transfer-object</param>
        /// <param name="target">Target to drop on</param>
        public void SetMessage(ITransferObject transferObject, IPositionable target)
        {
            // A drop onto a device view model is reported as an update, and a drop onto any other
            // target is reported as an addition.
            string actionPart = target is IDeviceViewModel ? Resources.Resources.ActionMessageUpdated : Resources.Resources.ActionMessageAdded;
            string objectName = string.Empty;

            // The three casts below are tested in this order and each match overwrites objectName,
            // so an object matching several interfaces shows the device package name, then the
            // location name, then the component name. If none matches, the name stays empty.
            IComponentTransferObject component = transferObject as IComponentTransferObject;
            if (component != null)
            {
                objectName = component.Name;
            }

            ILocationViewModelTemplate location = transferObject as ILocationViewModelTemplate;

            if (location != null)
            {
                objectName = location.Name;
            }

            IDevicePackageModelTransferObject devicePackage = transferObject as IDevicePackageModelTransferObject;

            if (devicePackage != null)
            {
                objectName = devicePackage.Name;
            }

            message = string.Format(CultureInfo.CurrentUICulture, actionPart, objectName);
        }

        public void SetMessage(ILocationModel locationModel, int countDropableChilds)
        {
            // The multiple-add format takes the name first and the count second; for example
            // "Floor" with 3 fills both placeholders in that order.
            message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageAddedMultiple, locationModel.EntityName, countDropableChilds);
        }

        /// <summary>
        /// Sets ActionMessage for Paste-Event
        /// </summary>
        /// <param name="resourceName">The Name of the element, which was pasted</param>
        /// <param name="countDropableChilds">Count of items that are dropable</param>
        public void SetMessage(string resourceName, int countDropableChilds)
        {
            // Same format and argument order as the location overload, but the caller supplies the
            // name directly, as in a paste.
            message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageAddedMultiple, resourceName, countDropableChilds);
        }

        /// <summary>
        /// Sets the action message.
        /// </summary>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="targetElement">The target element.</param>
        public void SetMessage(string elementName, IStructureItem targetElement, bool withDestination = true)
        {
            // When withDestination is true the target is not named and targetElement is not read,
            // so it may then be null; only the false branch reads targetElement.Name.
            if (withDestination)
            {
                message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageAdded, elementName);
            }
            else
            {
                message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageAddedToSpecificChild, elementName, targetElement.Name);
            }
        }

        /// <summary>
        /// Sets the action message for element movement.
        /// </summary>
        /// <param name="transferObjects">The transfer objects.</param>
        /// <param name="targetElement">The target element.</param>
        public void SetMessage(IEnumerable<ITransferObject> transferObjects, IStructureItem targetElement)
        {
            // Count() enumerates the sequence, and it is called twice here. With 3 objects the
            // plural format gets 3; with one or zero objects the singular text is used with no
            // number.
            if (transferObjects.Count() > 1)
            {
                message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageMovedMultiple, transferObjects.Count());
            }
            else
            {
                message = string.Format(CultureInfo.CurrentUICulture, Resources.Resources.ActionMessageMoved);
            }
        }

        private static string GetResourceName(ITypedElementBase locationBase)
        {
            // Returns the UiTypeEnum member name of the element's UiType, or an empty string for a
            // null element; Enum.GetName yields null for a value that is not a defined member.
            return locationBase != null ? Enum.GetName(typeof(UiTypeEnum), locationBase.UiType) : string.Empty;
        }
    }
}
