/*
 * Checks that the functions a project template places under its locations can be hosted by the
 * visualization firmwares already listed in the validation result. Validate collects every
 * function from the configuration's locations and groups the functions by device id. It then looks
 * up each id's firmware among the used firmwares. A firmware that counts as a visu master or a
 * visu host is checked for manual data points, auto-wired channel capacity and a per-project
 * function limit. Other firmwares, and functions whose device id has no firmware, record errors.
 * All outcomes go into the shared validation object: errors clear IsValid, warnings set
 * HasWarnings, and matched functions become dependencies of their used firmware.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Channel;
using System;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware
{
    public class ProjectTemplateFirmwareVisualizationValidator : IProjectTemplateFirmwareContentValidator
    {
        /// <summary>
        /// Feature lookups here decide whether a firmware may host visualization functions at all.
        /// </summary>
        private readonly Modules.SelsatiaDevice.Contracts.Package.IFeatureService featureService;

        public ProjectTemplateFirmwareVisualizationValidator(Modules.SelsatiaDevice.Contracts.Package.IFeatureService featureService)
        {
            this.featureService = featureService;
        }

        public void Validate(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            // Materialised once, because the array is walked repeatedly, once per distinct device
            // id and again for the project-wide limit.
            var functions = CollectFunctions(configuration).ToArray();
            VerifyFunctions(validation, functions);
        }

        private IEnumerable<IFunction> CollectFunctions(IConfiguration configuration)
        {
            // A configuration without locations yields an empty sequence, so validation then adds
            // nothing.
            return configuration
                .Locations
                ?.SelectMany(ProjectTemplateHelper.CollectFunctions)
                ?? new IFunction[0];
        }

        private void VerifyFunctions(IProjectTemplateValidationResult validation, params IFunction[] functions)
        {
            // Device ids may be null; a null id is kept as its own group.
            var usedDeviceIds = functions
                .Select(function => function.DeviceId)
                .Distinct()
                .ToArray();

            for (int i = 0; i < usedDeviceIds.Length; i++)
            {
                var usedDeviceId = usedDeviceIds[i];
                var deviceFunctions = functions
                    .Where(function => function.DeviceId == usedDeviceId)
                    .ToArray();

                // The firmware is matched by template id; SingleOrDefault throws if two used
                // firmwares share the same template id.
                var device = validation.UsedFirmwares.SingleOrDefault(fw => fw.Template.Id == usedDeviceId)?.Firmware;

                if (device != null)
                {
                    // Only masters or hosts get the detailed checks; any other firmware fails with
                    // a single error for the whole device.
                    if (IsVisuMaster(device) || IsVisuHost(device))
                    {
                        VerifyDeviceFunctions(validation, device, deviceFunctions);
                        VerifyDeviceAutoWiredFunctions(validation, device, deviceFunctions);
                        // Receives every collected function, not just this device's, so the
                        // per-project limit is compared against the configuration's total count.
                        // This check runs again for each hosting device.
                        VerifyApplicationRestrictions(validation, device, functions);
                    }
                    else
                    {
                        validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationDeviceIsNoHost)
                            .Replace(device)
                            .Build());
                        validation.IsValid = false;
                    }
                }
                else if(usedDeviceId.HasValue)
                {
                    // Reached only for a non-null id without firmware; functions whose device id
                    // is null and unmatched add no message.
                    foreach (var function in deviceFunctions)
                    {
                        validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationMissingHostingDevice)
                            .Replace(function)
                            .Build());
                        validation.IsValid = false;
                    }
                }
            }
        }

        private bool IsVisuMaster(IPackageDeviceModel firmware)
        {
            // Blocks on the asynchronous feature query until it completes.
            return featureService.IsFeatureAvailable(firmware, FeatureEnum.EhVisuMaster).Result;
        }

        private bool IsVisuHost(IPackageDeviceModel firmware)
        {
            // A host is a firmware that does not report visu master couplings yet exposes at least
            // one function in some sub-device.
            return  !featureService.IsFeatureAvailable(firmware, FeatureEnum.ReportsVisuMasterCouplings).Result
                    && FirmwareContainsFunctions(firmware);
        }

        /// <summary>
        /// True when any sub-device has at least one function; a firmware with no sub-devices is
        /// not a host.
        /// </summary>
        private static readonly Predicate<IPackageDeviceModel> FirmwareContainsFunctions = (firmware) => firmware.SubDevices.Any(subDevice => subDevice.Functions.Any());

        private void VerifyDeviceFunctions(IProjectTemplateValidationResult validation, IPackageDeviceModel firmware, params IFunction[] functions)
        {
            if (firmware != null)
            {
                // The used-firmware entry is found by Equals on the firmware model, because it
                // owns the Dependencies collection filled below.
                var usedFirmware = validation.UsedFirmwares.FirstOrDefault(usedFw => usedFw.Firmware.Equals(firmware));

                if (usedFirmware != null)
                {
                    foreach (var fw in functions)
                    {
                        // On failure the helper has already logged an error and cleared IsValid,
                        // so this function is just skipped here.
                        if (TryFindFunctionChannel(validation, firmware, fw, out var firmwareFunction, out var firmwareChannel))
                        {
                            var valid = true;

                            // Only manually assigned channels have their data points compared;
                            // auto-wired channels are checked for capacity in
                            // VerifyDeviceAutoWiredFunctions instead.
                            if (firmwareChannel.AssignmentType == DataAssignmentType.Manual)
                            {
                                foreach (var datapoint in firmwareChannel.DataPoints)
                                {
                                    var matchingDatapoints = FindMatchingDatapoints(fw, datapoint);
                                    if (matchingDatapoints != null)
                                    {
                                        // Matching is by index. For example, two template data
                                        // points with index 3 against firmware index 3 is an
                                        // error. Zero matches is only a warning, and only if the
                                        // firmware data point is mandatory; a missing optional
                                        // data point passes silently.
                                        if (matchingDatapoints.Length > 1)
                                        {
                                            validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationDatapointTooManyIndexes)
                                                .Replace("Index", datapoint)
                                                .Replace("Name", fw)
                                                .Build());
                                            validation.IsValid = false;
                                            valid = false;
                                        }
                                        else if (matchingDatapoints.Length < 1 && datapoint.Mandatory)
                                        {
                                            validation.Details.AddWarn(new MessageBuilder(ProjectTemplateConverterResource.VisualizationDatapointMissing)
                                                .Replace(datapoint)
                                                .Replace(fw)
                                                .Build());
                                            validation.HasWarnings = true;
                                        }
                                    }
                                }
                            }

                            // A duplicate-index error stops the dependency from being recorded,
                            // but a missing mandatory data point does not.
                            if(valid)
                            {
                                // Each template function is linked to the firmware function and
                                // channel it resolved to.
                                usedFirmware.Dependencies.Add(fw, new IPackageModelBase[] { firmwareFunction, firmwareChannel });
                            }
                        }
                    }
                }
                else
                {
                    validation.Details.AddError(ProjectTemplateConverterResource.VisualizationFirmwareForHostNotFound);
                    validation.IsValid = false;
                }
            }
            else
            {
                validation.Details.AddError(ProjectTemplateConverterResource.VisualizationFirmwareForHostNotFound);
                validation.IsValid = false;
            }
        }

        private void VerifyApplicationRestrictions(IProjectTemplateValidationResult validation, IPackageDeviceModel visuFirmware, IFunction[] functions)
        {
            // The first sub-device with a positive FunctionsPerProject supplies the limit; a zero
            // or missing value means no limit is enforced.
            var subDevice = visuFirmware
                .SubDevices
                .FirstOrDefault(subDevice => subDevice.Applications?.Visualization?.FunctionsPerProject > 0);

            if (subDevice != null)
            {
                int maximumAllowedFunctions = subDevice.Applications.Visualization.FunctionsPerProject;

                // For example, a limit of 20 with 25 collected functions adds one error that
                // reports both numbers.
                if (functions.Length > maximumAllowedFunctions)
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationTooManyFunctions)
                        .Replace("{MaximumAllowedFunctions}", maximumAllowedFunctions.ToString())
                        .Replace("{NumberOfFunctions}", functions.Length.ToString())
                        .Build());
                    validation.IsValid = false;
                }
            }
        }

        private bool TryFindFunctionChannel(IProjectTemplateValidationResult validation, IPackageDeviceModel firmware, IFunction function, out IPackageFunctionModel firmwareFunction, out IPackageFunctionChannelModel firmwareChannel)
        {
            // Firmware functions are matched when their TypeUrn equals the template function's
            // Type, searched across all sub-devices.
            var matchingFunctions = FindMatchingFunctions(firmware, function);
            if (matchingFunctions != null)
            {
                var matchingChannels = FindMatchingChannels(function, matchingFunctions);
                // Exactly one channel must match the template's ChannelType. Zero matches or
                // several ambiguous matches both fall through to the error below.
                if (matchingChannels != null && matchingChannels.Length == 1)
                {
                    // Single throws if the chosen channel is contained in more than one matched
                    // firmware function.
                    firmwareFunction = matchingFunctions.Single(func => func.Channels.Contains(matchingChannels[0]));
                    firmwareChannel = matchingChannels[0];
                    return true;
                }
            }

            // The out values are cleared before the error is reported, so callers must check the
            // return value before using them.
            firmwareFunction = null;
            firmwareChannel = null;
            validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationInvalidFunctionDefinition)
                .Replace(function)
                .Build());
            validation.IsValid = false;
            return false;
        }

        private IPackageFunctionModel[] FindMatchingFunctions(IPackageDeviceModel firmware, IFunction function)
        {
            var matchingFunctions = firmware
                .SubDevices
                .SelectMany(subDevice => subDevice.Functions.Where(deviceFunction => deviceFunction.TypeUrn.Equals(function.Type)));

            return matchingFunctions?.ToArray();
        }

        private IFunctionDataPoint[] FindMatchingDatapoints(IFunction function, IPackageDataPointModel firmwareDatapoint)
        {
            // A template data point matches when its Index equals the firmware data point's Index.
            var matchingDatapoints = function.DataPoints.Where(templateDatapoint => templateDatapoint.Index == firmwareDatapoint.Index);

            return matchingDatapoints?.ToArray();
        }

        private IPackageFunctionChannelModel[] FindMatchingChannels(IFunction function, params IPackageFunctionModel[] matchingFunctions)
        {
            // Only function channel models are considered; other channel types in a function's
            // Channels are dropped by OfType.
            var matchingChannels = matchingFunctions.SelectMany(matchingFunction => matchingFunction.Channels.OfType<IPackageFunctionChannelModel>().Where(channel => channel.TypeUrn.Equals(function.ChannelType)));

            return matchingChannels?.ToArray();
        }

        /// <summary>
        /// Does a very specific validation on the device firmware's auto wired functions.
        /// This is not the common case. Take care when validating other device firmwares.
        /// </summary>
        private void VerifyDeviceAutoWiredFunctions(IProjectTemplateValidationResult validation, IPackageDeviceModel firmware, IFunction[] usedFunctions)
        {
            // Keys are channel TypeUrns. Auto-wired channels that share a TypeUrn carry the same
            // count, so one entry per TypeUrn is kept.
            var deviceChannels = GetFirmwareAutoWiredChannels(firmware).GroupBy(entry => entry.Key.TypeUrn).ToDictionary(group => group.Key, group => group.First().Value);

            if(deviceChannels != null)
            {
                // Only functions whose ChannelType is the TypeUrn of some auto-wired channel take
                // part in the capacity check.
                var outbiddenFunctions = usedFunctions
                    .Where(usedFunction => deviceChannels.ContainsKey(usedFunction.ChannelType))
                    .ToArray();

                if(outbiddenFunctions != null)
                {
                    var outbiddenChannels = outbiddenFunctions
                        .Select(function => function.ChannelType)
                        .Distinct()
                        .ToArray();

                    if(outbiddenChannels != null)
                    {
                        foreach(var usedTypeUrn in outbiddenChannels)
                        {
                            // The key is present because the functions were filtered to the
                            // dictionary's keys above.
                            var availableFirmwareChannels = deviceChannels[usedTypeUrn];
                            var numberOfUsedFunctions = outbiddenFunctions.Count(function => function.ChannelType == usedTypeUrn);

                            // For example, a firmware exposing 2 device channels of a TypeUrn with
                            // 3 template functions using it fails with Available 2 and Used 3.
                            if (availableFirmwareChannels < numberOfUsedFunctions)
                            {
                                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.VisualizationTooManyAutowiredFunctions)
                                    .Replace("{TypeUrn}", usedTypeUrn)
                                    .Replace("{Available}", availableFirmwareChannels.ToString())
                                    .Replace("{Used}", numberOfUsedFunctions.ToString())
                                    .Build());
                                validation.IsValid = false;
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<KeyValuePair<IPackageFunctionChannelModel, int>> GetFirmwareAutoWiredChannels(IPackageDeviceModel firmware)
        {
            // Gathers every sub-device channel, treating a null channel list as empty; these
            // channels are the capacity pool counted below.
            var deviceChannels = firmware
                .SubDevices
                .SelectMany(subDevice => subDevice.Channels ?? new IPackageChannelModel[0])
                .ToArray();

            if(deviceChannels != null)
            {
                // Collects the distinct auto-wired channels declared by functions across all
                // sub-devices.
                var autoWiredChannels = firmware
                    .SubDevices
                    .SelectMany(subDevice => subDevice.Functions.SelectMany(function => function.Channels?.OfType<IPackageFunctionChannelModel>().Where(channel => channel.AssignmentType == DataAssignmentType.AutoWired)))
                    .Distinct()
                    .ToArray()
                    ;

                if(autoWiredChannels != null)
                {
                    foreach(var autoWiredChannel in autoWiredChannels)
                    {
                        // Capacity is the number of sub-device channels sharing the auto-wired
                        // channel's TypeUrn; for example, four such channels allow four functions.
                        var maximumAllowedUsages = deviceChannels.Count(deviceChannel => deviceChannel.TypeUrn == autoWiredChannel.TypeUrn);

                        // Pairs are yielded lazily, so this runs only when the caller enumerates
                        // it while building its dictionary.
                        yield return new KeyValuePair<IPackageFunctionChannelModel, int>(autoWiredChannel, maximumAllowedUsages);
                    }
                }
            }
        }
    }
}
