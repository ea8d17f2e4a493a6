/*
 * Checks the connection state of every paired device and records a warning for each device that is
 * offline or unauthorized. ValidateInternal walks the paired devices, and each finding goes
 * through SetValidationMessage into the message list of the inherited ValidatorBase via Add. Every
 * message carries navigation requests built from the device's place in the building structure. The
 * nested DeviceSpecificValidator in the other part of this class handles per-device
 * project-assignment checks and shares the static Log.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Validator
{
    using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;
    /// <summary>
    /// Validator to check all paired devices
    /// </summary>
    public partial class PairedDevicesValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// Also used by the nested DeviceSpecificValidator to log failed project-id reads.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PairedDevicesValidator));

        private readonly IStatefulConnectionPool statefulConnectionPool;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="statefulConnectionPool"></param>
        /// <param name="buildingStructureExtractor"></param>
        /// <param name="devicesCollectionProvider"></param>
        public PairedDevicesValidator(
            IStatefulConnectionPool statefulConnectionPool,
            IBuildingStructureExtractor buildingStructureExtractor,
            IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.statefulConnectionPool = statefulConnectionPool;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }

        /// <summary>
        /// Validate paired devices on:
        ///  - isAvailable
        ///  - authenticationException
        /// </summary>
        protected override void ValidateInternal()
        {
            // The paired devices are copied into a list first, so the loop walks a fixed snapshot.
            // Each finding is passed as a Warning, which overrides the Error default of
            // ValidatePhysicalDeviceItem.
            foreach (var removedItem in devicesCollectionProvider.GetAllPairedDevices().ToList())
            {
                ValidatePhysicalDeviceItem(removedItem, ErrorLevel.Warning);
            }
        }

        private void ValidatePhysicalDeviceItem(IPhysicalDeviceModel physicalDeviceModel,
            ErrorLevel errorLevel = ErrorLevel.Error)
        {
            // Connection state comes from the shared pool, keyed by DeviceId rather than by the
            // model's Id.
            var statefulDeviceConnection = statefulConnectionPool.GetConnection(physicalDeviceModel.DeviceId);
            // Being offline takes precedence. Authorization is only checked for a connection that
            // is not offline, so each device gets at most one message.
            if (statefulDeviceConnection.IsOffline)
            {
                SetValidationMessage(physicalDeviceModel,
                    string.Format(Resources.ValidationDeviceNotAvailable, physicalDeviceModel.EntityName), errorLevel);
            }
            else
            {
                if (statefulDeviceConnection.IsUnauthorized)
                {
                    SetValidationMessage(physicalDeviceModel,
                        string.Format(Resources.ValidationDeviceNotAuthorized, physicalDeviceModel.EntityName), errorLevel);
                }
            }
        }

        private void SetValidationMessage(IPhysicalDeviceModel deviceModel, string text,
            ErrorLevel level = ErrorLevel.Error)

        {
            // The header comes from resources, and the entity name serves as both the source and
            // the argument of the message text.
            Add(new ValidationMessage(Resources.ValidationPairedDeviceHeaderName, deviceModel.EntityName,
                level, text, CreateNavigationRequest(deviceModel.Id)));
        }


        private IEnumerable<INavigationRequest> CreateNavigationRequest(IIdObject selectedObject)
        {
            // The "ProjectCheck" string here is the same value the nested validator passes as its
            // navigation source.
            return buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(selectedObject, "ProjectCheck");
        }
    }
}
