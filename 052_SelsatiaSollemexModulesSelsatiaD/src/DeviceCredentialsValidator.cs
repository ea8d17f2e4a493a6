/*
 * Checks the device credentials of every physical device in the project and records problems as
 * validation messages. ValidateInternal takes one snapshot of the devices and runs three passes
 * over it: syntax and result of the credentials, duplicate credential contents, and the must-have
 * certificate rule. Every pass reports through CreateValidationEntry, which attaches navigation
 * requests to the device and adds the message under one shared header. One device can collect
 * several messages, one from each pass.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
    using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;
    public class DeviceCredentialsValidator : ValidatorBase, IValidator
    {
        private readonly IDevicesCollectionProvider devicesProvider;
        private readonly IDeviceCredentialsService deviceCredentialsService;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly IMustHaveDeviceCertificateProvider certificateProvider;
        /// <summary>
        /// Read once from resources when the type initializes, and used as the header of every
        /// message this validator adds.
        /// </summary>
        private static readonly string ValidationHeader = Resources.SelsatiaDeviceValidatorErrorSource;

        public DeviceCredentialsValidator(IDevicesCollectionProvider allDevicesCollectionProvider
            , IDeviceCredentialsService deviceCredentialsService
            , IBuildingStructureExtractor buildingStructureExtractor
            , IMustHaveDeviceCertificateProvider certificateProvider)
        {
            devicesProvider = allDevicesCollectionProvider;
            this.deviceCredentialsService = deviceCredentialsService;
            this.buildingStructureExtractor = buildingStructureExtractor;
            this.certificateProvider = certificateProvider;
        }

        protected override void ValidateInternal()
        {
            // Materialized once so that all three passes work on the same device list and the
            // provider is enumerated only a single time.
            IPhysicalDeviceModel[] allDevices = devicesProvider.GetAllPhysicalDevices().ToArray();
            if (allDevices != null)
            {
                ValidateSyntax(allDevices);
                ValidateMultipleEntries(allDevices);
                ValidateMustHaveCertificates(allDevices);
            }
        }

        private void ValidateMultipleEntries(params IPhysicalDeviceModel[] devices)
        {
            // Keeps the credentials content of each device that has a non-null, non-empty one.
            // Devices without content are left out and so can never be reported as duplicates.
            string[] credentialContents = devices.SelectWhere(device => device.DeviceCredentialsContent,
                credentials => !string.IsNullOrEmpty(credentials)).ToArray();

            foreach (IPhysicalDeviceModel device in devices)
            {
                // Counts how many collected contents equal this device's content. With contents
                // "x", "x" and null, the list is ["x","x"]. The first two devices each count 2 and
                // each gets its own error. The third device's null matches nothing.
                if (credentialContents.Count(entry => entry.Equals(device.DeviceCredentialsContent)) > 1)
                {
                    string message = string.Format(Resources.DeviceCertificateIsNotUnique, device.EntityName);
                    CreateValidationEntry(device.Id, message, ErrorLevel.Error);
                }
            }
        }

        private void ValidateSyntax(params IPhysicalDeviceModel[] devices)
        {
            foreach (IPhysicalDeviceModel device in devices)
            {
                // A non-null result is judged by its Result value. A null result sends the device
                // to the service's own validity check in the else branch.
                IDeviceCredentials result = deviceCredentialsService.CreateCredentials(device);
                if (result != null)
                {
                    switch (result.Result)
                    {
                        case DeviceCredentialsResult.NoCertificate:
                        // The default label shares this block, so any result not listed here
                        // produces the missing-certificate warning rather than an error.
                        default:
                        {
                            //Allow projects with outdated device plug-ins fallback to default password.
                            string message = string.Format(Resources.DeviceCertificateIsMissing, device.EntityName);
                            CreateValidationEntry(device.Id, message, ErrorLevel.Warning);
                            break;
                        }
                        case DeviceCredentialsResult.WrongDevice:
                        {
                            //We can check this only for new device plug-ins. 
                            string message = string.Format(Resources.DeviceCertificateIsFromWrongDevice, device.EntityName);
                            CreateValidationEntry(device.Id, message, ErrorLevel.Error);
                            break;
                        }
                        case DeviceCredentialsResult.Invalid:
                        {
                            string message = string.Format(Resources.DeviceCertificateIsNotValid, device.EntityName);
                            CreateValidationEntry(device.Id, message, ErrorLevel.Error);
                            break;
                        }
                        // A successful result adds no message.
                        case DeviceCredentialsResult.Success:
                        {
                            //do nothing.
                        }
                        break;
                    }
                }
                else
                {
                    // When the check fails, the service supplies the message text itself, and it
                    // is recorded as a warning.
                    if (deviceCredentialsService.IsCredentialsValid(device, device.DeviceCredentialsContent, out var message) == false)
                    {
                        CreateValidationEntry(device.Id, message, ErrorLevel.Warning);
                    }
                }
            }
        }

        private void ValidateMustHaveCertificates(IPhysicalDeviceModel[] devices)
        {
            foreach (IPhysicalDeviceModel device in devices)
            {
                // Devices for which TryValidateCertificate returns false are skipped. An error is
                // added only when it returns true and reports the device as not a must-have
                // device.
                if (certificateProvider.TryValidateCertificate(device, out bool isMustHaveDevice))
                {
                    if (isMustHaveDevice == false)
                    {
                        string message = string.Format(Resources.DeviceCertificateIsMustBePwMacTypeCertificate, device.EntityName);
                        CreateValidationEntry(device.Id, message, ErrorLevel.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the navigation requests from the device id with the "ProjectCheck" root tag, then
        /// adds the message with the given level under the shared header.
        /// </summary>
        private void CreateValidationEntry(IIdObject deviceId, string message, ErrorLevel errorLevel)
        {
            var navigationRequest = buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(deviceId, "ProjectCheck").ToList();
            Add(new ValidationMessage(ValidationHeader, errorLevel, message, navigationRequest));
        }
    }
}
