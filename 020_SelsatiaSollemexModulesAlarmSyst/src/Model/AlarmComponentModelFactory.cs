/*
 * Builds a new alarm component model for a sub-device from a package component description. Create
 * first asks the current project for its alarm system settings and returns null without building
 * anything when there are none. Otherwise it makes a new id under the sub-device's components,
 * picks a concrete model class by the component's type URN, and fills in names, type, system type,
 * icon and smart index. The entity and logical names are chosen against those of the existing
 * component models passed in, so callers must pass every sibling component whose names a new one
 * could clash with.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    public class AlarmComponentModelFactory : IAlarmComponentModelFactory
    {
        /// <summary>
        /// Used only to read the alarm system settings, whose presence decides whether any model is
        /// built.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Supplies both the entity name and the logical name of each new component, from a
        /// candidate value and the set of names already in use.
        /// </summary>
        private readonly IPropertyValidator nameValidator;
        private readonly ILocalizationService localizationService;

        public AlarmComponentModelFactory(
            ICurrentProjectProvider currentProjectProvider,
            IPropertyValidator nameValidator,
            ILocalizationService localizationService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.nameValidator = nameValidator;
            this.localizationService = localizationService;
        }

        /// <summary>
        /// The existing models are turned into a list only when settings exist, so the source
        /// sequence is enumerated once here and the two name lookups below reuse that list instead
        /// of enumerating it again.
        /// </summary>
        public IAlarmComponentModel Create(IPackageAlarmComponentModel deviceAlarmComponentItem, ISubDeviceModel subDeviceModel, IEnumerable<IAlarmComponentModel> existingComponentModels)
        {
            var alarmSystemSettings = currentProjectProvider.GetSystemSettings<IAlarmSystemSettingsModel>();
            return alarmSystemSettings != null ? GetComponentInformation(IdObject.CreateNewId(subDeviceModel, QualifiedName.Components), deviceAlarmComponentItem, subDeviceModel, existingComponentModels.ToList()) : null;
        }

        private IAlarmComponentModel GetComponentInformation(IIdObject id, IPackageAlarmComponentModel deviceAlarmComponentItem, ISubDeviceModel subDeviceModel, IList<IAlarmComponentModel> existingComponentModels)
        {
            AlarmComponentModelBase alarmComponentModelBase;
            // Each known wireless type URN gets its own model class; both glass-break URNs
            // (in-wall and on-wall) share one class, and any other URN falls back to a plain
            // AlarmComponentModelBase, so this switch never leaves the variable unassigned.
            switch (deviceAlarmComponentItem.TypeUrn)
            {
                case AlarmSystemTypeUrns.WirelessDoorWindowContact:
                    alarmComponentModelBase = new DoorWindowContactWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessIoModule:
                    alarmComponentModelBase = new IoModuleWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessSirenOutdoor:
                    alarmComponentModelBase = new SirenOutdoorWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessKeypad:
                    alarmComponentModelBase = new KeypadWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessSirenIndoor:
                    alarmComponentModelBase = new SirenIndoorWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessKeyfob:
                    alarmComponentModelBase = new KeyfobWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessSmokeHeatDetector:
                    alarmComponentModelBase = new SmokeHeatDetectorWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessGlassBreakDetectorInWall:
                case AlarmSystemTypeUrns.WirelessGlassBreakDetectorOnWall:
                    alarmComponentModelBase = new GlassBreakDetectorWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessTechnicalContact:
                    alarmComponentModelBase = new TechnicalContactWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessMotionDetectorCam:
                    alarmComponentModelBase = new MotionDetectorCamWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessMotionDetector:
                    alarmComponentModelBase = new MotionDetectorWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessDoorLock:
                    alarmComponentModelBase = new DoorLockWirelessComponentModel(id);
                    break;
                case AlarmSystemTypeUrns.WirelessRepeater:
                    alarmComponentModelBase = new RepeaterWirelessComponentModel(id);
                    break;
                default:
                    alarmComponentModelBase = new AlarmComponentModelBase(id);
                    break;
            }

            // The localized description may be null, in which case the package's own name is used
            // as the candidate entity name on the next line.
            var localizationAlarmDeviceComponent = localizationService.GetPackageAlarmComponentModel(deviceAlarmComponentItem);

            // The taken entity names are gathered into a set, which also drops duplicates, before
            // being handed to the validator with the candidate name.
            alarmComponentModelBase.EntityName = nameValidator.CreateValidValue(new HashSet<string>(existingComponentModels.Select(c => c.EntityName)), localizationAlarmDeviceComponent?.Name ?? deviceAlarmComponentItem.Name);
            // The template's {0} slot is filled with 1, so a template such as "Contact{0}" yields
            // the candidate "Contact1", which is then checked against the logical names already in
            // use.
            alarmComponentModelBase.LogicalName = nameValidator.CreateLogicalName(new HashSet<string>(existingComponentModels.Select(c => c.LogicalName)), string.Format(deviceAlarmComponentItem.LogicalNameTemplate, 1));
            alarmComponentModelBase.TypeUrn = deviceAlarmComponentItem.TypeUrn;
            alarmComponentModelBase.SystemType = subDeviceModel.SystemType;
            alarmComponentModelBase.IconId = deviceAlarmComponentItem.DefaultIcon;
            // The smart index is fixed at "1", the same number placed into the logical name
            // template above.
            alarmComponentModelBase.SmartIndex = "1";
            return alarmComponentModelBase;
        }
    }
}
