/*
 * Checks that a project template configuration has its required fields, and reports each missing
 * one into a shared validation result. A static table maps each template interface type to an
 * array of rule actions. Each action is built by ValidateEntry from a predicate and a message
 * factory made by CreateMessage. Validate gathers every item group from the configuration tree and
 * hands each group to ValidateConfigurationItems, which looks up the rules by the group's
 * compile-time element type and runs every rule over every item. The identifier rules call
 * TryAddUsedId on that same result object, so whatever it records is shared across all item groups
 * in one Validate call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Mandatory
{
    /// <summary>
    /// Validates mandatory fields of the project template
    /// </summary>
    public class ProjectTemplateMandatoriesValidator : IProjectTemplateContentValidator
    {
        /// <summary>
        /// Mandatory rules of the project template
        /// </summary>
        private static readonly IDictionary<Type, Action<object, IProjectTemplateValidationResult>[]> Mandatories =
            new (Type Type, Action<object, IProjectTemplateValidationResult>[] Mandatories)[]
                {
                    // configuration
                    (typeof(IConfiguration), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.FileFormatVersion != null,
                                CreateMessage<IConfiguration>(
                                    ProjectTemplateConverterResource.MandatoryConfigFileFormatVersion)),
                            ValidateEntry(
                                (validation, template) => !string.IsNullOrWhiteSpace(template.ExportToolName),
                                CreateMessage<IConfiguration>(
                                    ProjectTemplateConverterResource.MandatoryConfigToolName)),
                            ValidateEntry(
                                (validation, template) => !string.IsNullOrWhiteSpace(template.ExportToolVersion),
                                CreateMessage<IConfiguration>(
                                    ProjectTemplateConverterResource.MandatoryConfigToolVersion)),
                            ValidateEntry(
                                (validation, template) => !string.IsNullOrWhiteSpace(template.ExportToolManufacturer),
                                CreateMessage<IConfiguration>(
                                    ProjectTemplateConverterResource.MandatoryConfigToolManufacturer)),
                            ValidateEntry<IConfiguration>(
                                (validation, template) => !template.Locations.IsEmpty(),
                                CreateMessage<IConfiguration>(
                                    ProjectTemplateConverterResource.MandatoryConfigAtLeastOneLocation)),
                        }),
                    // project settings
                    (typeof(IProjectSettings), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.AlarmSystemSettings.HasValue ||
                                                          template.DoorCommunicationSettings.HasValue ||
                                                          template.LogicEditorSettings.HasValue ||
                                                          template.ScenesSettings.HasValue ||
                                                          template.SecureDeviceAccessSettings.HasValue ||
                                                          template.TimerSettings.HasValue ||
                                                          template.VisualizationSettings.HasValue,
                                CreateMessage<IProjectSettings>(
                                    ProjectTemplateConverterResource.MandatorySettingsAnyActive)),
                        }),
                    // setting entries and groups
                    (typeof(ILocation), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.Id.HasValue,
                                CreateMessage<ILocation>(
                                    ProjectTemplateConverterResource.MandatoryLocationIdNotEmpty)),
                            ValidateEntry(
                                (validation, template) =>
                                    validation.TryAddUsedId(template.Id ?? -1),
                                CreateMessage<ILocation>(
                                    ProjectTemplateConverterResource.MandatoryLocationIdUnique)),
                            ValidateEntry(
                                (validation, template) => !string.IsNullOrWhiteSpace(template.Type),
                                CreateMessage<ILocation>(
                                    ProjectTemplateConverterResource.MandatoryLocationType))
                        }),
                    (typeof(IDevice), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.Id.HasValue,
                                CreateMessage<IDevice>(
                                    ProjectTemplateConverterResource.MandatoryDeviceIdNotEmpty)),
                            ValidateEntry(
                                (validation, template) =>
                                    validation.TryAddUsedId(template.Id ?? -1),
                                CreateMessage<IDevice>(
                                    ProjectTemplateConverterResource.MandatoryDeviceIdUnique)),
                            ValidateEntry(
                                (validation, template) => !string.IsNullOrWhiteSpace(template.Type),
                                CreateMessage<IDevice>(
                                    ProjectTemplateConverterResource.MandatoryDeviceType)),
                            ValidateEntry(
                                (validation, template) => template.Version != null,
                                CreateMessage<IDevice>(
                                    ProjectTemplateConverterResource.MandatoryDeviceVersion))
                        }),
                    (typeof(IUser), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.Id.HasValue,
                                CreateMessage<IUser>(
                                    ProjectTemplateConverterResource.MandatoryUserIdNotEmpty)),
                            ValidateEntry(
                                (validation, template) =>
                                    validation.TryAddUsedId(template.Id ?? -1),
                                CreateMessage<IUser>(
                                    ProjectTemplateConverterResource.MandatoryUserIdUnique)),
                        }),
                    (typeof(IDatapoint), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.Id.HasValue,
                                CreateMessage<IDatapoint>(
                                    ProjectTemplateConverterResource.MandatoryDatapointIdNotEmpty)),
                            ValidateEntry(
                                (validation, template) => template.DeviceId.HasValue,
                                CreateMessage<IDatapoint>(
                                    ProjectTemplateConverterResource.MandatoryDatapointDeviceIdNotEmpty)),
                            ValidateEntry(
                                (validation, template) =>
                                    validation.TryAddUsedId(template.Id ?? -1),
                                CreateMessage<IDatapoint>(
                                    ProjectTemplateConverterResource.MandatoryDatapointIdUnique))
                        }),
                    (typeof(IFunction), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.Id.HasValue,
                                CreateMessage<IFunction>(
                                    ProjectTemplateConverterResource.MandatoryFunctionIdNotEmpty)),
                            ValidateEntry(
                                (validation, template) =>
                                    validation.TryAddUsedId(template.Id ?? -1),
                                CreateMessage<IFunction>(
                                    ProjectTemplateConverterResource.MandatoryFunctionIdUnique)),
                            ValidateEntry(
                                (validation, template) => template.DeviceId.HasValue,
                                CreateMessage<IFunction>(
                                    ProjectTemplateConverterResource.MandatoryFunctionDeviceIdNotEmpty)),
                            ValidateEntry(
                                (validation, template) => template.Type != null,
                                CreateMessage<IFunction>(
                                    ProjectTemplateConverterResource.MandatoryFunctionType)),
                            ValidateEntry(
                                (validation, template) => template.ChannelType != null,
                                CreateMessage<IFunction>(
                                    ProjectTemplateConverterResource.MandatoryFunctionChannelType))
                        }),
                    (typeof(IFunctionDataPoint), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.Index.HasValue,
                                CreateMessage<IFunctionDataPoint>(
                                    ProjectTemplateConverterResource.MandatoryFunctionDatapointIndex)),
                            ValidateEntry(
                                (validation, template) => template.DataPointId.HasValue,
                                CreateMessage<IFunctionDataPoint>(
                                    ProjectTemplateConverterResource.MandatoryFunctionDatapointReferenceId)),
                        }),
                    (typeof(IParameter), new Action<object, IProjectTemplateValidationResult>[]
                        {
                            ValidateEntry(
                                (validation, template) => template.Key != null,
                                CreateMessage<IParameter>(
                                    ProjectTemplateConverterResource.MandatoryParameterKeyNotEmpty)),
                            ValidateEntry(
                                (validation, template) => template.Value != null,
                                CreateMessage<IParameter>(
                                    ProjectTemplateConverterResource.MandatoryParameterValueNotEmpty))
                        }),
                }
                .ToDictionary(
                    entry => entry.Type,
                    entry => entry.Mandatories);

        /// <summary>
        /// Validates mandatory fields of the project template
        /// </summary>
        /// <param name="validation">Result of the validation</param>
        /// <param name="configuration">Configuration to validate</param>
        public void Validate(IProjectTemplateValidationResult validation, IConfiguration configuration)
        {
            // A null Locations becomes an empty array, so the location-based groups below are
            // empty rather than throwing. Each top-level location passes through
            // ProjectTemplateHelper.CollectLocations, and the results are flattened into one
            // array. Later steps enumerate it several times, which is why it is materialised.
            var locations = (configuration.Locations ?? Array.Empty<ILocation>())
                .SelectMany(ProjectTemplateHelper.CollectLocations)
                .ToArray();
            // Devices are gathered only from the collected locations, so a device is checked only
            // if it hangs off one of those locations.
            var devices = locations.SelectMany(location => location.Devices).ToArray();
            // Functions are taken per location in the same way and form the source for the two
            // function-level groups that follow.
            var functions = locations.SelectMany(location => location.Functions).ToArray();
            // These are the DataPoints entries of each function, the per-function references
            // checked for index and reference id. They are distinct from the configuration-level
            // datapoints gathered two lines below.
            var dataPoints = functions.SelectMany(function => function.DataPoints).ToArray();
            // The parameters of all functions are flattened into one group, so the key/value rules
            // run over every parameter regardless of which function owns it.
            var parameters = functions.SelectMany(function => function.Parameters).ToArray();
            // A null Datapoints list becomes empty, so ValidateConfigurationItems stops at its
            // entries.Any() check and reports nothing for this group.
            var datapoints = configuration.Datapoints ?? Array.Empty<IDatapoint>();

            // configuration mandatory fields
            ValidateConfigurationItems(validation, configuration);
            // The single settings object is wrapped by the params array into a one-element group.
            // If it is null, the type test in ValidateEntry fails, and each settings rule reports
            // its message without a real item.
            ValidateConfigurationItems(validation, configuration.Settings);
            // settings entries and groups
            ValidateConfigurationItems(validation, locations);
            // The order of these calls is the order in which the identifier rules reach
            // TryAddUsedId on the shared result: locations first, then devices, users, functions
            // and the configuration-level datapoints.
            ValidateConfigurationItems(validation, devices);
            // The generic type is inferred from the static type of Users. Rules are found only if
            // that element type is a key in the table.
            ValidateConfigurationItems(validation, configuration.Users);
            // Functions carry both an identifier rule and rules for DeviceId, Type and
            // ChannelType, all reported against the same shared result.
            ValidateConfigurationItems(validation, functions);
            // Only the Index and DataPointId presence rules apply here. No identifier is recorded
            // for these references.
            ValidateConfigurationItems(validation, dataPoints);
            // Parameters are checked only for non-null Key and Value. An empty string still
            // passes, since only null is tested.
            ValidateConfigurationItems(validation, parameters);
            // The configuration-level datapoints run last, so their identifiers meet everything
            // recorded by the earlier groups.
            ValidateConfigurationItems(validation, datapoints);
        }

        /// <summary>
        /// Validates project template for mandatory items
        /// </summary>
        /// <param name="validation">Result of the validation</param>
        /// <param name="entries">Entries to validate</param>
        /// <typeparam name="TConfiguration">Type of the project template</typeparam>
        private static void ValidateConfigurationItems<TConfiguration>(IProjectTemplateValidationResult validation, params TConfiguration[] entries)
        {
            // get verifications
            var type = typeof(TConfiguration);
            // A group is skipped silently when it is empty, when its compile-time type has no
            // entry in the table, or when that entry has no rules. Passing items typed as a
            // concrete class instead of a registered interface would therefore run no checks.
            if (entries.Any() &&
                Mandatories.ContainsKey(type) &&
                Mandatories[type].Any())
            {
                // check project template items
                foreach (var verification in Mandatories[type])
                {
                    // The loops go rule-first: one rule runs over all items before the next rule
                    // starts, so errors come out grouped by rule. A failed rule does not stop
                    // later rules on the same item. An item without an Id fails the not-empty rule
                    // and still reaches the uniqueness rule, which passes -1 to TryAddUsedId.
                    foreach (var entry in entries)
                    {
                        // The item is passed as object. Each rule action does its own type test,
                        // which is what lets actions for different interfaces share one array type
                        // in the table.
                        verification(entry, validation);
                    }
                }
            }
        }

        /// <summary>
        /// Validate the configuration of a project
        /// </summary>
        /// <param name="verification">Verification method</param>
        /// <param name="createFailureMessage">Factory method to create the failure message</param>
        /// <typeparam name="TConfiguration">Type of the tempate to validate</typeparam>
        /// <returns>Action to execute the validation</returns>
        private static Action<object, IProjectTemplateValidationResult> ValidateEntry<TConfiguration>(
            Func<IProjectTemplateValidationResult, TConfiguration, bool> verification,
            Func<TConfiguration, string> createFailureMessage)
        {
            // The returned closure captures the predicate and the message factory. Building the
            // table only creates these closures; no check runs until ValidateConfigurationItems
            // invokes them.
            return (configuration, validation) =>
            {
                // The pattern match fails for null as well as for an object of another type, and
                // both cases fall to the else branch.
                if (configuration is TConfiguration entry)
                {
                    // The predicate receives the result object first so rules such as the
                    // identifier checks can use it. A true result leaves the validation untouched.
                    if (verification(validation, entry) == false)
                    {
                        // The message is built from the failing item itself, so the text can refer
                        // to it. Each failure adds its own error, so one item can add several.
                        validation.Details.AddError(createFailureMessage(entry));
                        // IsValid is only ever set to false in this class. Once any rule fails,
                        // the result stays invalid for the rest of the run.
                        validation.IsValid = false;
                    }
                }
                else
                {
                    // For the interface types in the table, default(TConfiguration) is null, so
                    // the message factory receives no item here.
                    validation.Details.AddError(createFailureMessage(default(TConfiguration)));
                    // A missing or mistyped item counts as a failure just like a failed predicate.
                    validation.IsValid = false;
                }
            };
        }

        /// <summary>
        /// Create failure message
        /// </summary>
        /// <param name="resourceValue">Resource text</param>
        /// <typeparam name="TConfiguration">Type of the error item</typeparam>
        /// <returns>Failure message for a given errornous configuration item of project template</returns>
        private static Func<TConfiguration, string> CreateMessage<TConfiguration>(string resourceValue)
        {
            // The resource text is captured once when the table is built. Each failure then
            // creates a fresh MessageBuilder, hands it the item together with the text "invalid
            // value" through Replace, and returns the string from Build.
            return template => new MessageBuilder(resourceValue)
                .Replace(template, "invalid value")
                .Build();
        }
    }
}
