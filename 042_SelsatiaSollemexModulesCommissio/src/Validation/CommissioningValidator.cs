/*
 * Reports an error for each paired physical device that is reachable and whose firmware version in
 * the project differs from the version the device reported on discovery. ValidateInternal goes
 * through the devices, reads each connection's state from the stateful connection pool and
 * compares firmware versions through the device resolver. Each error carries navigation requests
 * from CreateNavigationRequest, leading from the current project through the KNX device container
 * to the device, so the message can take the user to that device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.Commissioning.Validation
{
    public class CommissioningValidator : ValidatorBase, IValidator
    {
        private readonly IStatefulConnectionPool statefulConnectionPool;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private ICurrentProjectProvider currentProjectProvider;

        private INavigationRequestCreator navigationRequestCreator;
        private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IDeviceResolver deviceResolver;


        /// <summary>
        /// All six dependencies are stored as given with no null check, so a missing one fails only
        /// when validation or navigation building first uses it.
        /// </summary>
        public CommissioningValidator(IAllDevicesCollectionProvider allDevicesCollectionProvider, ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator, IDeviceResolver deviceResolver, IStatefulConnectionPool statefulConnectionPool, IBuildingStructureExtractor buildingStructureExtractor)
        {
            this.deviceResolver = deviceResolver;
            this.statefulConnectionPool = statefulConnectionPool;
            this.buildingStructureExtractor = buildingStructureExtractor;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;
        }

        protected override void ValidateInternal()
        {
            var valid = true;
            // ValidatorBase.Validate has dropped the earlier results; Messages is bound to the UI, so
            // it is filled through the dispatcher.
            var pairedDevices = allDevicesCollectionProvider.GetAllPhysicalDevices().Where(d => d.IsPaired);
            foreach (var deviceModel in pairedDevices)
            {
                // One connection is fetched per device id, and only its State decides whether the
                // device is compared.
                var connection = statefulConnectionPool.GetConnection(deviceModel.DeviceId);

                // Only these three connection states count as reachable (connected, connecting, or
                // discovered without a session); a device in any other state is skipped and cannot
                // make validation fail.
                if (connection.State == ConnectionState.ConnectionEstablished || connection.State == ConnectionState.Connecting || connection.State == ConnectionState.Discovered)
                {
                    // For example, a project device stored with version A whose discovered
                    // counterpart with the same id reports version B adds one error; equal
                    // versions add nothing.
                    if (deviceModel.FirmwareVersion != deviceResolver.GetDiscoveredDeviceById(deviceModel.DeviceId).FirmwareVersion)
                    {
                        // The message is queued through the dispatcher at normal priority; it
                        // names the device, is marked as an error, and carries the navigation
                        // chain built for the Id of the model cast to its service object.
                        Universal.Helper.Dispatch.Action(() => { Add(new ValidationMessage(((IDeviceBase)deviceModel).EntityName, ErrorLevel.Error, Properties.Resources.DeviceVersionProjectDeviceVersionMismatch, CreateNavigationRequest(((Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject)deviceModel).Id))); }, DispatcherPriority.Normal, true);
                        valid = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the ordered navigation list for a message: the opened project in the middle
        /// region, then the KNX device container opened in logic context with its breadcrumb title,
        /// then, when a target is given, the steps the building structure extractor returns to
        /// reach it.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequest(IIdObject selectedTarget = null)
        {
            var navigationRequests = new List<INavigationRequest>();
            // The project id is read on every call, so the chain points at the project that is
            // current when the message is built.
            var projectId = currentProjectProvider.GetCurrentProjectId();
            
                    navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest(
                        "OpenedProject",
                        "MiddleRegion",
                        projectId));

                    navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest(
                        "KnxContainer",
                        "MiddleRegion",
                        queryParameter: new Dictionary<string, string>
                        {
                            {
                                "context", "logic"
                            },
                            {
                                "breadcrumbname", Sollemex.Resources.Resources.KnxDevicesTileName
                            }
                        }));

                    // A null target ends the chain at the container view, leaving just the two
                    // fixed requests; otherwise the extractor's steps are appended after them,
                    // keeping the order from project to target.
                    if (selectedTarget != null)
                        navigationRequests.AddRange(
                            buildingStructureExtractor.GetNavigationRequestsToTarget(
                                selectedTarget, null));

            return navigationRequests;
        }
    }
}
