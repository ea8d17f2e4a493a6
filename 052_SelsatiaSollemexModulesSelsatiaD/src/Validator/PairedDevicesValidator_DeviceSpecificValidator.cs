/*
 * Checks a single physical device by reading its configuration over the stateful connection and
 * comparing the project id it reports with the logical name of the currently opened project. A
 * mismatch is recorded as an Error-level message. Each run of ValidateAsync clears and refills
 * internalMessages, so HasError reflects only the latest run. Devices whose connection is not
 * readable produce no message. A failed read is only logged, so it does not count as an error.
 * Each message carries navigation requests that lead through the opened project and the KNX
 * container to the device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Validator
{
    using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;
    public partial class PairedDevicesValidator
    {
        /// <summary>
        /// Internal class for asymmetrical device specific validation
        /// </summary>
        internal class DeviceSpecificValidator : IValidatorAsync
        {
            /// <summary>
            /// ValidateAsync returns this same list instance, so a caller's result changes when
            /// ValidateAsync runs again on this object.
            /// </summary>
            private readonly IList<ValidationMessage> internalMessages = new List<ValidationMessage>();
            private readonly ICurrentProjectProvider currentProjectProvider;
            private readonly IStatefulConnectionPool statefulConnectionPool;
            private readonly INavigationRequestCreator navigationRequestCreator;
            private readonly IBuildingStructureExtractor buildingStructureExtractor;
            private readonly IPhysicalDeviceModel physicalDeviceModel;

            /// <summary>
            ///     Constructor
            /// </summary>
            public DeviceSpecificValidator(
                ICurrentProjectProvider currentProjectProvider,
                IStatefulConnectionPool statefulConnectionPool,
                INavigationRequestCreator navigationRequestCreator,
                IBuildingStructureExtractor buildingStructureExtractor,
                IPhysicalDeviceModel deviceModel)
            {
                physicalDeviceModel = deviceModel;
                this.buildingStructureExtractor = buildingStructureExtractor;
                this.navigationRequestCreator = navigationRequestCreator;
                this.statefulConnectionPool = statefulConnectionPool;
                this.currentProjectProvider = currentProjectProvider;
            }

            /// <inheritdoc />
            public async Task<IEnumerable<ValidationMessage>> ValidateAsync()
            {
                // Without the clear, messages from earlier runs would pile up and keep HasError
                // true.
                internalMessages.Clear();

                await CheckDeviceAssignment(physicalDeviceModel).ConfigureAwait(false);

                return internalMessages;
            }

            /// <inheritdoc />
            public bool HasError()
            {
                // Only Error-level messages count, and before the first ValidateAsync this returns
                // false.
                return internalMessages.Any(m => ErrorLevel.Error.Equals(m.Level));
            }

            private async Task CheckDeviceAssignment(IPhysicalDeviceModel physicalDevice)
            {
                var projectModel = currentProjectProvider.GetCurrentOpenedProject();

                var connection = statefulConnectionPool.GetConnection(physicalDevice.DeviceId);
                // An unreadable connection skips the check entirely and produces no message.
                if (connection.IsReadable)
                {
                    var getProjectIdResult = await connection.GetDeviceConfigurationIpcAsync(false, true).ConfigureAwait(false);

                    if (getProjectIdResult.Success)
                    {
                        // A null Result makes the right side null, which also counts as a
                        // mismatch. For example, with LogicalName "P1", a reported "P2" or a
                        // missing project id both add an Error.
                        if (!projectModel.LogicalName.Equals(getProjectIdResult.Result?.ProjectId))
                        {
                            SetValidationMessage(physicalDevice, string.Format(Resources.ValidationDeviceNotAssignedToProject, physicalDevice.EntityName), ErrorLevel.Error);
                        }
                    }
                    else
                    {
                        // The failed result is only logged at Info level using the outer class's
                        // Log, and no validation message is added.
                        Log.Info($"Unable to get project id cause of {getProjectIdResult}");
                    }
                }
            }

            private void SetValidationMessage(IPhysicalDeviceModel deviceModel, string text,
                ErrorLevel level = ErrorLevel.Error)
            {
                // Unlike the outer class, this adds to the local list instead of the base
                // validator's collection.
                internalMessages.Add(new ValidationMessage(Resources.ValidationPairedDeviceHeaderName, deviceModel.EntityName,
                    level, text, CreateNavigationRequest(deviceModel.Id)));
            }

            private IEnumerable<INavigationRequest> CreateNavigationRequest(IIdObject selectedObject)
            {
                // The order is fixed: first the opened project, then the KNX container with its
                // context and breadcrumb, then the path to the device.
                var navigationRequests = new List<INavigationRequest>();

                var projectId = currentProjectProvider.GetCurrentProjectId();

                navigationRequests.Add(this.navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion",
                    projectId));

                var dataDictionary = new Dictionary<string, string>
                {
                    {"context", NavigationContextTags.GeneralBuildingsAndDevices},
                    {"breadcrumbname", Selsatia.Sollemex.Resources.Resources.KnxDevicesTileName}
                };

                // Only the KNX container request is tagged with the "ProjectCheck" navigation
                // source.
                navigationRequests.Add(this.navigationRequestCreator.CreateNavigationRequest("KnxContainer", "MiddleRegion",
                    queryParameter: dataDictionary, navigationSource: "ProjectCheck"));

                // The Foreach extension appends each building-structure request after the two
                // fixed ones.
                buildingStructureExtractor.GetNavigationRequestsToTarget(selectedObject)
                    .Foreach(navigationRequests.Add);

                return navigationRequests;
            }
        }
    }
}
