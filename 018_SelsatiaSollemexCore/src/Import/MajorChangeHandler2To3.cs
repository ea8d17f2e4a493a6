/*
 * Upgrades the XML entries of an imported project to a newer configuration layout, editing each
 * entry's XML in place. Execute first runs per-collection fixes: it fills missing logical names,
 * adds icon ids to typed elements, corrects and locks built-in user types, rewrites the self URLs
 * and file names of te2d and r2z association entries, and stamps ObjectId and Index onto channels.
 * It then parses the Capability of the first device entry into a DeviceCapability, upgrading
 * application constraints from layout 1.0 to 2.0, and writes versions, constraints and application
 * types into the first subdevice entry. Finally it folds timer and scene set entries into their
 * matching channel entries and drops them from its working list. The logical name set and the
 * per-type template cache are instance fields, so they carry over between Execute calls on the
 * same instance.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.Validation;
using XmlKeys = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.XmlConstants;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

// ReSharper disable RedundantIfElseBlock
// ReSharper disable RedundantToStringCall
// ReSharper disable RedundantToStringCallForValueType

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler2To3: IMajorChangeHandler
    {
        #region Obsolete XML Constants

        /// <summary>
        /// Holds element names that only the older layout uses; UISortIndex is read in
        /// PatchObjectIdAndIndex to derive the new ObjectId and Index values.
        /// </summary>
        private struct ObsoleteXmlConstants
        {
            public const string UiSortIndex = "UISortIndex";
        }

        #endregion

        #region Constants

        /// <summary>
        /// Keys into AssociationPatcherList; Execute passes this one for entries of the te2d
        /// collection.
        /// </summary>
        private const string TeTe2dFileNameUid = "te2d";
        /// <summary>
        /// Key into AssociationPatcherList for r2z entries, which get two patchers instead of one.
        /// </summary>
        private const string R2ZFileNameUid = "r2z";
        /// <summary>
        /// Compared with a channel's ChannelTypeUrn value in ContainsSceneSets to decide whether
        /// the conversion warning is returned.
        /// </summary>
        private const string SceneSetTypeUrn = "de.selsatia.schema.channels.SceneSet";

        /// <summary>
        /// Application type names used as the outer keys of
        /// DeviceCapability.ApplicationConstraints, matching the "type" attribute of application
        /// elements.
        /// </summary>
        private const string Devicestack = "devicestack";
        private const string Logic = "logic";
        private const string Timer = "timer";
        private const string Scenes = "scenes";

        /// <summary>
        /// Constraint keys used as the inner keys of ApplicationConstraints; some are read into
        /// DeviceConstraints and some are only moved between applications during the 1.0 to 2.0
        /// upgrade.
        /// </summary>
        private const string TotalDatapoints = "DatapointsPerDevice";
        private const string Flash = "Flash";
        private const string Ram = "RAM";
        private const string DatapointsPerTimer = "DatapointsPerTimer";
        private const string SwitchTimesPerTimer = "SwitchTimesPerTimer";
        /// <summary>
        /// Read only as an upgrade source: its devicestack value is moved to timer
        /// SwitchTimesPerTimer and never read under its own name.
        /// </summary>
        private const string MaximumNumberOfTimers = "MaximumNumberOfTimers";
        private const string ScenesPerSceneSet = "ScenesPerSceneSet";
        private const string DatapointsPerSceneSet = "DatapointsPerSceneSet";
        private const string DatapointsPerScene = "DatapointsPerScene";

        #endregion

        #region MemberVariables

        // ReSharper disable once InconsistentNaming
        private static readonly Regex UiSortIndexExpression = new Regex("^(\\w*\\-)*\\{0\\}1+$");
        // ReSharper disable once InconsistentNaming
        private static readonly Regex UiSortIndexValue = new Regex("1+$");
        /// <summary>
        /// Converts the "type" attribute of an application element into an ApplicationType inside
        /// ApplicationXmlParser.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter ApplicationTypeConverter = TypeDescriptor.GetConverter(typeof (ApplicationType));
        /// <summary>
        /// Built in the constructor rather than injected, so the set of URL rewrites is fixed for
        /// every instance.
        /// </summary>
        private readonly IAssociationPatcherList associationPatcherCollection;
        /// <summary>
        /// Caches per entity type whether its template declares a logical name, so the template is
        /// fetched about once per type for the life of this instance.
        /// </summary>
        private readonly ConcurrentDictionary<EntityType, bool> entityNeedsLogicalName = new ConcurrentDictionary<EntityType, bool>();

        /// <summary>
        /// Every logical name seen or generated so far; it is never cleared, so a later Execute
        /// call on the same instance still avoids names from earlier projects.
        /// </summary>
        private readonly HashSet<string> usedLogicalNames = new HashSet<string>();

        /// <summary>
        /// Wraps an entry's XElement for node reads and writes; each helper creates a fresh
        /// interpreter over entry.Content and keeps no reference to it after the call.
        /// </summary>
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        /// <summary>
        /// Used only to generate a unique logical name against usedLogicalNames.
        /// </summary>
        private readonly IPropertyValidator nameValidator;

        /// <summary>
        /// Serializes version, constraint and application type data into the nodes that
        /// HandleDeviceCapability adds to the subdevice.
        /// </summary>
        private readonly ISubDeviceModelParser subDeviceModelParser;

        /// <summary>
        /// Maps a room UI type or a typed element subtype to the string stored as IconId.
        /// </summary>
        private readonly IRoomToIconIdConverter roomToIconIdConverter;

        /// <summary>
        /// Supplies the entity template that TemplateHasLogicalName searches for a LogicalName
        /// element.
        /// </summary>
        private readonly ITemplateFetcher templateFetcher;
        #endregion

        public MajorChangeHandler2To3(ITemplateFetcher templateFetcher, Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            IPropertyValidator nameValidator, ISubDeviceModelParser subDeviceModelParser, IRoomToIconIdConverter roomToIconIdConverter)
        {
            this.templateFetcher = templateFetcher;
            this.xmlInterpreterCreator = xmlInterpreterCreator;
            this.nameValidator = nameValidator;
            this.subDeviceModelParser = subDeviceModelParser;
            this.roomToIconIdConverter = roomToIconIdConverter;
            associationPatcherCollection = new AssociationPatcherList();
        }

        #region IMajorChangeHandler Implementation

        /// <summary>
        /// The order of the first run matters: user logical names are derived from the old
        /// BuildInType node, so AddMissingLogicalNames must run before FixBuiltInUserSpelling
        /// renames it, and ForbidEditingOfBuiltInTypes reads the renamed node, so it must come
        /// after. Collection names are compared with exact, case-sensitive Equals.
        /// </summary>
        public IMajorChangeResult Execute(IList<IEntry> listOfEntries, string newProjectId)
        {
            // Entries that are not XML entries are skipped entirely; the result is a new list, so
            // the removals made later in TransferChannelInformation never touch listOfEntries.
            var entries = listOfEntries.OfType<IXmlEntry>().ToList();

            #region First Run

            AddMissingLogicalNames(entries);

            // Each collection filter walks the whole working list again; an entry is changed only
            // by the steps whose collection name it carries.
            entries.Where(e => e.Collection.Equals("typedelements")).Foreach(AssignIconIdToTypedElements);

            entries.Where(e => e.Collection.Equals("users")).Foreach(FixBuiltInUserSpelling);

            entries.Where(e => e.Collection.Equals("users")).Foreach(ForbidEditingOfBuiltInTypes);

            entries.Where(e => e.Collection.Equals("te2d")).Foreach(entry => PatchAssociationEntry(entry , TeTe2dFileNameUid));

            entries.Where(e => e.Collection.Equals("r2z")).Foreach(entry => PatchAssociationEntry(entry, R2ZFileNameUid));

            // Channels get ObjectId and Index from their old UISortIndex here, before
            // TransferChannelInformation overwrites UISortIndex for timer and scene set channels.
            entries.Where(e => e.Collection.Equals("channels")).Foreach(PatchObjectIdAndIndex);

            #endregion

            #region Second Run

            // Only the first devices entry and the first subdevices entry are paired; any further
            // device or subdevice entries are left as they were.
            var physicalDevice = entries.FirstOrDefault(e => e.Collection.Equals("devices"));
            if (physicalDevice != null)
            {
                // A missing subdevice entry means there is nothing to fill, so the step is skipped.
                var subDevice = entries.FirstOrDefault(e => e.Collection.Equals("subdevices"));

                if (subDevice != null)
                {
                    HandleDeviceCapability(physicalDevice, subDevice);
                }
            }

            // Removes timer and scenesets entries from the working list after merging them into
            // channels, so it runs after every step that filters by collection.
            TransferChannelInformation(entries);

            #endregion

            // Both checks read the original listOfEntries, so version and channel entries are
            // still there regardless of what the working list lost.
            if (CreatedWithObvobexV1(listOfEntries) && ContainsSceneSets(listOfEntries))
            {
                return new MajorChangeResult
                {
                    Status = MajorChangeResultStatus.WarningMessageToUser,
                    Message = Resources.Resources.ProjectConversionSceneSettingsHint
                };
            }

            return new MajorChangeResult
            {
                Status = MajorChangeResultStatus.NoErrors,
                Message = string.Empty
            };
        }

        #endregion

        #region His Little Helper

        /// <summary>
        /// Missing application type or key both give 0; values are truncated to int, and values
        /// beyond int.MaxValue, such as double.MaxValue from an unset constraint, give int.MaxValue.
        /// </summary>
        private static int GetApplicationEntry(string type, string key, DeviceCapability capability)
        {
            // When the application type is absent, typeConstraints stays null and the key lookup
            // below is skipped, leaving value at 0.
            capability.ApplicationConstraints.TryGetValue(type, out var typeConstraints);
            double value = 0;
            typeConstraints?.TryGetValue(key, out value);
            // A stored constraint of 12.9 comes back as 12; double.MaxValue, which
            // ParseApplication stores for a constraint without a value, comes back as
            // int.MaxValue.
            return value >= int.MaxValue ? int.MaxValue : (int) value;
        }

        /// <summary>
        /// Builds a data point reference whose EntityId is the text after the last '$' of id, so
        /// "dev$ch$42" gives "42" and an id without '$' is kept whole; Urn is always written as an
        /// empty attribute.
        /// </summary>
        private static XElement CreateDataPointElement(string name, string id) {
            var element = new XElement(XmlNamespace.Configuration + name);
            element.Add(new XAttribute("EntityId", id.Substring(id.LastIndexOf('$') + 1)));
            element.Add(new XAttribute("Urn", string.Empty));
            return element;
        }

        #endregion

        /// <summary>
        ///     Check if there were Selsatia Project Assistant V1 entries to import.
        /// </summary>
        /// <param name="entries">The list of imported entries.</param>
        /// <returns>A <see cref="bool" />.</returns>
        private bool CreatedWithObvobexV1(IList<IEntry> entries)
        {
            // Looks only at version entries; a missing Version element gives null, which the
            // null-coalescing turns into false, so such an entry never counts as version 1.
            return entries.OfType<IXmlEntry>().Any(entry => entry.CollectionMatches(QualifiedName.Version) && (entry.GetElementValue<string>("Version")?.StartsWith("1") ?? false));
        }

        /// <summary>
        ///     Check if scene sets are active in the project file to import.
        /// </summary>
        /// <param name="entries">The list of imported entries.</param>
        /// <returns><c>True</c> if the scene set channel is enabled, <c>False</c> if it is disabled or not available.</returns>
        private bool ContainsSceneSets(IList<IEntry> entries)
        {
            // Enabled is compared as an exact string, so only the lowercase value "true" counts as
            // an active scene set.
            return entries.OfType<IXmlEntry>().Any(entry => entry.CollectionMatches(QualifiedName.Channels) &&
                                                            SceneSetTypeUrn.Equals(entry.GetElementValue<string>("ChannelTypeUrn")) &&
                                                            "true".Equals(entry.GetElementValue<string>("Enabled")));
        }

        /// <summary>
        ///     This method patches the selfurl attribute and file name of the given XML entry.
        ///     The patching depends on the given collection UID.
        /// </summary>
        /// <param name="associationEntry">The XML entry whose attributes should be patched.</param>
        /// <param name="associationUid">Tells the method which collection UID this entry belongs to.</param>
        private void PatchAssociationEntry(IXmlEntry associationEntry, string associationUid)
        {
            // The original URL is captured once, so every matching patcher works on the unpatched
            // URL; if several match, the last one's result is the selfurl that remains. The file
            // name, by contrast, is re-read each time and patched cumulatively. The dictionary
            // lookup on associationUid only has entries for te2d and r2z.
            var oldSelfUrl = associationEntry.Content.Attribute("selfurl")?.Value;
            associationPatcherCollection[associationUid]
                .Where(patcher => patcher.Match(oldSelfUrl))
                .ForEach(patcher =>
                         {
                             var selfUrlAttribute = associationEntry.Content.Attribute("selfurl");
                             if (selfUrlAttribute != null)
                             {
                                 selfUrlAttribute.Value = patcher.Patch(oldSelfUrl);
                             }
                             ((XmlEntry)associationEntry).FileName = patcher.Patch(associationEntry.FileName);
                         });
        }

        /// <summary>
        /// Derives one value for both new elements from the old UISortIndex. A value such as
        /// "Timer-{0}111" matches UiSortIndexExpression (optional word-and-dash prefixes, a literal
        /// "{0}", then only 1s); the trailing "111" has length 3, so "3" is written. A plain "5",
        /// or a missing element, does not match and gives "1".
        /// </summary>
        private void PatchObjectIdAndIndex(IXmlEntry entry)
        {
            const string sortIndex = "1";

            // A missing UISortIndex element becomes an empty string, which never matches the
            // pattern and so falls back to "1".
            var uiSortIndexValue = entry.Content.Element(XmlNamespace.Configuration + ObsoleteXmlConstants.UiSortIndex)?.Value ?? string.Empty;
            var uiSortIndex = sortIndex;
            if (UiSortIndexExpression.IsMatch(uiSortIndexValue))
            {
                var uiSortIndexLength = UiSortIndexValue.Match(uiSortIndexValue).Value.Length;
                // The pattern needs at least one trailing 1, so a match always has length of one
                // or more and the fallback to 1 is not reached after a successful match.
                uiSortIndex = (uiSortIndexLength > 0 ? uiSortIndexLength : 1).ToString(CultureInfo.InvariantCulture);
            }

            // Both elements are added without checking for existing ObjectId or Index children and
            // carry an ObvobexOnly="true" attribute.
            entry.Content.Add(new XElement(XmlNamespace.Configuration + "ObjectId", new XAttribute("ObvobexOnly", "true"), uiSortIndex));
            entry.Content.Add(new XElement(XmlNamespace.Configuration + "Index", new XAttribute("ObvobexOnly", "true"), uiSortIndex));
        }

        /// <summary>
        /// Rooms and room collections take their icon from the UI type, while every other subtype
        /// is converted directly; the result is added as an IconId node under the TypedElement
        /// element.
        /// </summary>
        private void AssignIconIdToTypedElements(IXmlEntry entry)
        {
            var interpreter = xmlInterpreterCreator(entry.Content);
            string value;

            var subType = interpreter.GetCustomTypeValue<TypedElementSubTypeEnum>(XmlKeys.Subtype);

            if (subType.Equals(TypedElementSubTypeEnum.Room))
            {
                var uiType = interpreter.GetCustomTypeValue<UiTypeEnum>(XmlKeys.UiType);
                value = roomToIconIdConverter.ConvertToString(uiType);
            }
            else if (subType.Equals(TypedElementSubTypeEnum.RoomsCollection))
            {
                var uiType = interpreter.GetCustomTypeValue<UiTypeEnum>(XmlKeys.UiType);
                value = roomToIconIdConverter.ConvertToString(uiType);
            }
            else
            {
                value = roomToIconIdConverter.ConvertToString(subType);
            }

            interpreter.AddNode(EntityType.TypedElement.ToString(), XmlKeys.IconId, value);
        }

        /// <summary>
        /// Only the four listed built-in user types get IsEditable set to "false" (the XmlConvert
        /// form of false); entries with no BuiltInType node or another value are left untouched.
        /// Relies on FixBuiltInUserSpelling having renamed the old node first.
        /// </summary>
        private void ForbidEditingOfBuiltInTypes(IXmlEntry entry)
        {
            var interpreter = xmlInterpreterCreator(entry.Content);
            var builtInType = interpreter.GetNode(XmlKeys.BuiltInType);
            if (builtInType != null && (builtInType.Value == BuiltInUserTypes.Administrators.ToString()
                                    || builtInType.Value == BuiltInUserTypes.Editors.ToString()
                                    || builtInType.Value == BuiltInUserTypes.Everyone.ToString()
                                    || builtInType.Value == BuiltInUserTypes.AdministratorsRestricted.ToString()))
            {
                interpreter.SetNode(XmlKeys.IsEditable, XmlConvert.ToString(false));
            }
        }

        private void FixBuiltInUserSpelling(IXmlEntry entry)
        {
            // Old wrong spelling is BuildInType instead of BuiltInType
            xmlInterpreterCreator(entry.Content).RenameNode("BuildInType", XmlKeys.BuiltInType);
        }


        /// <summary>
        ///     This method mainly parses capability details to create a subdevice.
        ///     If there are no subdevices, this method does nothing.
        /// </summary>
        /// <param name="physicalDevice">the device whose capabilities should be evaluated.</param>
        /// <param name="subDevice">The subdevice to fill.</param>
        private void HandleDeviceCapability(IXmlEntry physicalDevice, IXmlEntry subDevice)
        {
            // Expects the device to have a Capability node; each child is checked by its qualified
            // name, so only Versions and Applications children are parsed and all others are
            // ignored.
            var deviceCapabilityNode = xmlInterpreterCreator(physicalDevice.Content).GetNode("Capability");
            var deviceCapability = new DeviceCapability();
            foreach (var node in deviceCapabilityNode.Elements())
            {
                if (node.Name.Equals(XmlNamespace.Configuration + XmlKeys.Versions))
                {
                    var versionParser = new VersionXmlParser();
                    versionParser.Parse(node, deviceCapability);
                }

                if (node.Name.Equals(XmlNamespace.Configuration + XmlKeys.Applications))
                {
                    var applicationParser = new ApplicationXmlParser();
                    applicationParser.Parse(node, deviceCapability);
                }
            }

            // Each value goes through GetApplicationEntry, so a missing application or key gives
            // 0. After the 1.0 upgrade, a devicestack MaximumNumberOfTimers of 8 has been moved to
            // timer SwitchTimesPerTimer and appears here as 8. The last two arguments are fixed
            // values not taken from the device.
            var constraints = new DeviceConstraints(GetApplicationEntry(Devicestack, TotalDatapoints, deviceCapability),
                GetApplicationEntry(Logic, Flash, deviceCapability),
                GetApplicationEntry(Logic, Ram, deviceCapability),
                GetApplicationEntry(Timer, DatapointsPerTimer, deviceCapability),
                GetApplicationEntry(Timer, SwitchTimesPerTimer, deviceCapability),
                GetApplicationEntry(Scenes, ScenesPerSceneSet, deviceCapability),
                GetApplicationEntry(Scenes, DatapointsPerSceneSet, deviceCapability),
                1,
                0);

            var interpreter = xmlInterpreterCreator(subDevice.Content);
            // New nodes are added under the subdevice's root element name, since AddNode takes the
            // parent element name.
            var subDeviceHeader = interpreter.XmlFile.Name.LocalName;

            // Each parsed component becomes version information with its name, an empty middle
            // value and its version.
            var versions = deviceCapability.Versions.Select(version => new DeviceVersionInformation(version.Key, string.Empty, version.Value));
            // Each section follows the same pattern: add an empty node, fetch it back, then let
            // subDeviceModelParser fill it.
            interpreter.AddNode(subDeviceHeader, "VersionInformations", null);
            var versionNode = interpreter.GetNode("VersionInformations");
            subDeviceModelParser.SerializeVersionInformations(versionNode, new DeviceVersionInformations(versions.ToList<IDeviceVersionInformation>()));

            interpreter.AddNode(subDeviceHeader, "Constraints", null);
            var constraintsNode = interpreter.GetNode("Constraints");
            subDeviceModelParser.SerializeConstraints(constraintsNode, constraints);

            interpreter.AddNode(subDeviceHeader, "ApplicationTypes", null);
            var applicationTypesNode = interpreter.GetNode("ApplicationTypes");
            subDeviceModelParser.SerializeApplicationTypes(applicationTypesNode, deviceCapability.ApplicationTypes);

            // The system type is always written as KNX regardless of the device's capability.
            interpreter.AddNode(subDeviceHeader, "SystemType", "KNX");
        }

        #region LogicalName

        /// <summary>
        /// Works in two passes over all entries: the first collects every existing logical name, so
        /// names generated in the second pass cannot collide with names on entries that come later
        /// in the list.
        /// </summary>
        private void AddMissingLogicalNames(IList<IXmlEntry> entries)
        {
            #region Populate UsedLogicalNames HashSet

            foreach (var entry in entries)
            {
                var interpreter = xmlInterpreterCreator(entry.Content);
                var logicalName = interpreter.GetNodeValue(XmlKeys.LogicalName);
                if (!string.IsNullOrEmpty(logicalName))
                {
                    usedLogicalNames.Add(logicalName);
                }
            }

            #endregion

            #region Add missing LogicalNames for all entries which have a 'logicalName' field in their template

            foreach (var entry in entries)
            {
                var interpreter = xmlInterpreterCreator(entry.Content);

                // The root element's local name selects the entity type; entries whose name does
                // not convert to an EntityType are skipped.
                var entityTypeRaw = TypeDescriptor.GetConverter(typeof(EntityType)).ConvertFrom(interpreter.XmlFile.Name.LocalName);
                if (entityTypeRaw is EntityType entityType)
                {
                    // GetOrAdd calls TemplateHasLogicalName only for entity types not yet cached,
                    // so entity types whose template lacks the field are never touched.
                    if (entityNeedsLogicalName.GetOrAdd(entityType, TemplateHasLogicalName))
                    {
                        // The node is created empty when absent so that the empty-value check
                        // below then fills it in the same way as an existing empty node.
                        if (!interpreter.HasNode(XmlKeys.LogicalName))
                        {
                            interpreter.AddNode(entityType.ToString(), XmlKeys.LogicalName, null);
                        }

                        if (string.IsNullOrEmpty(interpreter.GetNodeValue(XmlKeys.LogicalName)))
                        {
                            // A type-specific default is preferred; when it is null or empty the
                            // entity's own EntityName is passed to the validator instead.
                            var logicalName = GetSpecificLogicalName(entityType, interpreter);

                            logicalName = nameValidator.CreateLogicalName(
                                usedLogicalNames,
                                new[] 
                                {
                                    string.IsNullOrEmpty(logicalName) 
                                        ? interpreter.GetNodeValue(XmlKeys.EntityName) 
                                        : logicalName
                                });

                            interpreter.SetNode(XmlKeys.LogicalName, logicalName);
                            // Recording the new name right away keeps the next entry of the same
                            // kind from receiving the same name.
                            usedLogicalNames.Add(logicalName);
                        }
                    }
                }
            }

            #endregion
        }

       

        /// <summary>
        /// Any descendant counts, matched by local name only, so the namespace of the template
        /// elements does not matter; a null template means the type needs no logical name.
        /// </summary>
        private bool TemplateHasLogicalName(EntityType entityType)
        {
            var template = this.templateFetcher.GetTemplate(entityType);

            if(template != null) {
                return template.Descendants().Any(d => d.Name.LocalName.Equals(XmlKeys.LogicalName));
            }

            return false;
        }

        /// <summary>
        /// Users are named from the old BuildInType node because this runs before the spelling fix.
        /// Typed elements whose Subtype is exactly "Collection" always get "LocationCollection";
        /// otherwise the UI type mapping is tried and, if it returns null, the subtype mapping.
        /// Other entity types return null, so the caller falls back to EntityName.
        /// </summary>
        private string GetSpecificLogicalName(EntityType entityType, IXmlInterpreter interpreter)
        {
            switch (entityType)
            {
                case EntityType.User:
                    return GetTypeSpecificLogicalName(entityType, "BuildInType", interpreter);
                case EntityType.Role:
                    return GetTypeSpecificLogicalName(entityType, XmlKeys.UserRole, interpreter);
                case EntityType.TypedElement:
                    var subtypeIsCollectionType = interpreter.GetNodeValue(XmlKeys.Subtype) == "Collection";
                    if(subtypeIsCollectionType) {
                        return "LocationCollection";
                    }
                    return GetTypeSpecificLogicalName(entityType, XmlKeys.UiType, interpreter)
                            ?? GetTypeSpecificLogicalName(entityType, XmlKeys.Subtype, interpreter);
                default:
                    return null;
            }
        }
        /// <summary>
        /// For Subtype the raw node text is first converted through
        /// TypedElementSubTypeEnumConverter and the converted value's string is used as the mapping
        /// key; any other field passes its raw node text.
        /// </summary>
        private string GetTypeSpecificLogicalName(EntityType entityType, string xmlFieldName, IXmlInterpreter interpreter)
        {
            if (xmlFieldName == XmlKeys.Subtype)
            {
                var converter = new TypedElementSubTypeEnumConverter();
                return LogicalNameDefaultMapping.GetLogicalName(entityType, converter.ConvertFrom(interpreter.GetNodeValue(xmlFieldName))?.ToString());
            }

            return LogicalNameDefaultMapping.GetLogicalName(entityType, interpreter.GetNodeValue(xmlFieldName));
        }

        #endregion

        /// <summary>
        /// Runs in three stages: timer entries and then scene set entries are turned into
        /// ChannelConfiguration objects and removed from entries, and then every channel entry
        /// whose EntityId equals a collected ChannelId receives that configuration. Timers are
        /// numbered 1, 2, 3 in list order through sortIndexToConfigure; scene sets take no number.
        /// </summary>
        private void TransferChannelInformation(IList<IXmlEntry> entries)
        {
            var sortIndexToConfigure = 1;
            IList<ChannelConfiguration> channels = new List<ChannelConfiguration>();
            // ToList takes a snapshot because the loop removes entries from the same list, which
            // would otherwise break the enumeration.
            foreach (var entry in entries.Where(a => a.Collection.Equals("timer")).ToList())
            {
                var channel = this.CreateChannelConfiguration(entry);

                // Build timer configure section
                var interpreter = this.xmlInterpreterCreator(entry.Content);
                foreach (var datapoint in interpreter.GetNodes(XmlKeys.DataPoint))
                {
                    // Build datapoint element for later use
                    var dp = CreateDataPointElement(XmlKeys.DataPoint, datapoint.Attribute("Id")?.Value);
                    // The Value attribute is copied only when present and non-empty.
                    var value = (string)datapoint.Attribute("Value");
                    if (!string.IsNullOrEmpty(value))
                    {
                        dp.Add(new XAttribute("Value", value));
                    }

                    channel.OutputDataPoints.Add(dp);
                }

                // Name and Enabled are existing elements that still have a parent, so adding them
                // to the new Timer element below adds copies and leaves the originals in place.
                var name = interpreter.GetNode("Name");
                var enabled = interpreter.GetNode("Enabled");
                // The post-increment gives the first timer Index 1 and the next one 2.
                var indexAttribute = new XAttribute("Index", sortIndexToConfigure++);
                var recurrence = interpreter.GetAggregatedNode(XmlKeys.Recurrence);
                var timerType = interpreter.GetAggregatedNode(XmlKeys.TimerType);
                var validity = new XElement(XmlNamespace.Configuration + XmlKeys.Validity);
                // Copies the children of the aggregated ValidityNextTriggerTime node into a fresh
                // Validity element.
                interpreter.GetAggregatedNode(XmlKeys.ValidityNextTriggerTime).Elements().Foreach(validity.Add);

                channel.Configuration.Add(new XElement(XmlNamespace.Configuration + XmlKeys.Timers,
                    new XElement(XmlNamespace.Configuration + XmlKeys.Timer, indexAttribute, name, enabled, recurrence, timerType, validity)));
                channels.Add(channel);

                entries.Remove(entry);
            }

            // Each child of the Datapoints node becomes a SceneDataPoint whose EntityId is taken
            // from the child's text, with an empty Scenes element; the SceneSet element itself is
            // added empty.
            foreach (var entry in entries.Where(a => a.Collection.Equals("scenesets")).ToList())
            {
                var channel = this.CreateChannelConfiguration(entry);
                var sceneDataPoints = new XElement(XmlNamespace.Configuration + XmlKeys.SceneDataPoints);

                var interpreter = xmlInterpreterCreator(entry.Content);
                foreach (var sceneDataPoint in interpreter.GetNode("Datapoints").Elements())
                {
                    var scenes = new XElement(XmlNamespace.Configuration + XmlKeys.Scenes);
                    var datapoint = CreateDataPointElement(XmlKeys.SceneDataPoint, sceneDataPoint.Value);
                    datapoint.Add(scenes);
                    sceneDataPoints.Add(datapoint);
                }

                var sceneSet = new XElement(XmlNamespace.Configuration + XmlKeys.SceneSet);

                channel.Configuration.Add(sceneDataPoints);
                channel.Configuration.Add(sceneSet);
                channels.Add(channel);

                entries.Remove(entry);
            }

            // No snapshot is needed here because channel entries are only edited, not removed.
            foreach (var entry in entries.Where(a => a.Collection.Equals("channels")))
            {
                var interpreter = this.xmlInterpreterCreator(entry.Content);
                string id = interpreter.GetNodeValue("EntityId");
                var channel = channels.FirstOrDefault(t => t.ChannelId.Equals(id));

                if (channel != null)
                {
                    // The three data point and configuration sections are replaced with the
                    // collected elements; Visible takes the same value as Enabled.
                    interpreter.SetNodeElements("OutputDataPoints", channel.OutputDataPoints);
                    interpreter.SetNodeElements("InputDataPoints", channel.InputDataPoints);
                    interpreter.SetNodeElements("Configuration", channel.Configuration);

                    interpreter.SetNode("EntityName", channel.Name);
                    interpreter.SetCustomTypeNode("Enabled", channel.Enabled);
                    interpreter.SetCustomTypeNode("Visible", channel.Enabled);

                    // The sort index is the last dash-separated part of the channel's LogicalName,
                    // for example "3" for "Timer-3".
                    interpreter.SetNode("UISortIndex", GetChannelSortIndex(interpreter.GetNode("LogicalName")));

                    continue;
                }

                // Another Channels without special handling as the last old version Channel XML without MajorChanges
                var logicalName = interpreter.GetNode("LogicalName");
                if (logicalName != null)
                {
                    if (logicalName.Value.Contains("Timer") || logicalName.Value.Contains("Scene-Set"))
                    {
                        interpreter.SetNode("UISortIndex", GetChannelSortIndex(logicalName));
                    }
                }
            }
        }

        /// <summary>
        /// Re-use the last number of a logical name as the new UISortIndex
        /// </summary>
        private string GetChannelSortIndex(XElement logicalName)
        {
            // Splits on every dash and keeps the last part, so "Scene-Set-12" gives "12"; a null,
            // empty or dash-free name gives "1".
            if (logicalName != null && !logicalName.Value.IsEmpty() && logicalName.Value.Contains("-"))
            {
                var parts = logicalName.Value.Split('-');
                return parts.Last();
            }

            return "1";
        }

        /// <summary>
        /// Collects ChannelIdentifier, Enabled and Name from a timer or scene set entry. A
        /// TriggerDataPoint becomes an input data point only when the text after its last '$' is
        /// non-empty, so "dev$" is dropped while "dev$7" gives EntityId 7.
        /// </summary>
        private ChannelConfiguration CreateChannelConfiguration(IXmlEntry entry)
        {
            var channel = new ChannelConfiguration();
            var interpreter = this.xmlInterpreterCreator(entry.Content);
            channel.ChannelId = interpreter.GetNodeValue("ChannelIdentifier");
            channel.Enabled = interpreter.GetCustomTypeValue<bool>("Enabled");
            channel.Name = interpreter.GetNodeValue("Name");

            var triggerDataPoint = interpreter.GetNode("TriggerDataPoint");
            if (triggerDataPoint != null) {
                var dataPoint = CreateDataPointElement(XmlKeys.DataPoint, triggerDataPoint.Value);
                if (!string.IsNullOrEmpty(dataPoint.Attribute("EntityId")?.Value)) {
                    channel.InputDataPoints.Add(dataPoint);
                }
            }

            return channel;
        }

		/// <summary>
		/// Matches association URLs by their path segments and replaces the last expected segment
		/// with the string form of a QualifiedName.
		/// </summary>
		internal class AssociationPatcher : IAssociationPatcher
        {
            private readonly string[] matchingSegments;
            private readonly string replacement;
            private readonly string segmentToReplace;

            private readonly QualifiedNameConverter qualifiedNameConverter = new QualifiedNameConverter();
            private string[] segments;

            public AssociationPatcher(string matchExpression, QualifiedName replacement)
            {
                this.replacement = qualifiedNameConverter.ConvertToString(replacement);
                // The dotted expression lists the URL segments that must remain once id segments
                // are removed, and its last entry is the text that Patch replaces.
                this.matchingSegments = matchExpression.Split(new[] { "." }, StringSplitOptions.None);
                this.segmentToReplace = this.matchingSegments.Last();
            }

            /// <summary>
            /// Splits the URL on '/', drops every segment that starts with '$', and requires the
            /// rest to equal the expected segments in the same order. For example
            /// "projects/$1/projectparts/$2/devices/$3/typedelements" reduces to projects,
            /// projectparts, devices, typedelements and matches the te2d expression. The segments
            /// field is overwritten on each call and read nowhere else.
            /// </summary>
            public bool Match(string url)
            {
                this.segments = url.Split('/');
                var id = this.segments.Where(entry => !entry.First().Equals('$'));
                return this.matchingSegments.SequenceEqual(id);
            }

            /// <summary>
            /// string.Replace swaps every occurrence of the segment, not only the last path
            /// segment, and is also applied to file names.
            /// </summary>
            public string Patch(string url)
            {
                return url.Replace(this.segmentToReplace, this.replacement);
            }
        }

        /// <summary>
        /// Reads component name/version pairs into DeviceCapability.Versions and steps the file
        /// version up to 2.0 through the Versions table; both known entries return 2.0 without
        /// touching the capability.
        /// </summary>
        private class VersionXmlParser
        {
            private static readonly Version DefaultVersion = new Version(1, 0);
            private static readonly Version CurrentVersion = new Version(2, 0);

            private static readonly Dictionary<Version, Func<DeviceCapability, Version>> Versions =
                new Dictionary<Version, Func<DeviceCapability, Version>>
                {
                    {DefaultVersion, dev => CurrentVersion},
                    {CurrentVersion, dev => CurrentVersion}
                };

            public void Parse(XElement root, DeviceCapability deviceCapability)
            {
                InternalParse(XmlNamespace.Configuration, root, deviceCapability);
            }

            private static void ParseVersionElements(XNamespace ns, XElement versionElements, DeviceCapability deviceCapability)
            {
                // Components with an empty name are skipped; a second component with a name
                // already seen makes Dictionary.Add throw.
                versionElements.Elements(ns + "component")
                               .ToList()
                               .Select(ParseVersionElement)
                               .Foreach(ver =>
                                        {
                                            if (!string.IsNullOrEmpty(ver.Name))
                                            {
                                                deviceCapability.Versions.Add(ver.Name, ver.Version);
                                            }
                                        });
            }

            private static VersionElement ParseVersionElement(XElement versionElement)
            {
                var name = ParseXmlAttribute(versionElement, VersionElementAttributes.Name, string.Empty);
                // A component without a usable version attribute is treated as version 1.0.
                var version = ParseXmlAttribute(versionElement, VersionElementAttributes.Version, "1.0");
                return new VersionElement(name, version.ToVersion());
            }

            /// <summary>
            /// A missing attribute and an empty attribute are treated the same and both yield
            /// defaultValue.
            /// </summary>
            private static string ParseXmlAttribute(XElement tag, string attribute, string defaultValue = null)
            {
                if (tag != null)
                {
                    var attr = tag.Attribute(attribute);
                    if (attr == null || string.IsNullOrEmpty(attr.Value))
                    {
                        return defaultValue;
                    }

                    return attr.Value;
                }

                return defaultValue;
            }

            /// <summary>
            /// Requires at least one direct component child carrying both a name and a version
            /// attribute; otherwise InternalParse leaves the capability unchanged.
            /// </summary>
            private static bool CanParse(XNamespace ns, XElement root)
            {
                return root.Elements(ns + "component").Any(tag => tag.Attribute(VersionElementAttributes.Name) != null && tag.Attribute(VersionElementAttributes.Version) != null);
            }

            private void InternalParse(XNamespace ns, XElement root, DeviceCapability deviceCapability)
            {
                if (CanParse(ns, root))
                {

                    // A root already named Versions is used directly; any other root must hold a
                    // version-elements child.
                    var actualVersionRoot = root.Name.LocalName.Equals(XmlKeys.Versions, StringComparison.InvariantCulture)
                                                ? root
                                                : root.Element(ns + "version-elements");
                    if (actualVersionRoot != null)
                    {
                        ParseVersionElements(ns, actualVersionRoot, deviceCapability);

                        // The file version defaults to 1.0; versions of 2.0 or above skip the
                        // loop, while a version below 2.0 other than 1.0, such as 1.5, finds no
                        // key and Single throws.
                        var fileVersion = ParseXmlAttribute(actualVersionRoot, VersionElementsAtributes.Version, DefaultVersion.ToString()).ToVersion();
                        while (fileVersion < CurrentVersion)
                        {
                            fileVersion = Versions[Versions.Keys.Single(key => key.ToString().Equals(fileVersion.ToString()))](deviceCapability);
                        }
                    }
                }
            }

            private struct VersionElementAttributes
            {
                #region Constants

                // ReSharper disable once MemberHidesStaticFromOuterClass
                internal const string Name = "name";

                internal const string Version = "version";

                #endregion
            }

            private struct VersionElementsAtributes
            {
                #region Constants

                internal const string Version = "version";

                #endregion
            }
        }

        /// <summary>
        /// Reads application types and their constraints, then upgrades the constraint layout to
        /// version 2.0 through the Versions table, where the 1.0 entry moves constraints and the
        /// 2.0 entry ends the loop.
        /// </summary>
        private class ApplicationXmlParser
        {
            private static readonly Version CurrentVersion = new Version(2, 0);

            private static readonly IDictionary<Version, Func<XNamespace, XElement, DeviceCapability, Version>> Versions =
                new Dictionary<Version, Func<XNamespace, XElement, DeviceCapability, Version>>
                {
                    {
                        new Version(1, 0),
                        UpdateDeviceCapabilityFrom1StVersionTo2NdVersion
                    },
                    {
                        CurrentVersion,
                        (n, r, c) => CurrentVersion
                    }
                };

            public void Parse(XElement root, DeviceCapability deviceCapability)
            {
                InternalParse(XmlNamespace.Configuration, root, deviceCapability);
            }

            /// <summary>
            /// Reads each constraint with a non-empty key; for example key="Flash" value="2048"
            /// stores 2048, and a constraint without a value attribute stores double.MaxValue. A
            /// non-numeric value makes the explicit double conversion throw, and a repeated key
            /// makes Add throw.
            /// </summary>
            private static IDictionary<string, double> ParseApplication(XNamespace ns, XElement componentXml)
            {
                IDictionary<string, double> applicationConstraints = new Dictionary<string, double>();
                var constraints = componentXml.Element(ns + "constraints");
                if (constraints != null)
                {
                    foreach (var constraint in constraints.Elements(ns + "constraint"))
                    {
                        var key = constraint.Attribute("key")?.Value;
                        if (!string.IsNullOrEmpty(key))
                        {
                            applicationConstraints.Add(key, (double?) constraint.Attribute("value") ??
                                                            double.MaxValue);
                        }
                    }
                }

                return applicationConstraints;
            }

            /// <summary>
            /// Previously collected constraints are cleared even when nothing new follows.
            /// Applications are processed only when at least one of them has child elements; each
            /// type is added to ApplicationTypes once, while constraints are keyed by the raw type
            /// string, so a repeated type string makes Add throw.
            /// </summary>
            private static void InternalParse(XNamespace ns, XElement root, DeviceCapability deviceCapability)
            {
                var applications = root.Elements(ns + "application").ToList();

                // Clear ApplicationConstraints to get rid of deprecated constraints.
                deviceCapability.ApplicationConstraints.Clear();

                if (applications.Elements().Any())
                {
                    foreach (var appElement in applications)
                    {
                        var type = appElement.Attribute("type")?.Value;

                        var applicationType = ApplicationTypeConverter.ConvertFromString(type) as ApplicationType?;
                        if (applicationType.HasValue && !deviceCapability.ApplicationTypes.Contains(applicationType.Value))
                        {
                            deviceCapability.ApplicationTypes.Add(applicationType.Value);
                        }

                        if (!string.IsNullOrEmpty(type))
                        {
                            deviceCapability.ApplicationConstraints.Add(type, ParseApplication(ns, appElement));
                        }
                    }

                    // The upgrade runs only after every application has been read, because it
                    // moves values between applications.
                    ConvertCapabilityToNewerVersion(ns, root, deviceCapability);
                }
            }

            /// <summary>
            /// Steps a capability from layout 1.0 to 2.0. If DeviceStack is present, Timer and
            /// Scenes are added as types. Four devicestack constraints then move to timer or
            /// scenes; for example devicestack DatapointsPerScene=16 becomes scenes
            /// DatapointsPerSceneSet=16 and is removed from devicestack.
            /// </summary>
            private static Version UpdateDeviceCapabilityFrom1StVersionTo2NdVersion(XNamespace ns, XElement root, DeviceCapability deviceCapability)
            {
                var iot = new ApplicationTypesUpdateValue
                {
                    Indicator = ApplicationType.DeviceStack,
                    TypesToAdd = new[] {ApplicationType.Timer, ApplicationType.Scenes}
                };
                UpdateApplicationTypes(deviceCapability, iot);

                var capa01 = new CapabilityUpdateValue
                {
                    SourceApplication = Devicestack,
                    SourceCapability = DatapointsPerTimer,
                    TargetApplication = Timer,
                    TargetCapability = DatapointsPerTimer
                };

                var capa02 = new CapabilityUpdateValue
                {
                    SourceApplication = Devicestack,
                    SourceCapability = MaximumNumberOfTimers,
                    TargetApplication = Timer,
                    TargetCapability = SwitchTimesPerTimer
                };

                var capa03 = new CapabilityUpdateValue
                {
                    SourceApplication = Devicestack,
                    SourceCapability = ScenesPerSceneSet,
                    TargetApplication = Scenes,
                    TargetCapability = ScenesPerSceneSet
                };

                var capa04 = new CapabilityUpdateValue
                {
                    SourceApplication = Devicestack,
                    SourceCapability = DatapointsPerScene,
                    TargetApplication = Scenes,
                    TargetCapability = DatapointsPerSceneSet
                };

                UpdateCapability(deviceCapability, capa01, capa02, capa03, capa04);

                return new Version(2, 0);
            }

            /// <summary>
            /// A missing version attribute means 1.0. Each step returns the next version; a version
            /// below 2.0 without a table entry throws ArgumentException. The version reached is
            /// written back into the root's version attribute only when that attribute already
            /// existed, so the device XML itself is updated.
            /// </summary>
            private static void ConvertCapabilityToNewerVersion(XNamespace ns, XElement root, DeviceCapability deviceCapability)
            {
                var currentVersion = new Version(1, 0);

                if (root.Attribute("version") != null)
                {
                    currentVersion = ((string) root.Attribute("version")).ToVersion();
                }

                while (currentVersion < CurrentVersion)
                {
                    if (Versions.Keys.All(ver => ver != currentVersion))
                    {
                        throw new ArgumentException(string.Format("The version {0} is not an official version of the OBVOBEX applications.xml and could not be recognized.", currentVersion));
                    }

                    currentVersion = Versions.Single(ver => ver.Key == currentVersion).Value(ns, root, deviceCapability);
                }

                var attr = root.Attribute("version");
                if (attr != null)
                {
                    attr.Value = currentVersion.ToString();
                }
            }


            /// <summary>
            /// Adds TypesToAdd only when the indicator type is present, and skips types already
            /// listed, so running it twice adds no duplicates.
            /// </summary>
            private static void UpdateApplicationTypes(DeviceCapability deviceCapability, params ApplicationTypesUpdateValue[] updateApplicationTypes)
            {
                updateApplicationTypes.Foreach(
                    uat =>
                    {
                        if (deviceCapability.ApplicationTypes.Contains(uat.Indicator) && uat.TypesToAdd != null)
                        {
                            uat.TypesToAdd.Foreach(
                                ata =>
                                {
                                    if (!deviceCapability.ApplicationTypes.Contains(ata))
                                    {
                                        deviceCapability.ApplicationTypes.Add(ata);
                                    }
                                });
                        }
                    });
            }

            /// <summary>
            /// For each mapping the value is taken from TargetValue, else from the source
            /// constraint, else from the existing target constraint; the source key is then removed
            /// and the value written to the target, replacing any old target value and creating the
            /// target application when absent. With devicestack MaximumNumberOfTimers=8 and timer
            /// SwitchTimesPerTimer=4, the result is SwitchTimesPerTimer=8 and no
            /// MaximumNumberOfTimers.
            /// </summary>
            private static void UpdateCapability(DeviceCapability deviceCapability, params CapabilityUpdateValue[] updateCapabilities)
            {
                updateCapabilities.Foreach(
                    capa =>
                    {
                        var fetchedValue = capa.TargetValue;
                        if (!fetchedValue.HasValue && capa.SourceApplication != null && capa.SourceCapability != null && deviceCapability.ApplicationConstraints.ContainsKey(capa.SourceApplication) &&
                            deviceCapability.ApplicationConstraints[capa.SourceApplication].ContainsKey(capa.SourceCapability))
                        {
                            fetchedValue = deviceCapability.ApplicationConstraints[capa.SourceApplication][capa.SourceCapability];
                        }

                        if (!fetchedValue.HasValue && capa.TargetApplication != null && capa.TargetCapability != null && deviceCapability.ApplicationConstraints.ContainsKey(capa.TargetApplication) &&
                            deviceCapability.ApplicationConstraints[capa.TargetApplication].ContainsKey(capa.TargetCapability))
                        {
                            fetchedValue = deviceCapability.ApplicationConstraints[capa.TargetApplication][capa.TargetCapability];
                        }

                        if (!string.IsNullOrEmpty(capa.SourceApplication) && !string.IsNullOrEmpty(capa.SourceCapability) && deviceCapability.ApplicationConstraints.ContainsKey(capa.SourceApplication) &&
                            deviceCapability.ApplicationConstraints[capa.SourceApplication].ContainsKey(capa.SourceCapability))
                        {
                            deviceCapability.ApplicationConstraints[capa.SourceApplication].Remove(capa.SourceCapability);
                        }

                        if (!string.IsNullOrWhiteSpace(capa.TargetApplication) && fetchedValue.HasValue)
                        {
                            var value = fetchedValue.Value;
                            if (deviceCapability.ApplicationConstraints.ContainsKey(capa.TargetApplication))
                            {
                                if (deviceCapability.ApplicationConstraints[capa.TargetApplication].ContainsKey(capa.TargetCapability))
                                {
                                    deviceCapability.ApplicationConstraints[capa.TargetApplication].Remove(capa.TargetCapability);
                                }

                                deviceCapability.ApplicationConstraints[capa.TargetApplication].Add(capa.TargetCapability, value);
                            }
                            else
                            {
                                if (!deviceCapability.ApplicationConstraints.ContainsKey(capa.TargetApplication))
                                {
                                    IDictionary<string, double> dict = new Dictionary<string, double>();
                                    dict.Add(capa.TargetCapability, value);
                                    deviceCapability.ApplicationConstraints.Add(capa.TargetApplication, dict);
                                }
                            }
                        }
                    });
            }

            #region Nested type: ApplicationTypesUpdateValue

            /// <summary>
            /// Describes an application type addition: when Indicator is present, the TypesToAdd
            /// are added.
            /// </summary>
            private class ApplicationTypesUpdateValue
            {
                #region Accessors

                internal ApplicationType Indicator { get; set; }

                internal IEnumerable<ApplicationType> TypesToAdd { get; set; }

                #endregion
            }

            #endregion

            #region Nested type: CapabilityUpdateValue

            /// <summary>
            /// Describes a constraint move from a source application and key to a target
            /// application and key; TargetValue, when set, takes precedence over both stored
            /// values.
            /// </summary>
            private class CapabilityUpdateValue
            {
                #region Accessors

                internal string SourceApplication { get; set; }

                internal string SourceCapability { get; set; }

                internal string TargetApplication { get; set; }

                internal string TargetCapability { get; set; }

                internal double? TargetValue { get; set; }

                #endregion
            }

            #endregion
        }

        #region Nested Class Definitions

        /// <summary>
        /// Parse result shared by both parsers: component versions by name, the distinct
        /// application types, and constraints keyed first by application type string and then by
        /// constraint key.
        /// </summary>
        private class DeviceCapability
        {
            public DeviceCapability()
            {
                ApplicationConstraints = new Dictionary<string, IDictionary<string, double>>();
                Versions = new Dictionary<string, Version>();
                ApplicationTypes = new List<ApplicationType>();
            }

            public IDictionary<string, Version> Versions { get; }
            public IList<ApplicationType> ApplicationTypes { get; }
            public IDictionary<string, IDictionary<string, double>> ApplicationConstraints { get; }
        }

        /// <summary>
        /// A single parsed component: its name and its version, with 1.0 used when the attribute
        /// was absent.
        /// </summary>
        private class VersionElement
        {
            public VersionElement(string name, Version version)
            {
                Name = name;
                Version = version;
            }

            public string Name { get; }

            public Version Version { get; }
        }

        /// <summary>
        /// Staging data taken from a timer or scene set entry; ChannelId is matched against a
        /// channel entry's EntityId before the lists are copied into that channel.
        /// </summary>
        private class ChannelConfiguration
        {
            public ChannelConfiguration()
            {
                OutputDataPoints = new List<XElement>();
                InputDataPoints = new List<XElement>();
                Configuration = new List<XElement>();
            }

            public string ChannelId { get; set; }

            public bool Enabled { get; set; }

            public string Name { get; set; }

            public IList<XElement> OutputDataPoints { get; }

            public IList<XElement> InputDataPoints { get; }

            public IList<XElement> Configuration { get; }
        }

        /// <summary>
        /// Maps te2d to one patcher and r2z to two; the indexer uses the dictionary directly, so
        /// any other collection UID throws KeyNotFoundException.
        /// </summary>
        private class AssociationPatcherList : IAssociationPatcherList
        {
            private readonly IDictionary<string, IList<IAssociationPatcher>> patchEntries = new Dictionary<string, IList<IAssociationPatcher>>();

            public AssociationPatcherList()
            {
                this.patchEntries.Add(TeTe2dFileNameUid, new List<IAssociationPatcher>
                {
                    new AssociationPatcher("projects.projectparts.devices.typedelements", QualifiedName.TypedElements)
                });
                this.patchEntries.Add(R2ZFileNameUid, new List<IAssociationPatcher>
                {
                    new AssociationPatcher("projects.typedelements.typedelements.rights", QualifiedName.Rights),
                    new AssociationPatcher("projects.rights.zones", QualifiedName.Zones)
                });
            }

            public IEnumerable<IAssociationPatcher> this[string collectionUid] => patchEntries[collectionUid];
        }

        /// <summary>
        /// Lets PatchAssociationEntry look up the patchers for a collection UID without depending
        /// on the concrete list type.
        /// </summary>
        private interface IAssociationPatcherList
        {
            IEnumerable<IAssociationPatcher> this[string collectionUid] { get; }
        }

        #endregion
    }
}
