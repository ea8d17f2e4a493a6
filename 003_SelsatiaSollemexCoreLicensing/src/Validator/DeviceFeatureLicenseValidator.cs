/*
 * Checks device feature licenses in a project check, turning each physical device's license count
 * status into warnings or errors. ValidateInternal walks every context in the ErrorSource table.
 * For each context it asks the factory for a license service per device and maps the service's
 * CountStatus to a message built from that context's texts, passing it to Add. Each message
 * carries navigation requests. The first request opens the current project, and the second opens
 * either the license manager view or the KNX devices container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Licensing.Validator
{
    public class DeviceFeatureLicenseValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// Per-context message set: one header plus delegates that build the message body for a
        /// given device by filling the device name into a resource template.
        /// </summary>
        private class FeatureTexts
        {
            public DeviceFeatureLicenseContextType Context { get; set; }
            public string Header { get; set; }
            public Func<IPhysicalDeviceModel, string> AlmostReached { get; set; }
            public Func<IPhysicalDeviceModel, string> Reached { get; set; }
            public Func<IPhysicalDeviceModel, string> Exceeded { get; set; }
            public Func<IPhysicalDeviceModel, string> OverMax { get; set; }
        }

        private const string NavigationContextKey = "context";
        private const string BreadCrumbNameKey = "breadcrumbname";
        /// <summary>
        /// Placeholder replaced in resource templates; a template containing it, used for a device
        /// whose EntityName is "Actuator 1", yields the same text with "Actuator 1" in its place.
        /// </summary>
        private const string DeviceNameIdentifier = "{devicename}";

        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory;
        private readonly INavigationRequestCreator navigationRequestCreator;

        /// <summary>
        /// Keyed by each entry's Context, so ToDictionary would throw at type initialization if two
        /// entries shared a context. For both contexts, Reached and Exceeded build the same text
        /// and differ only in the error level chosen in ValidateDeviceFeature.
        /// </summary>
        private static readonly IDictionary<DeviceFeatureLicenseContextType, FeatureTexts> ErrorSource = new[]
        {
            new FeatureTexts
            {   
                Context = DeviceFeatureLicenseContextType.Functions,
                Header = Resources.Resources.FunctionDatapointValidatorHeaderName,
                AlmostReached = device => Resources.Resources.FunctionsLicenseWarningMessage.Replace(DeviceNameIdentifier, device.EntityName),
                Reached = device => Resources.Resources.FunctionsLicenseErrorMessage.Replace(DeviceNameIdentifier, device.EntityName),
                Exceeded = device => Resources.Resources.FunctionsLicenseErrorMessage.Replace(DeviceNameIdentifier, device.EntityName),
                OverMax = device => Resources.Resources.FunctionsLicenseOverMaxErrorMessage.Replace(DeviceNameIdentifier, device.EntityName)
            },
            new FeatureTexts
            {
                Context = DeviceFeatureLicenseContextType.Datapoints,
                Header = Resources.Resources.DatapointsValidatorHeaderName,
                AlmostReached = device => Resources.Resources.DatapointsLicenseWarningMessage.Replace(DeviceNameIdentifier, device.EntityName),
                Reached = device => Resources.Resources.DatapointsLicenseErrorMessage.Replace(DeviceNameIdentifier, device.EntityName),
                Exceeded = device => Resources.Resources.DatapointsLicenseErrorMessage.Replace(DeviceNameIdentifier, device.EntityName)
            }
        }.ToDictionary(entry => entry.Context, entry => entry);

        /// <summary>
        /// Dependencies are stored as given, without null checks.
        /// </summary>
        public DeviceFeatureLicenseValidator(ICurrentProjectProvider currentProjectProvider,
            IDevicesCollectionProvider devicesCollectionProvider,
            IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory,
            INavigationRequestCreator navigationRequestCreator)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.deviceFeatureLicenseServiceFactory = deviceFeatureLicenseServiceFactory;
            this.navigationRequestCreator = navigationRequestCreator;
        }

        protected override void ValidateInternal()
        {
            // The contexts validated are exactly the table's keys, functions and datapoints, and
            // the device list is fetched again for each one.
            ErrorSource.Keys.ForEach(ValidateDeviceFeature);
        }

        private void ValidateDeviceFeature(DeviceFeatureLicenseContextType context)
        {
            var featureTexts = ErrorSource[context];

            // A null device collection produces no messages for this context, the same as an empty
            // one.
            var devices = devicesCollectionProvider.GetAllPhysicalDevices();

            if (devices != null)
            {
                foreach (var device in devices)
                {
                    // The factory is indexed by device and context together. A null service, or
                    // one whose SupportsFeature is false, means the device is skipped for this
                    // context.
                    var deviceFeatureLicenseService = deviceFeatureLicenseServiceFactory[device, context];

                    if (deviceFeatureLicenseService != null && deviceFeatureLicenseService.SupportsFeature)
                    {
                        // Any status without a case here adds nothing.
                        switch (deviceFeatureLicenseService.CountStatus)
                        {
                            case DeviceFeatureQuantityStatus.AlmostReached:
                                Add(new ValidationMessage(featureTexts.Header, ErrorLevel.Warning, featureTexts.AlmostReached(device), CreateNavigationRequestLicenseOverview()));
                                break;

                            // Reached is added at warning level, while Exceeded and MaxReached are
                            // added at error level.
                            case DeviceFeatureQuantityStatus.Reached:
                                Add(new ValidationMessage(featureTexts.Header, ErrorLevel.Warning, featureTexts.Reached(device), CreateNavigationRequestLicenseOverview()));
                                break;

                            case DeviceFeatureQuantityStatus.Exceeded:
                                Add(new ValidationMessage(featureTexts.Header, ErrorLevel.Error, featureTexts.Exceeded(device), CreateNavigationRequestLicenseOverview()));
                                break;

                            case DeviceFeatureQuantityStatus.MaxReached:
                                // MaxReached reports only when the count is strictly above
                                // AbsoluteMax. With AbsoluteMax 50, a CurrentCount of 50 adds
                                // nothing and 51 adds an error. That error points to the buildings
                                // and devices view rather than the license overview.
                                if (deviceFeatureLicenseService.CurrentCount > deviceFeatureLicenseService.AbsoluteMax)
                                {
                                    Add(new ValidationMessage(featureTexts.Header, ErrorLevel.Error, featureTexts.OverMax(device), CreateNavigationRequestBuildings()));
                                }

                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list on each call, so callers can append to it without affecting other
        /// messages. Its single entry opens the current project in MiddleRegion by its id.
        /// </summary>
        private List<INavigationRequest> CreateGeneralNavigationRequest()
        {
            var navigationRequests = new List<INavigationRequest>();
            var projectId = currentProjectProvider.GetCurrentProjectId();

            navigationRequests.Add(this.navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId, null, false, null));

            return navigationRequests;
        }

        /// <summary>
        /// Appends the license manager view after the project-opening request, so navigation opens
        /// the project first and then the license overview. The request is tagged "ProjectCheck".
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequestLicenseOverview()
        {
            var navigationRequests = CreateGeneralNavigationRequest();

            navigationRequests.Add(this.navigationRequestCreator.CreateNavigationRequest(ViewNames.LicenseManagerView, "MiddleRegion", null, null, false, "ProjectCheck"));

            return navigationRequests;
        }

        /// <summary>
        /// Appends the KNX container request after the project-opening request, tagged
        /// "ProjectCheck".
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequestBuildings()
        {
            var navigationRequests = CreateGeneralNavigationRequest();

            // The navigation parameters pass the general buildings-and-devices context tag and the
            // breadcrumb title for the KNX devices tile.
            var parameters = new Dictionary<string, string>
            {
                {NavigationContextKey, NavigationContextTags.GeneralBuildingsAndDevices },
                {BreadCrumbNameKey, Resources.Resources.KnxDevicesTileName }
            };

            navigationRequests.Add(this.navigationRequestCreator.CreateNavigationRequest("KnxContainer", "MiddleRegion", null, parameters, false, "ProjectCheck"));

            return navigationRequests;
        }
    }
}
