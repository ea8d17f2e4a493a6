/*
 * Turns the template's location tree into typed location elements on a creation project, recording
 * problems in the shared validation result instead of throwing. CreateItems runs CreateLocations,
 * which walks each top-level location and recurses through TryCreateLocation into nested ones. One
 * set of logical names is shared across the whole tree, so each new name is checked against every
 * name already taken at any depth. Missing names are filled from a fallback table that the
 * constructor builds once from the building tile templates and that is looked up by subtype and
 * icon. Any failure below a top-level location keeps that whole top-level subtree out of the
 * project.
 */
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Universal.Types;
using ILocation = Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models.ILocation;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Factories
{
    /// <summary>
    /// Part factory for <see cref="IProjectTemplateValidationResult"/>s ILocations
    /// </summary>
    public class ProjectTemplateTypedElementsFactory : IProjectTemplatePartFactory
    {
        private readonly IPropertyValidator nameValidator;
        /// <summary>
        /// Name candidates taken from the standard and advanced tile templates, searched by
        /// GetFallbackName when a template location has no usable name.
        /// </summary>
        private readonly IReadOnlyCollection<FallbackSolutionItem> entityNameFallbacks;

        /// <summary>
        /// Instantiate a new instance
        /// </summary>
        public ProjectTemplateTypedElementsFactory(IPropertyValidator nameValidator, IBuildingTileContainerConfiguration buildingTileContainerConfiguration)
        {
            this.nameValidator = nameValidator;

            // Each entry's icon is its IconId string when that parses as an integer, so "12" gives
            // 12; any other string uses ProjectTemplateIconFallback's icon for the entry's
            // subtype.
            entityNameFallbacks = new ReadOnlyCollection<FallbackSolutionItem>(buildingTileContainerConfiguration.StandardTemplates.Select(template => template.ModelTemplate)
                .Concat(buildingTileContainerConfiguration.AdvancedTemplates.Select(template => template.ModelTemplate))
                .Select(entry => new FallbackSolutionItem
                {
                    IconId = int.TryParse(entry.IconId, out var parsedIconId) ? parsedIconId : ProjectTemplateIconFallback.FindIcon(entry.SubType),
                    SubType = entry.SubType,
                    Name = entry.EntityName
                })
                .Distinct()
                .ToArray());
        }

        /// <inheritdoc cref="IProjectTemplatePartFactory"/>
        public void CreateItems(IProjectTemplateValidationResult validation, IConfiguration configuration, IProject project) => CreateLocations(validation, configuration, project);

        private void CreateLocations(IProjectTemplateValidationResult validation, IConfiguration configuration, IProject project)
        {
            try
            {
                // Only the concrete creation project exposes a settable TypedElements; any other
                // IProject gets a type-mismatch error and is left unchanged.
                if (project is ProjectCreation.Models.Project creationProject)
                {
                    // Shared by every recursive TryCreateLocation call, so a logical name taken at
                    // any depth is seen by all later locations, including names of locations that
                    // end up discarded.
                    var logicalNames = new HashSet<string>();
                    var typedElements = new List<ITypedElement>();
                    // A null location list yields an empty TypedElements list rather than leaving
                    // the property unset.
                    foreach (var item in configuration.Locations?.ToArray() ?? new ILocation[0])
                    {
                        if (TryCreateLocation(validation, item, logicalNames, out var location))
                        {
                            typedElements.Add(location);
                        }
                    }

                    // Replaces any previous TypedElements with only those top-level locations
                    // whose whole subtree succeeded.
                    creationProject.TypedElements = typedElements;
                }
                else
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericProjectTypeDoesNotMatch)
                        .Replace("{Type}", ProjectTemplateConverterResource.CreationTypeLocation)
                        .Build());
                    validation.IsValid = false;
                }
            }
            catch (Exception exception)
            {
                // Any exception thrown while building, including from the name validator or
                // converters, becomes a validation error, so the caller sees IsValid false instead
                // of an exception.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericCreationExceptionOccured)
                    .Replace("{Type}", ProjectTemplateConverterResource.CreationTypeLocation)
                    .Replace(exception)
                    .Build());
                validation.IsValid = false;
            }
        }

        /// <summary>
        /// Builds one location and, recursively, its children; returns false when this location
        /// lacks an Id or when any descendant failed, though a location object is still produced in
        /// the latter case.
        /// </summary>
        private bool TryCreateLocation(IProjectTemplateValidationResult validation, ILocation template, HashSet<string> names, out ITypedElement location)
        {
            var result = true;
            if (template.Id.HasValue)
            {
                var id = template.Id.GetValueOrDefault();
                // A missing type string, or one the enum converter does not turn into a
                // TypedElementSubTypeEnum, falls back to Other.
                var subType = template.Type != null && ElementSubTypeConverter.ConvertFromString(template.Type) is TypedElementSubTypeEnum parsedSubType
                    ? parsedSubType
                    : TypedElementSubTypeEnum.Other;

                var iconId = template.IconId ?? ProjectTemplateIconFallback.FindIcon(subType);

                // A blank name takes the fallback entry matching both subtype and icon, e.g. an
                // unnamed location with subtype X and icon 5 uses the tile template name
                // registered for X with icon 5, else the generic location text.
                var name = string.IsNullOrWhiteSpace(template.Name) ? GetFallbackName(subType, iconId) : template.Name;
                var logicalName = nameValidator.CreateLogicalName(names, name);
                // Registered before recursing so no child can be given the parent's logical name.
                names.Add(logicalName);
                var childLocations = new List<ITypedElement>();
                foreach (var item in template.Locations?.ToArray() ?? new ILocation[0])
                {
                    if (TryCreateLocation(validation, item, names, out var childLocation))
                    {
                        childLocations.Add(childLocation);
                    }
                    else
                    {
                        // The failed child is left out of childLocations, and this false result
                        // makes the caller drop this location as well, so the failure climbs to
                        // the top-level entry.
                        result = false;
                    }
                }

                // RefIds keeps only devices that have an Id, since a missing Id becomes -1 and is
                // filtered out; the query stays deferred over template.Devices.
                location = new TypedElement
                {
                    Id = id,
                    Name = name,
                    Type = TypedElementTypeEnum.Location,
                    TypedElements = childLocations,
                    IconId = iconId,
                    SubType = subType,
                    LogicalName = logicalName,
                    UiType = UiTypeEnum.Undefined,
                    RefIds = template.Devices.Select(device => device.Id ?? -1).Where(refId => refId >= 0)
                };
            }
            else
            {
                // Without an Id neither this location nor any of its children is built; the error
                // text is filled in from the template itself.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.LocationCreationFailure).Replace(template).Build());
                validation.IsValid = false;
                location = null;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Among fallbacks with the given subtype, the first whose icon matches supplies the name;
        /// when none matches, the generic location resource text is used.
        /// </summary>
        private string GetFallbackName(TypedElementSubTypeEnum subType, int iconId) => entityNameFallbacks
            .Where(fallback => fallback.SubType == subType)
            .ToArray()
            .FirstOrDefault(fallback => fallback.IconId == iconId)?.Name ?? ProjectTemplateConverterResource.CreationTypeLocation;

        private static readonly TypeConverter ElementSubTypeConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum)); // is used to parse the value given in the template

        /// <summary>
        /// One fallback name entry; subtype and icon together select its name.
        /// </summary>
        private class FallbackSolutionItem
        {
            public TypedElementSubTypeEnum SubType { get; set; }
            public int IconId { get; set; }
            public string Name { get; set; }
        }
    }
}
