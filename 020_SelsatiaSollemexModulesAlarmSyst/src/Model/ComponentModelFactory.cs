/*
 * Builds a component model for a catalogue item of the alarm system. Create finds the alarm system
 * part of the current project and opens a repository. It walks from the component catalogue to its
 * gateway component and makes a new id under that gateway. GetComponentInformation then chooses a
 * concrete model class from the item's component URN and copies over the item's name, URN and
 * system type. Only the id comes from the repository; the repository is disposed before the model
 * is returned.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Components;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;

using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    /// <summary>
    ///   Factory class for IComponentModel
    /// </summary>
    public class ComponentModelFactory : IComponentModelFactory
    {
        /// <summary>
        /// Gives access to the open project, where the alarm system project part is looked up on
        /// every Create call.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Makes a short-lived repository for each Create call, used to walk the catalogue
        /// hierarchy.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        public ComponentModelFactory(ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
        }

        /// <summary>
        ///  Creates a ComponentModel for the given ComponentCatalogItemModel
        /// </summary>
        /// <param name="channelDeviceItem"> Catalogue item for which a ComponentModel should be created </param>
        /// <returns> new ComponentModel that is related to the given parameter or null if the alarm system project part was not found </returns>
        public IComponentModel Create(IComponentCatalogItemModel channelDeviceItem)
        {
            // Without an alarm system part there is no catalogue to attach the component to, so
            // the caller gets null rather than an exception.
            var alarmSystemProjectPart = currentProjectProvider.GetProjectPart<IAlarmSystemProjectPartModel>();
            if (alarmSystemProjectPart == null) return null;

            // The repository is only needed to find the parent for the new id, so it is disposed
            // before the finished model goes back to the caller.
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Single throws unless exactly one catalogue child exists, and the same holds for
                // the gateway below; an empty or duplicated catalogue fails here.
                var alarmSystemComponentCatalog = repository.GetChildCollection<IDeviceModel>(alarmSystemProjectPart, Names.AlarmComponentCatalogue).Single();
                var gatewayComponent = repository.GetChildCollection<IDeviceModel>(alarmSystemComponentCatalog, Names.AlarmGatewayComponent).Single();

                // The new id names a catalogue item under the gateway component, so every created
                // component hangs below the gateway whatever its type.
                var componentModelOfGateway = GetComponentInformation(Repository.CreateNewId(gatewayComponent, Names.AlarmComponentCatalogueItem), channelDeviceItem);
                return componentModelOfGateway;
            }
        }

        /// <summary>
        /// Maps the item's URN to a model class and fills the fields that are common to all
        /// components.
        /// </summary>
        private IComponentModel GetComponentInformation(IIdObject id, IComponentCatalogItemModel channelDeviceItem)
        {
            ComponentModelBase component = null;

            // A string switch compares exactly and is case-sensitive, so
            // "...Wireless.MotionDetectorCam" reaches only its own case and never the
            // MotionDetector case.
            switch (channelDeviceItem.ComponentUrn)
            {
                case "de.selsatia.schema.components.Alarm.Wireless.DoorWindowContact":
                    component = new DoorWindowContactWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.IOModule":
                    component = new IoModuleWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.SirenOutdoor":
                    component = new SirenOutdoorWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.Keypad":
                    component = new KeypadWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.SirenIndoor":
                    component = new SirenIndoorWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.Keyfob":
                    component = new KeyfobWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.SmokeHeatDetector":
                    component = new SmokeHeatDetectorWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.GlassBreakDetector":
                    component = new GlassBreakDetectorWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.TechnicalContact":
                    component = new TechnicalContactWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam":
                    component = new MotionDetectorCamWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.MotionDetector":
                    component = new MotionDetectorWirelessComponentModel(id);
                    break;
                case "de.selsatia.schema.components.Alarm.Wireless.DoorLock":
                    component = new DoorLockWirelessComponentModel(id);
                    break;
                // An unknown URN still gives a usable plain ComponentModelBase, so new device
                // types produce a generic model instead of failing.
                default:
                    component = new ComponentModelBase(id);
                    break;
            }

            // For example, a Keypad item becomes a KeypadWirelessComponentModel whose TypeUrn
            // holds the same Keypad URN and whose EntityName is the product name.
            component.EntityName = channelDeviceItem.ProductInformation.ProductName;
            component.TypeUrn = channelDeviceItem.ComponentUrn;
            component.SystemType = channelDeviceItem.SystemType;

            return component;
        }
    }
}
