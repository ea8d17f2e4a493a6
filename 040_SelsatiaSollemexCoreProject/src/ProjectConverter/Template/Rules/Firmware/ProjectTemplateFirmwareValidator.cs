/*
 * Checks the firmware side of a template in three ordered passes that share the validation result.
 * The first pass finds a device package for each versioned device in the location tree and records
 * it in UsedFirmwares. The second runs every device restriction over the distinct packages
 * recorded there, so it depends on the first having run. The third hands the validation result and
 * configuration to each injected firmware content validator. Failures add errors and clear IsValid
 * without stopping the later passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using static Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models.Configuration;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware
{
    /// <summary>
    /// Validates whether a given installation file has all used devices in its right software version.
    /// </summary>
    public class ProjectTemplateFirmwareValidator : IProjectTemplateContentValidator
    {
        private readonly ILocatableDevicePackageCollection locatableDevicePackageCollection;
        private readonly IEnumerable<IProjectTemplateDeviceRestriction> deviceRestrictions;
        private readonly IEnumerable<IProjectTemplateFirmwareContentValidator> firmwareValidators;

        /// <summary>
        /// initializes a new instance with the specified argument
        /// </summary>
        /// <param name="locatableDevicePackageCollection"></param>
        /// <param name="deviceRestrictions"></param>
        /// <param name="firmwareValidators"></param>
        public ProjectTemplateFirmwareValidator(ILocatableDevicePackageCollection locatableDevicePackageCollection, IEnumerable<IProjectTemplateDeviceRestriction> deviceRestrictions, IEnumerable<IProjectTemplateFirmwareContentValidator> firmwareValidators)
        {
            this.locatableDevicePackageCollection = locatableDevicePackageCollection;
            this.deviceRestrictions = deviceRestrictions;
            this.firmwareValidators = firmwareValidators;
        }

        /// <inheritdoc/>
        public void Validate(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            // Must run first, because the restriction pass only sees the packages this step adds
            // to UsedFirmwares.
            VerifyDevicesFirmware(validation, configuration);
            VerifyDeviceRestrictions(validation);
            VerifyApplicationRestrictions(validation, configuration);
        }

        private void VerifyDevicesFirmware(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            // Devices are gathered from every location through
            // ProjectTemplateHelper.CollectDevices; a null location list means there are no
            // devices to check.
            var devices = configuration.Locations?.SelectMany(ProjectTemplateHelper.CollectDevices).ToArray() ?? new IDevice[0];

            foreach (var device in devices)
            {
                // Only concrete Device entries that carry a Version are checked; all others pass
                // through without a message.
                if (device is Device dp && dp.Version != null)
                {
                    var packageId = ProjectTemplateHelper.BuildPackageId(device, out var firmwareVersion);
                    // A device for which no package id can be built is skipped without an error.
                    if (packageId != null)
                    {
                        var packageDeviceModel = locatableDevicePackageCollection[packageId];
                        // The else branch covers both a package missing from the collection and a
                        // device whose template is already in UsedFirmwares; both add the same
                        // not-found error.
                        if (packageDeviceModel != null && !validation.UsedFirmwares.Any(tempFw => tempFw.Template.Equals(device)))
                        {
                            // The device's version is overwritten with the firmware version string
                            // returned by BuildPackageId, so the template carries that version in
                            // parsed form.
                            dp.Version = new Version(firmwareVersion);
                            validation.UsedFirmwares.Add(new ProjectTemplateFirmware
                            {
                                Template = dp,
                                Firmware = packageDeviceModel
                            });
                        }
                        else
                        {
                            validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.FirmwareForDeviceNotFound).Replace(device).Build());
                            validation.IsValid = false;
                        }
                    }
                }
            }
        }

        private void VerifyDeviceRestrictions(IProjectTemplateValidationResult validation)
        {
            // Every recorded package, duplicates included, is given to each restriction as
            // context; the cast requires each package to be an IPackageData.
            var packageData = validation.UsedFirmwares.Select(usedFw => usedFw.Firmware).Cast<IPackageData>().ToArray();
            // Each distinct package is checked once per restriction, so two devices sharing a
            // package lead to one check, not two.
            var foundDevices = validation.UsedFirmwares.Select(usedFw => usedFw.Firmware).Distinct().ToArray();
            foreach (var deviceModel in foundDevices)
            {
                foreach (var restriction in deviceRestrictions)
                {
                    // The second argument is always null here, and a null result counts as no
                    // objection.
                    var result = restriction.Validate(deviceModel, null, packageData);
                    if (result != null && !result.RestrictionOk)
                    {
                        validation.Details.AddError(result.RestrictionErrorMessage);
                        validation.IsValid = false;
                    }
                }
            }
        }

        private void VerifyApplicationRestrictions(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            // Each validator receives the same validation result, so its errors add to those from
            // the earlier passes.
            firmwareValidators.ForEach(validator => validator.Validate(validation, configuration));
        }
    }
}
