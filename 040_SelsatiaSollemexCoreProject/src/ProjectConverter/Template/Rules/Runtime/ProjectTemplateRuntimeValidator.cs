/*
 * Checks a project template's configuration against what the running application supports, adding
 * errors or warnings to a shared validation result. Validate runs four checks in a fixed order:
 * application version, visualization setting, device types, and icons. The checks do not stop
 * early, so one result can gather every problem. Errors set IsValid to false, while unsupported
 * icons only set HasWarnings. The icon check also clears those icon ids on the concrete
 * configuration models, so it changes the configuration it checks.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Runtime
{
    public class ProjectTemplateRuntimeValidator : IProjectTemplateContentValidator
    {
        /// <summary>
        /// The running Obvobex component version, set in the constructor; templates need a minimum
        /// at or below it.
        /// </summary>
        private readonly Version assemblyVersion;

        private readonly IVisualizationElementsCollection visualizationElementsCollection;

        /// <summary>
        /// Assumed minimum application version when the template does not declare one, e.g. a
        /// template without ObvobexMinVersion fails when the running Obvobex version is 4.3.
        /// </summary>
        private static readonly Version ObvobexMinFallback = new Version(4, 4);

        public ProjectTemplateRuntimeValidator(IComponentVersions componentVersions, IVisualizationElementsCollection visualizationElementsCollection)
        {
            assemblyVersion = componentVersions.Obvobex;
            this.visualizationElementsCollection = visualizationElementsCollection;
        }

        /// <summary>
        /// IsValid and HasWarnings are only ever set here to false and true, so results from
        /// earlier validators are kept, never reset.
        /// </summary>
        public void Validate(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            ValidateApplicationVersion(validation, configuration);
            ValidateVisualizationSetting(validation, configuration);
            ValidateDevices(validation, configuration);
            ValidateIcons(validation, configuration);
        }

        private void ValidateApplicationVersion(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            // With no declared minimum, 4.4 is used, so version 4.4 and later pass, while a
            // template declaring 5.0 fails on 4.4.
            if ((configuration.ObvobexMinVersion ?? ObvobexMinFallback) > assemblyVersion)
            {
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.RuntimeApplicationVersion).Replace(nameof(IConfiguration.ObvobexMinVersion), configuration, ObvobexMinFallback.ToShortString()).Build());
                validation.IsValid = false;
            }
        }

        private void ValidateVisualizationSetting(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            // The setting is checked only when at least one location yields functions; templates
            // without functions pass regardless of settings.
            if (configuration
                .Locations
                .SelectMany(ProjectTemplateHelper.CollectFunctions)
                .Any())
            {
                IProjectSettings projectSettings = configuration.Settings;
                // A missing settings object, and a VisualizationSettings value that is false or
                // unset, both fail.
                if (projectSettings == null || projectSettings.VisualizationSettings != true)
                {
                    validation.Details.AddError(ProjectTemplateConverterResource.RuntimeVisualizationSetting);
                    validation.IsValid = false;
                }
            }
        }

        private void ValidateDevices(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            foreach (IDevice device in configuration
                .Locations
                .SelectMany(ProjectTemplateHelper.CollectDevices)
                .ToArray())
            {
                // Device types not in the list are rejected, and so are listed types whose version
                // is below the listed minimum; both cases report the same message.
                if (!DevicesWhiteList.ContainsKey(device.Type))
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.RuntimeDeviceTypeNotSupported).Replace(device).Build());
                    validation.IsValid = false;
                }
                else if (DevicesWhiteList[device.Type] > device.Version)
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.RuntimeDeviceTypeNotSupported).Replace(device).Build());
                    validation.IsValid = false;
                }
            }
        }

        /// <summary>
        /// Keys use the default string comparer, so type matching is exact and case-sensitive; a
        /// repeated DeviceType would make ToDictionary throw when the class is first used.
        /// </summary>
        private static readonly IDictionary<string, Version> DevicesWhiteList = new[]
        {
            new {DeviceType = "GIGSRVKX02", MinimumVersion = new Version(2, 5)}
        }.ToDictionary(entry => entry.DeviceType, entry => entry.MinimumVersion);

        private void ValidateIcons(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            ValidateIcons(validation, configuration.Locations);
        }

        /// <summary>
        /// Walks the location tree depth first, checking each location's own icon, then its
        /// functions' icons, then its child locations through recursion.
        /// </summary>
        private void ValidateIcons(IProjectTemplateValidationResult validation, params ILocation[] locations)
        {
            foreach (ILocation location in locations)
            {
                // An icon id counts as unsupported when the visualization elements collection
                // returns null for it; locations without an icon id are skipped.
                if (location.IconId is int iconIdLocation && visualizationElementsCollection[iconIdLocation] == null)
                {
                    validation.Details.AddWarn(new MessageBuilder(ProjectTemplateConverterResource.RuntimeLocationIconNotSupported).Replace(location).Build());
                    validation.HasWarnings = true;

                    // Only the concrete Location model has its icon id cleared; other ILocation
                    // types keep the id and only get the warning.
                    if (location is Models.Configuration.Location concreteLocation)
                    {
                        concreteLocation.IconId = null;
                    }
                }

                foreach (IFunction function in location.Functions)
                {
                    if (function.IconId is int iconIdFunction && visualizationElementsCollection[iconIdFunction] == null)
                    {
                        validation.Details.AddWarn(new MessageBuilder(ProjectTemplateConverterResource.RuntimeFunctionIconNotSupported).Replace(function).Build());
                        validation.HasWarnings = true;

                        if (function is Models.Configuration.Function concreteFunction)
                        {
                            // Clearing the id drops the reference to the unsupported icon; as with
                            // locations, this applies only to the concrete Function model.
                            concreteFunction.IconId = null;
                        }
                    }
                }

                ValidateIcons(validation, location.Locations);
            }
        }
    }
}
