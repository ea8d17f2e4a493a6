/*
 * Converts a list of imported project entries in place. It first sorts entries by file path into
 * devices, components, subcomponents, locations, location associations and firmware images. When
 * exactly one firmware package can be matched to the single DCS device, it creates paired
 * location/subcomponent associations for each subcomponent whose component is tied to a location,
 * then renumbers the sort indices under each affected location. Project parts without a system
 * type are given KNX whether or not firmware was found. The result's status and message come from
 * the errors and warnings collected on the filtered content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// Version step handler whose only public entry is Execute; all state lives in the injected
    /// services and in the entry list passed in.
    /// </summary>
    public class MajorChangeHandler30To31 : IMajorChangeHandler
    {
        private const string XmlFileExtension = ".xml";
        private const string XmlElementSystemType = "SystemType";
        private const string XmlElementTypeUrn = "TypeUrn";
        private const string TypedElementToZoneCollection = "te2z";
        private const string LocationCollectionName = "locations";
        private const string SubComponentCollectionName = "genericsubcomponents";
        private const string ProjectPartsCollectionName = "projectparts";
        private const string TypedElementCategoryName = "typedelement";
        private const string SubComponentCategoryName = "genericsubcomponent";
        private const string LocationTypeName = "Location";
        private const string SystemTypeKnx = "KNX";
        /// <summary>
        /// Matches one path segment made of a literal dollar sign followed by a hyphenated
        /// 8-4-4-4-12 run of hex digits.
        /// </summary>
        private const string GuidFileExpression = "\\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}";

        /// <summary>
        /// The patterns are anchored at both ends, so a component or subcomponent path, which
        /// extends a device path, does not match the device pattern.
        /// </summary>
        private static readonly Regex DevicesPathExpression = new Regex("^projects/" + GuidFileExpression + "/projectparts/" + GuidFileExpression + "/devices/" + GuidFileExpression + ".xml$");
        private static readonly Regex ComponentsPathExpression = new Regex("^projects/" + GuidFileExpression + "/projectparts/" + GuidFileExpression + "/devices/" + GuidFileExpression + "/subdevices/" + GuidFileExpression + "/genericcomponents/" + GuidFileExpression + ".xml$");
        private static readonly Regex SubComponentsPathExpression = new Regex("^projects/" + GuidFileExpression + "/projectparts/" + GuidFileExpression + "/devices/" + GuidFileExpression + "/subdevices/" + GuidFileExpression + "/genericcomponents/" + GuidFileExpression + "/genericsubcomponents/" + GuidFileExpression + ".xml$");
        /// <summary>
        /// A location may sit one to ten typedelements levels below the project.
        /// </summary>
        private static readonly Regex TypedElementPathsExpression = new Regex("^projects/" + GuidFileExpression + "(/typedelements/" + GuidFileExpression + "){1,10}.xml$");
        private static readonly Regex FirmwaresPathExpression = new Regex("^projects/" + GuidFileExpression + "/firmwares/" + GuidFileExpression + ".bin$");
        /// <summary>
        /// Upper-cased enum name; each device's SystemType value is compared against it with
        /// case-sensitive Equals.
        /// </summary>
        private static readonly string DcsSystemIdentifier = SystemTypeEnum.Dcs.ToString().ToUpper();

        private readonly IMajorChangeHandlerFirmwareService firmwareService;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        private readonly IEventAggregator eventAggregator;
        private readonly IAssociationService associationService;

        public MajorChangeHandler30To31(IMajorChangeHandlerFirmwareService firmwareService, ILocalDevicePackageCollection localDevicePackageCollection, IAssociationService associationService, IEventAggregator eventAggregator)
        {
            this.firmwareService = firmwareService;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.eventAggregator = eventAggregator;
            this.associationService = associationService;
        }

        /// <summary>
        /// Mutates entries: it adds new association entries and SystemType elements, and it
        /// rewrites sort indices and SmartIndex values.
        /// </summary>
        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            var content = FilterContent(entries);
            // Checks the verified firmware list, not the raw bin files. It becomes true only when
            // FilterNecessaryDevices selected exactly one package for exactly one DCS device.
            var decision = content.Firmwares.Any();

            if (decision)
            {

                // Must run before UpdateSortIndices, because the associations added here decide
                // which locations are renumbered.
                CreateAndAddAssociations(entries, content, newProjectId, out IList<ComponentLocationAssociation> created);
                UpdateSortIndices(entries, created);

            }

            AddMissingSystemTypeToProjectParts(entries);

            // Components.Any covers every classified component, so a project with components but
            // no selected firmware ends with Error status.
            return CreateResultFromConditions(decision, content.Components.Any(), content.Warnings, content.Errors);
        }

        /// <summary>
        /// For each projectparts entry whose Configuration-namespace SystemType element is absent
        /// or has an empty value, appends a SystemType element with the value KNX. Non-empty values
        /// are left unchanged.
        /// </summary>
        private static void AddMissingSystemTypeToProjectParts(IEnumerable<IEntry> entries)
        {
            foreach (var xmlEntry in entries.OfType<IXmlEntry>().Where(xmlEntry => xmlEntry.Collection == ProjectPartsCollectionName))
            {
                if (string.IsNullOrEmpty(xmlEntry.Content.Element(XmlNamespace.Configuration + XmlElementSystemType)?.Value))
                {
                    xmlEntry.Content.Add(new XElement(XmlNamespace.Configuration + XmlElementSystemType, SystemTypeKnx));
                }
            }

        }

        private IMajorChangeResult CreateResultFromConditions(bool firmwareAvailable, bool containsComponents, IList<string> warningMessages, IList<string> errorMessages)
        {
            // Empty or null strings do not count as messages when choosing the status.
            var existWarnings = warningMessages.Any(warn => !string.IsNullOrEmpty(warn));
            var existErrors = errorMessages.Any(err => !string.IsNullOrEmpty(err));

            // Error wins over Warning. Missing firmware with components present is also an error,
            // even when the Errors list is empty.
            var status = ((containsComponents && !firmwareAvailable) || existErrors) ? MajorChangeResultStatus.Error :
                existWarnings ? MajorChangeResultStatus.Warning :
                MajorChangeResultStatus.Success;

            // Aggregate throws on an empty list, but each branch is reached only after Any found a
            // non-empty message. For example, errors "A" and "B" give "A\nB".
            var message = existErrors ? errorMessages.Aggregate((result, add) => result + "\n" + add) :
                (containsComponents && !firmwareAvailable) ? Resources.Resources.ProjectConversionFirmwareMissing :
                existWarnings ? warningMessages.Aggregate((result, add) => result + "\n" + add) :
                string.Empty;

            return new MajorChangeResult
            {
                Status = status,
                Message = message
            };
        }

        /// <summary>
        /// Update Sort-Index rely on associations (not coherence because in case of typedelement to zone are no association yet in list)
        /// If the smart index(sortIndex) content in xml entry exist also over write it with the one form association
        /// </summary>
        /// <param name="entries"></param>
        /// <param name="associations"></param>
        private void UpdateSortIndices(IList<IEntry> entries, IList<ComponentLocationAssociation> associations)
        {
            // LocationToComponent holds the association whose source is the location, so
            // Source.Href is the location URI. Distinct stops a location from being renumbered
            // once per created subcomponent.
            var locationsUris = associations.Select(assoc => assoc.LocationToComponent.Source.Href).Distinct().ToArray();

            for (int i = 0; i < locationsUris.Length; i++)
            {
                var locationUri = locationsUris[i];

                // Xml entries whose parent URI is the location are numbered together with its
                // associations through their SmartIndex element.
                var childDevices = entries.OfType<IXmlEntry>()
                    .Where(entry => locationUri.Equals(entry.GetParentUri() ?? string.Empty)).ToArray();

                // Associations in the te2z collection are kept out of the renumbering, in both
                // directions.
                var forwarAssoc = entries.OfType<IAssocEntry>()
                    .Where(assoc => !assoc.Uaid.Equals(TypedElementToZoneCollection) && assoc.Source.Href.Equals(locationUri)).ToArray();

                var backWayAssoc = entries.OfType<IAssocEntry>()
                    .Where(assoc => !assoc.Uaid.Equals(TypedElementToZoneCollection) && assoc.Target.Href.Equals(locationUri)).ToArray();

                // Forward associations come first in the concatenation. OrderBy is stable, so
                // entries with equal keys keep that order.
                UpdateSortIndices(forwarAssoc.Cast<IEntry>().Concat(childDevices).ToArray(), backWayAssoc);
            }

        }

        /// <summary>
        /// Assigns 1, 2, 3 and so on in ascending order of each entry's current key. Associations
        /// get the number in Target.SortIndex, xml entries in SmartIndex. For example, keys "2",
        /// "3.01", "3.02" and "5" become "1" to "4".
        /// </summary>
        private void UpdateSortIndices(IEntry[] sortableEntries, IAssocEntry[] backWayAssocs)
        {
            int index = 1;
            // Keys are compared as strings, not numbers, so "10" sorts before "9", and entries
            // with a null key sort first.
            foreach (IEntry entry in sortableEntries.OrderBy(entry => GetOrderValue(entry, assoc => assoc.Target.SortIndex)))
            {
                if (entry is IAssocEntry assocEntry)
                {
                    var stringIndex = index.ToString(CultureInfo.InvariantCulture);
                    assocEntry.Target.SortIndex = stringIndex;
                    // Keeps the mirrored association's source end in step with the new target
                    // index.
                    UpdateBackwaySortIndex(backWayAssocs, assocEntry, stringIndex);
                    index++;
                }
                else if (entry is IXmlEntry xmlEntry)
                {
                    // Post-increment hands out the current number and then advances it, just like
                    // the association branch.
                    xmlEntry.SetElementValue("SmartIndex", index++.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Looks for the association whose source and target hrefs are swapped. If there is none,
        /// nothing changes; if there are several, SingleOrDefault throws.
        /// </summary>
        private void UpdateBackwaySortIndex(IAssocEntry[] backWayAssocs, IAssocEntry assocEntry, string index)
        {
            var backAssoc = backWayAssocs.SingleOrDefault(assoc =>
                assocEntry.Source.Href.Equals(assoc.Target.Href) && assocEntry.Target.Href.Equals(assoc.Source.Href));

            if (backAssoc != null)
            {
                backAssoc.Source.SortIndex = index;
            }

        }

        /// <summary>
        /// Returns Sortindex of entry; if entry is an associtation the function selects have form observer; default is the target sortindex.
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="assocSortIndex">Split point to retrieve from observer</param>
        /// <returns></returns>
        private string GetOrderValue(IEntry entry, Func<IAssocEntry, string> assocSortIndex = null)
        {
            // With no selector, the target sort index is used. The only caller passes that same
            // selector explicitly.
            if (entry is IAssocEntry assoc) return (assocSortIndex ?? (defaultAssoc => defaultAssoc.Target.SortIndex)).Invoke(assoc);
            if (entry is IXmlEntry xmlEntry) return xmlEntry.GetElementValue<string>("SmartIndex");

            return null;
        }

        /// <summary>
        /// Gathers every generated pair so the caller can renumber the affected locations.
        /// Afterwards it runs the extension check, which may add a warning.
        /// </summary>
        private void CreateAndAddAssociations(IList<IEntry> entries, VerifiedProjectContent content, string newProjectId, out IList<ComponentLocationAssociation> createdAssociations)
        {
            createdAssociations = new List<ComponentLocationAssociation>();

            // ToList runs the lazy query once; the loop and the project check then share the
            // result.
            var locationRelationsContents = EvaluateRelationships(content).ToList();

            foreach (var location in locationRelationsContents)
            {
                // The method yields lazily, so ForEach is what actually creates the associations
                // and adds them to entries.
                CreateLocationToSubComponentAssociations(entries, location, content.LocationAssociations).ForEach(createdAssociations.Add);
            }

            // Execute calls this only when a firmware was selected, so FirstOrDefault returns that
            // single package.
            if (EvaluateProjetCheck(newProjectId, locationRelationsContents, content.Firmwares.FirstOrDefault(), out string message))
            {
                content.Warnings.Add(message);
            }
        }

        private IEnumerable<ComponentLocationAssociation> CreateLocationToSubComponentAssociations(IList<IEntry> entries, LocationRelationContent locationComponents, IList<IAssocEntry> locationAssociations)
        {
            var locationId = locationComponents.Location.GetEntityId();

            // The file name without its ".xml" suffix serves as the location href.
            var locationUri = locationComponents.Location.FileName.Substring(0, locationComponents.Location.FileName.Length - XmlFileExtension.Length);

            foreach (var component in locationComponents.Components)
            {
                var componentUid = component.Component.GetEntityId();

                // Searches the whole project's location associations, not just this location's. It
                // takes the source index when the component is the source, otherwise the target
                // index, and falls back to "5".
                string sortIndex = locationAssociations.FirstOrDefault(assoc => assoc.Source.Uid.Equals(componentUid))?.Source?.SortIndex ??
                    locationAssociations.FirstOrDefault(assoc => assoc.Target.Uid.Equals(componentUid))?.Target?.SortIndex ?? "5";

                int subIndex = 1;
                foreach (var subComponent in component.SubComponents)
                {
                    // A component index "3" with two subcomponents gives "3.01" and "3.02". D2
                    // pads to at least two digits, so the hundredth becomes "3.100".
                    yield return CreateLocationToSubComponentAssociation(entries, subComponent, locationId, locationUri, $"{sortIndex}.{subIndex++:D2}");
                }
            }
        }

        /// <summary>
        /// Creates two mirrored associations and appends both to entries. The first goes into the
        /// "&lt;subcomponent&gt;/locations" collection and points from subcomponent to location.
        /// The second goes into "&lt;location&gt;/genericsubcomponents" and points from location to
        /// subcomponent. Only the subcomponent ends carry the sort index; the location ends get the
        /// empty default.
        /// </summary>
        private ComponentLocationAssociation CreateLocationToSubComponentAssociation(IList<IEntry> entries, IXmlEntry subComponent, string locationId, string locationUri, string sortIndex)
        {
            var subComponentUid = subComponent.GetEntityId();

            var subComponentUri = subComponent.FileName.Substring(0, subComponent.FileName.Length - XmlFileExtension.Length);


            var locationToSubComponent = associationService.CreateAssociation(QualifiedName.GenericSubComponentsAndTypedElementAssociation, subComponentUri + "/locations" );
            locationToSubComponent.Removable = true;
            UpdateAssociationEnd(locationToSubComponent.Source, subComponentUid, SubComponentCategoryName, subComponentUri, sortIndex);
            UpdateAssociationEnd(locationToSubComponent.Target, locationId, TypedElementCategoryName, locationUri);
            entries.Add(locationToSubComponent);

            var subComponentToLocation = associationService.CreateAssociation(QualifiedName.GenericSubComponentsAndTypedElementAssociation, locationUri + "/genericsubcomponents");
            subComponentToLocation.Removable = true;
            UpdateAssociationEnd(subComponentToLocation.Source, locationId, TypedElementCategoryName, locationUri);
            UpdateAssociationEnd(subComponentToLocation.Target, subComponentUid, SubComponentCategoryName, subComponentUri, sortIndex);
            entries.Add(subComponentToLocation);

            // Argument order puts the location-sourced association into LocationToComponent, which
            // UpdateSortIndices reads.
            return new ComponentLocationAssociation(subComponentToLocation, locationToSubComponent);
        }

        private bool EvaluateProjetCheck(string newProjectId, IList<LocationRelationContent> locationRelationContents, IPackageDeviceModel firmware, out string message)
        {
            message = null;

            // Type URNs of firmware components that have at least one Extension subcomponent.
            // firmware is dereferenced directly and must not be null.
            var componentUrns = firmware.SubDevices.SelectMany(subDevice => subDevice.Components.Where(component => component.SubComponents.Any(subComponent => subComponent.Type.Equals(SubComponentType.Extension)))).Select(component => component.TypeUrn).ToArray();
            // Triggers when any single location holds two or more components with those URNs. It
            // then publishes a validation request for the new project and returns a hint.
            if (locationRelationContents.Any(relation => relation.Components.Count(component => componentUrns.Contains(component.Component.GetElementValue<string>(XmlElementTypeUrn))) >= 2))
            {
                eventAggregator.GetEvent<ValidateProjectOnOpeningEvent>().Publish(new ValidateProjectOnOpeningEventArgs(newProjectId));
                message = Resources.Resources.ProjectConversionSubComponentsMustbeMovedHint;
            }

            // True exactly when a message was set.
            return !string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// sortIndex defaults to an empty string, so an end written without one loses any earlier
        /// index.
        /// </summary>
        private void UpdateAssociationEnd(IAssocEndEntry end, string uid, string cat, string href, string sortIndex = "")
        {
            end.Uid = uid;
            end.Cat = cat;
            end.Href = href;
            end.SortIndex = sortIndex;
        }

        /// <summary>
        /// Yields a location only when it has at least one TypedElementsAndZonesAssociation
        /// parented by it and at least one related component.
        /// </summary>
        private IEnumerable<LocationRelationContent> EvaluateRelationships(ProjectContent content)
        {
            foreach (var location in content.Locations)
            {
                IList<IAssocEntry> matchedLocationAssociations = GetContainedAssociations(location.GetEntityId(), QualifiedName.TypedElementsAndZonesAssociation, content.LocationAssociations);

                if (matchedLocationAssociations.Any())
                {
                    var components = GatherComponentsForLocation(content, matchedLocationAssociations);

                    // Any and ToList each enumerate the lazy component query separately, so the
                    // matching runs twice.
                    if (GatherComponentsForLocation(content, matchedLocationAssociations).Any())
                    {
                        yield return new LocationRelationContent(location, components.ToList());
                    }
                }
            }
        }

        /// <summary>
        /// A component counts as related when one of the location's associations targets it, or
        /// when an association parented by it has a Uid equal to its own id. Both lookups throw if
        /// more than one entry matches.
        /// </summary>
        private IEnumerable<ComponentRelationContent> GatherComponentsForLocation(ProjectContent content, IList<IAssocEntry> locationAssociations)
        {
            foreach (var component in content.Components)
            {
                var matchedComponentAssociation = locationAssociations.SingleOrDefault(assoc => assoc.Target.Uid.Equals(component.GetEntityId()));
                var matchedSubComponentAssociation = GetContainedAssociations(component.GetEntityId(), QualifiedName.GenericSubComponentsAndTypedElementAssociation, content.LocationAssociations)
                    .SingleOrDefault(assoc => assoc.Uid.Equals(component.GetEntityId()));

                if (matchedComponentAssociation != null || matchedSubComponentAssociation != null)
                {
                    // Subcomponents come from the verified content, which holds only those kept by
                    // FilterNecessarySubComponents.
                    yield return new ComponentRelationContent(component, GetSubComponentsPerComponent(component, content.SubComponents));
                }
            }
        }

        private IEnumerable<IXmlEntry> GetSubComponentsPerComponent(IXmlEntry component, IList<IXmlEntry> subComponents)
        {
            // A subcomponent belongs to a component when its parent id equals the component's
            // entity id.
            var parentId = component.GetEntityId();

            foreach (var subComponent in subComponents)
            {
                if (parentId.Equals(subComponent.GetParentId()))
                {
                    yield return subComponent;
                }
            }
        }

        private IList<IAssocEntry> GetContainedAssociations(string entityId, QualifiedName parentType, IList<IAssocEntry> associations)
        {
            // The parent id is resolved relative to parentType, so the same association can have
            // different parents under different types.
            return associations.Where(assoc => entityId.Equals(assoc.GetParentId(parentType))).ToList();
        }

        /// <summary>
        /// Sorts xml, association and bin entries into buckets, then copies components, locations
        /// and location associations into the verified content. Devices, subcomponents and
        /// firmwares reach it only through the filter steps.
        /// </summary>
        private VerifiedProjectContent FilterContent(IList<IEntry> entries)
        {
            var result = new ProjectContent();

            FilterFiles(result, entries.OfType<IXmlEntry>().ToList());
            FilterFiles(result, entries.OfType<IAssocEntry>().ToList());
            // Each matching bin file is loaded as firmware right here, before any device is
            // examined.
            FilterFiles(result, entries.OfType<IBinEntry>().ToList());

            var verifiedContent = new VerifiedProjectContent(result.Components, result.Locations, result.LocationAssociations);

            if (result.Firmwares.Any())
            {
                FilterNecessaryDevices(verifiedContent, result.Devices, result.Firmwares);
                // Must follow FilterNecessaryDevices, because it resolves the package from the
                // devices and firmwares that step added.
                FilterNecessarySubComponents(verifiedContent, result.SubComponents);

                return verifiedContent;
            }

            return verifiedContent;
        }

        private void FilterFiles(ProjectContent result, IList<IXmlEntry> entries)
        {
            foreach (var entry in entries)
            {
                // The else-if chain puts an entry into the first bucket whose pattern matches;
                // unmatched entries are ignored.
                if (DevicesPathExpression.IsMatch(entry.FileName))
                {
                    result.Devices.Add(entry);
                }
                else if (ComponentsPathExpression.IsMatch(entry.FileName))
                {
                    result.Components.Add(entry);
                }
                else if (SubComponentsPathExpression.IsMatch(entry.FileName))
                {
                    result.SubComponents.Add(entry);
                }
                else if (TypedElementPathsExpression.IsMatch(entry.FileName) && NodeValueEquals(entry, "Type", LocationTypeName))
                {
                    result.Locations.Add(entry);
                }
            }
        }

        private void FilterFiles(ProjectContent result, IList<IAssocEntry> entries)
        {
            foreach (var entry in entries)
            {
                // Only associations in the Z2TeNotEnterprise collection are treated as location
                // associations.
                if (entry.CollectionMatches(QualifiedName.Z2TeNotEnterprise))
                {
                    result.LocationAssociations.Add(entry);
                }
            }
        }

        private void FilterFiles(ProjectContent result, IList<IBinEntry> entries)
        {
            foreach (var entry in entries)
            {
                if (FirmwaresPathExpression.IsMatch(entry.FileName))
                {
                    result.Firmwares.Add(this.firmwareService.LoadFirmwareFromBinEntry(entry));
                }
            }
        }

        /// <summary>
        /// No DCS device adds nothing and reports no error. One DCS device leads to a firmware
        /// lookup. Two or more produce the ambiguous-firmware error.
        /// </summary>
        private void FilterNecessaryDevices(VerifiedProjectContent result, IList<IXmlEntry> devices, IList<IPackageDeviceModel> firmwares)
        {
            var necessaryDevices = devices.Where(device => DcsSystemIdentifier.Equals(device.GetElementValue<string>(XmlElementSystemType))).ToArray();
            if (necessaryDevices.Length == 1)
            {
                result.Devices.Add(necessaryDevices.Single());

                var packageId = this.firmwareService.ReadPackageId(necessaryDevices.Single(), "10");
                var necessaryFirmwares = firmwares.Where(firmware => firmware.PackageId.Equals(packageId)).ToList();
                // The local device package collection is consulted only when none of the project's
                // own firmware files has the package id.
                if (!necessaryFirmwares.Any() && this.localDevicePackageCollection[packageId] != null)
                {
                    necessaryFirmwares.Add(this.localDevicePackageCollection[packageId]);
                }

                // Two project firmwares with the same package id also end here, as the
                // missing-firmware error.
                if (necessaryFirmwares.Count == 1)
                {
                    result.Firmwares.Add(necessaryFirmwares.Single());
                }
                else
                {
                    result.Errors.Add(Resources.Resources.ProjectConversionFirmwareMissing);
                }
            }
            else if(necessaryDevices.Any())
            {
                result.Errors.Add(Resources.Resources.ProjectConversionFirmwareAmbiguous);
            }
        }

        /// <summary>
        /// Keeps each subcomponent whose package type, looked up by component URN and subcomponent
        /// URN, is anything other than Contains. When no package resolves, none are kept, so no
        /// associations are created later.
        /// </summary>
        private void FilterNecessarySubComponents(VerifiedProjectContent result, IList<IXmlEntry> subComponents)
        {
            var necessarySubComponents = new List<IXmlEntry>();

            var necessaryPackage = this.ReceiveNecessaryPackage(result);
            if (necessaryPackage != null)
            {
                foreach (var subComponent in subComponents)
                {
                    var subUrn = subComponent.GetElementValue<string>(XmlElementTypeUrn);
                    var componentId = subComponent.GetParentId(QualifiedName.GenericSubComponentsAndTypedElementAssociation);
                    // Single throws unless exactly one verified component has the subcomponent's
                    // parent id.
                    var componentUrn = result.Components.Single(compont => componentId.Equals(compont.GetEntityId())).GetElementValue<string>(XmlElementTypeUrn);

                    if (necessaryPackage.GetSubComponentByTypeUrn(componentUrn, subUrn).Type != SubComponentType.Contains)
                    {
                        necessarySubComponents.Add(subComponent);
                    }
                }
            }

            necessarySubComponents.ForEach(result.SubComponents.Add);
        }

        /// <summary>
        /// Reads the package id of the first selected device and picks the firmware with that id.
        /// Returns null when there is no device, the id is empty, or nothing matches; throws when
        /// several match.
        /// </summary>
        private IPackageDeviceModel ReceiveNecessaryPackage(ProjectContent result)
        {
            var necessaryDevice = result.Devices.FirstOrDefault();

            var packageId = necessaryDevice != null ? this.firmwareService.ReadPackageId(necessaryDevice, "10") : string.Empty;
            if (string.IsNullOrEmpty(packageId))
            {
                return null;
            }

            return result.Firmwares.SingleOrDefault(fw => fw.PackageId == packageId);
        }

        private bool NodeValueEquals(IXmlEntry entry, string name, string value)
        {
            // value.Equals receives the element value, so a missing element compares unequal
            // instead of throwing.
            return value.Equals(entry.GetElementValue<string>(name));
        }

        /// <summary>
        /// Filtered view of the project, plus the warning and error messages that
        /// CreateResultFromConditions turns into the result.
        /// </summary>
        private class VerifiedProjectContent : ProjectContent
        {
            public VerifiedProjectContent(IEnumerable<IXmlEntry> components, IEnumerable<IXmlEntry> locations, IEnumerable<IAssocEntry> locationAssociations)
            {
                components.ForEach(Components.Add);
                locations.ForEach(Locations.Add);
                locationAssociations.ForEach(LocationAssociations.Add);
            }

            public IList<string> Warnings { get; } = new List<string>();
            public IList<string> Errors { get; } = new List<string>();
        }

        /// <summary>
        /// Buckets for the classified entries; each list starts empty.
        /// </summary>
        private class ProjectContent
        {
            public IList<IXmlEntry> Devices { get; } = new List<IXmlEntry>();
            public IList<IXmlEntry> Components { get; } = new List<IXmlEntry>();
            public IList<IXmlEntry> SubComponents { get; } = new List<IXmlEntry>();
            public IList<IXmlEntry> Locations { get; } = new List<IXmlEntry>();
            public IList<IAssocEntry> LocationAssociations { get; } = new List<IAssocEntry>();
            public IList<IPackageDeviceModel> Firmwares { get; } = new List<IPackageDeviceModel>();
        }

        /// <summary>
        /// A location together with its related components.
        /// </summary>
        private class LocationRelationContent
        {
            public LocationRelationContent(IXmlEntry location, IList<ComponentRelationContent> components)
            {
                Location = location;
                Components = components;
            }

            public IXmlEntry Location { get; }
            public IList<ComponentRelationContent> Components { get; }
        }

        /// <summary>
        /// A component with its subcomponents, copied into a list so later passes do not re-run the
        /// query.
        /// </summary>
        private class ComponentRelationContent
        {
            public ComponentRelationContent(IXmlEntry component, IEnumerable<IXmlEntry> subComponents)
            {
                Component = component;
                SubComponents = subComponents.ToList();
            }

            public IXmlEntry Component { get; }
            public IList<IXmlEntry> SubComponents { get; }
        }

        /// <summary>
        /// The two mirrored associations created for one subcomponent.
        /// </summary>
        private class ComponentLocationAssociation
        {
            public ComponentLocationAssociation(IAssocEntry locationToComponent, IAssocEntry componentToLocation)
            {
                LocationToComponent = locationToComponent;
                ComponentToLocation = componentToLocation;
            }

            public IAssocEntry LocationToComponent { get; }
            public IAssocEntry ComponentToLocation { get; }
        }
    }
}
