/*
 * Loads the device's active project once as a zip archive and answers later queries about its
 * entities, associations, last-modified time and versions from the fields that load fills in.
 * Every public getter goes through ReadContent, which calls ReadProjectContent while the requested
 * field is still null. That read fetches the zip through GetActiveProjectFromDevice and parses the
 * root project xml for the timestamp and versions. It then turns each .xml, .bin and .assoc entry
 * into an import entry, runs major change handling and the data completer on that list, and
 * matches the entries against the two path-regex tables to build the entity dictionary and
 * association list. If the fetch fails or major change handling rejects the project, entities and
 * associations stay null, so the next call that needs them reads from the device again.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Import;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;

namespace Selsatia.Sollemex.Core.Device
{
    /// <summary>
    /// Repository for one project id, filled lazily from the device connection; a null field means
    /// "not loaded yet", and no device access happens before the first getter call.
    /// </summary>
    public class UserDataRepository : IUserDataRepository, IDisposable
    {
        private const string FileExtensionEntity = ".xml";
        private const string FileExtensionAssociation = ".assoc";
        private const string FileExtensionBinary = ".bin";
        /// <summary>
        /// Collection name passed to CreateBinEntry when Entry.GetCollectionName returns null.
        /// </summary>
        private const string FallbackBinaryCollection = "file";
        /// <summary>
        /// Attribute on an association document's root whose value becomes the association entry's
        /// collection; if it is missing, an error is logged and the collection is null.
        /// </summary>
        private const string AssociationCollection = "uaid";
        /// <summary>
        /// Root attribute that GetAssociationEntry only checks for presence and logs when it is
        /// missing.
        /// </summary>
        private const string AssociationSelfUrl = "selfurl";
        /// <summary>
        /// Attribute expected on every descendant of an association document; a missing one is only
        /// logged and the entry is still created.
        /// </summary>
        private const string AssociationDestinationUrl = "href";
        private const char ProjectPathDelimiter = '/';

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger("UserDataRepository");
        /// <summary>
        /// One path segment: a '$' followed by a hyphenated GUID in 8-4-4-4-12 hex form, for
        /// example "$0a1b2c3d-0000-1111-2222-333344445555"; the regexes below chain these segments
        /// with fixed folder names.
        /// </summary>
        private static readonly string GuidFileExpression = @"\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}";

        /// <summary>
        /// Table of entity readers, each pairing a start-anchored path regex with the EntityType
        /// whose parsers handle matching files; GetEntitiesFromZip runs them in array order and
        /// merges the results. Plain channels, generic component channels and generic subcomponent
        /// channels all use EntityType.Channel, so they share one set of parsers. The typed-element
        /// regex accepts two or more nested typedelements levels.
        /// </summary>
        private static readonly Func<IList<IEntry>, IParserRegistration, IEnumerable<IServiceObject>>[] ReceiveModelMethods = {
            // Typedelement Entity: .../projects/$xxx/typedelements/$xxx/typedelements/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"(/typedelements/" + GuidFileExpression + @"){2,}.xml"),
                EntityType.TypedElement, entries, parserRegistration),
            // Channel Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/channels/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/channels/" + GuidFileExpression + FileExtensionEntity),
                EntityType.Channel, entries, parserRegistration),
            // ChannelView Entity: .../projects/$xxx/channelviews/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + FileExtensionEntity),
                EntityType.ChannelView, entries, parserRegistration),
            // DataPointView Entity: .../projects/$xxx/channelviews/$xxx/datapointviews/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/datapointviews/" + GuidFileExpression + FileExtensionEntity),
                EntityType.DatapointView, entries, parserRegistration),
            // Generic Component Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/genericcomponents/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/genericcomponents/" + GuidFileExpression + FileExtensionEntity),
                EntityType.GenericComponent, entries, parserRegistration),
            // Generic Component Channel Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/genericcomponents/$xxx/channels/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/genericcomponents/" + GuidFileExpression + @"/channels/" + GuidFileExpression + FileExtensionEntity),
                EntityType.Channel, entries, parserRegistration),
            // Generic SubComponent Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/genericcomponents/$xxx/genericsubcomponents/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/genericcomponents/" + GuidFileExpression + @"/genericsubcomponents/" + GuidFileExpression + FileExtensionEntity),
                EntityType.GenericSubComponent, entries, parserRegistration),
            // Generic SubComponent Channel Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/genericcomponents/$xxx/genericsubcomponents/$xxx/channels/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/genericcomponents/" + GuidFileExpression + @"/genericsubcomponents/" + GuidFileExpression + @"/channels/" + GuidFileExpression + FileExtensionEntity),
                EntityType.Channel, entries, parserRegistration),
            // KNX DataPoint Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/channels/$xxx/knxdatapoints/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/channels/" + GuidFileExpression + @"/knxdatapoints/" + GuidFileExpression + FileExtensionEntity),
                EntityType.KnxDataPoint, entries, parserRegistration),
            // Internal DataPoint Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/channels/$xxx/internaldatapoints/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/channels/" + GuidFileExpression + @"/internaldatapoints/" + GuidFileExpression + FileExtensionEntity),
                EntityType.InternalDataPoint, entries, parserRegistration),
            // Device Datapoint Entity: .../projects/$xxx/projectparts/$xxx/devices/$xxx/subdevices/$xxx/channels/$xxx/devicedatapoints/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/projectparts/" + GuidFileExpression + @"/devices/" + GuidFileExpression +
                          @"/subdevices/" + GuidFileExpression + @"/channels/" + GuidFileExpression + @"/devicedatapoints/" + GuidFileExpression + FileExtensionEntity),
                EntityType.DeviceDataPoint, entries, parserRegistration),
            // User Entity: .../projects/$xxx/users/$xxx.xml
            (entries, parserRegistration) => GetServiceObjects(
                new Regex(@"^projects/" + GuidFileExpression + @"/users/" + GuidFileExpression + FileExtensionEntity),
                EntityType.User, entries, parserRegistration)
        };

        /// <summary>
        /// Table of association readers; each selects .assoc entries by path and parses every match
        /// with a fresh parser from the creator. The TypedElementChannel regex accepts two or more
        /// typedelements levels, while the TypedElementProfile regex requires exactly two.
        /// GetAssociationsFromZip concatenates the results in this array order.
        /// </summary>
        private static readonly Func<IList<IEntry>, Func<IAssociationLinkParser>, IEnumerable<IAssociationLink>>[] ReceiveAssociationMethods = {
            // TypedElementChannel Association: .../projects/$xxx/typedelements/$xxx/typedelements/$xxx/locationchannelviews/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"(/typedelements/" + GuidFileExpression + @"){2,}/locationchannelviews/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // TypedElementProfile Association: .../projects/$xxx/typedelements/$xxx/typedelements/$xxx/profilechannelviews/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/typedelements/" + GuidFileExpression + @"/typedelements/" + GuidFileExpression + @"/profilechannelviews/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // LocationChannelView Association: .../projects/$xxx/channelviews/$xxx/locations/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/locations/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // Profile Association: .../projects/$xxx/channelviews/$xxx/profiles/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/profiles/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // TimeTableProfile Association: .../projects/$xxx/channelviews/$xxx/trades/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/trades/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // DeviceChannelView Association: .../projects/$xxx/channelviews/$xxx/devices/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/devices/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // ChannelChannelView Association: .../projects/$xxx/channelviews/$xxx/channels/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/channels/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // FunctionTimerChannels Association: .../projects/$xxx/channelviews/$xxx/functiontimerchannels/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/functiontimerchannels/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // UserView Association: .../projects/$xxx/channelviews/$xxx/users/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/users/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // DataPointViewDevicePoint Association: .../projects/$xxx/channelviews/$xxx/datapointviews/$xxx/devicedatapoints/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/datapointviews/" + GuidFileExpression + @"/devicedatapoints/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // DataPointViewKnxDataPoint Association: .../projects/$xxx/channelviews/$xxx/datapointviews/$xxx/knxdatapoints/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/datapointviews/" + GuidFileExpression + @"/knxdatapoints/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
            // DataPointViewInternalPoint Association: .../projects/$xxx/channelviews/$xxx/datapointviews/$xxx/internaldatapoints/$xxx.assoc
            (entries, associationLinkParserCreator) => GetAssociations(
                new Regex(@"^projects/" + GuidFileExpression + @"/channelviews/" + GuidFileExpression + @"/datapointviews/" + GuidFileExpression + @"/internaldatapoints/" + GuidFileExpression + FileExtensionAssociation),
                entries, associationLinkParserCreator),
        };

        /// <summary>
        /// Passed to the major change handler together with the data model version read from the
        /// project file.
        /// </summary>
        private readonly string projectId;
        private readonly IStatefulDeviceConnection statefulDeviceConnection;
        private readonly IParserRegistration parserRegistration;
        private readonly Func<IAssociationLinkParser> associationLinkParserCreator;
        private readonly IMajorChangeService majorChangeService;
        private readonly IComponentVersions componentVersions;
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        private readonly IProjectDataCompleterService projectDataCompleterService;
        private readonly IImportEntryFactory importEntryFactory;

        /// <summary>
        /// Null until a zip has been read; afterwards it holds the project's LastModified in UTC,
        /// or default(DateTime) when no project model was parsed, so GetLastModified stops
        /// reloading once any zip was opened.
        /// </summary>
        private DateTime? lastModified;
        /// <summary>
        /// Keyed by each entity's Id; stays null until a load gets past major change handling, and
        /// ReadContent treats that null as "read again".
        /// </summary>
        private IDictionary<IIdObject, IServiceObject> entities;
        /// <summary>
        /// Filled in the same step as entities and therefore null under the same conditions.
        /// </summary>
        private IEnumerable<IAssociationLink> associations;
        /// <summary>
        /// Shared by loads that overlap and cleared once awaited, so a load after a failure asks
        /// the device again.
        /// </summary>
        private Task<IConnectionCommandResult<IImportedProject>> runningProject;
        /// <summary>
        /// Taken from the project model; if no model was parsed it stays null, so every
        /// GetDataModelVersion call triggers another device read.
        /// </summary>
        private Version dataModelVersion;
        /// <summary>
        /// Same lifecycle as dataModelVersion, taken from the project model's Version.
        /// </summary>
        private Version applicationVersion;

        /// <summary>
        /// Only stores the dependencies; the device is first contacted when a getter finds its
        /// field null.
        /// </summary>
        public UserDataRepository(string       projectId,
                                  IStatefulDeviceConnection statefulDeviceConnection,
                                  IParserRegistration parserRegistration,
                                  Func<IAssociationLinkParser> associationLinkParserCreator,
                                  IMajorChangeService majorChangeService,
                                  IComponentVersions componentVersions,
                                  Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
                                  IProjectDataCompleterService projectDataCompleterService,
                                  IImportEntryFactory importEntryFactory)
        {
            this.projectId = projectId;
            this.statefulDeviceConnection = statefulDeviceConnection;
            this.parserRegistration = parserRegistration;
            this.associationLinkParserCreator = associationLinkParserCreator;
            this.majorChangeService = majorChangeService;
            this.componentVersions = componentVersions;
            this.xmlInterpreterCreator = xmlInterpreterCreator;
            this.projectDataCompleterService = projectDataCompleterService;
            this.importEntryFactory = importEntryFactory;
        }

        /// <inheritdoc />
        public async Task<DateTime> GetLastModified() => await ReadContent(me => me.lastModified, lastMod => lastMod ?? DateTime.MinValue).ConfigureAwait(false);

        /// <inheritdoc />
        public async Task<Version> GetDataModelVersion() => await ReadContent(me => me.dataModelVersion, datModVer => datModVer).ConfigureAwait(false);

        /// <inheritdoc />
        public async Task<Version> GetApplicationVersion() => await ReadContent(me => me.applicationVersion, appModVer => appModVer).ConfigureAwait(false);

        /// <inheritdoc />
        public async Task<IEnumerable<T>> GetEntities<T>() where T : IServiceObject =>
            await ReadContent(me => me.entities, entries => entries?.Values.OfType<T>() ?? Enumerable.Empty<T>()).ConfigureAwait(false);

        /// <inheritdoc />
        public async Task<IEnumerable<IServiceObject>> GetChildrenEntities(string uri) => await ReadContent(me => me.entities, entries => entries.Values.Where(e => e.Id.UriString.StartsWith(uri))).ConfigureAwait(false);

        /// <inheritdoc />
        public async Task<bool> IsModified(DateTime? lastDataSync)
        {
            // Yields DateTime.MinValue when the read produced no timestamp, which is never later
            // than a real sync time.
            var lastMod = await GetLastModified().ConfigureAwait(false);
            // A null lastDataSync counts as "not modified". DateTime comparison ignores Kind, and
            // lastMod is UTC, so lastDataSync must be UTC too: a sync at 10:00 UTC against a
            // project modified at 10:05 UTC gives true.
            return lastDataSync != null && lastMod > lastDataSync;
        }

        /// <inheritdoc />
        public async Task<bool> ContainsKey(IIdObject id) => await ReadContent(me => me.entities, entries => entries.ContainsKey(id)).ConfigureAwait(false);

        /// <inheritdoc />
        public async Task<IEnumerable<IAssociationLink>> GetAssociations() => await ReadContent(me => me.associations, assocs => assocs).ConfigureAwait(false);

        /// <summary>
        /// runningProject is cleared after every completed fetch, so this only reaches a task while
        /// a fetch is still being awaited.
        /// </summary>
        public void Dispose()
        {
            runningProject?.Dispose();
        }

        /// <summary>
        /// Reads each file completely as text and parses it into an XDocument keyed by file name; a
        /// duplicate name makes Dictionary.Add throw, and a parse error propagates. Only
        /// GetInitialProjectModel uses this overload.
        /// </summary>
        private static IDictionary<string, XDocument> GetDocuments(IEnumerable<IFileAccessItem> projectFiles)
        {
            IDictionary<string, XDocument> documents = new Dictionary<string, XDocument>();
            foreach (var projectFile in projectFiles)
            {
                using (var streamReader = new StreamReader(projectFile.Open()))
                {
                    documents.Add(projectFile.FileName, XDocument.Parse(streamReader.ReadToEnd()));
                }
            }
            return documents;
        }

        /// <summary>
        /// Collects the already parsed content of xml and association entries keyed by file name;
        /// binary and other entry kinds are skipped, and a duplicate file name makes Add throw.
        /// </summary>
        private static IDictionary<string, XElement> GetDocuments(IEntry[] projectFiles)
        {
            IDictionary<string, XElement> documents = new Dictionary<string, XElement>();
            foreach (var projectFile in projectFiles)
            {
                var xmlEntry = projectFile as IXmlEntry;
                if(xmlEntry !=  null)
                {
                    documents.Add(xmlEntry.FileName, xmlEntry.Content);
                }
                else
                {
                    var assocEntry = projectFile as IAssocEntry;
                    if(assocEntry != null)
                    {
                        documents.Add(assocEntry.FileName, assocEntry.Content);
                    }
                }
            }
            return documents;
        }

        /// <summary>
        /// Builds the Id from the entry path minus its last four characters plus the EntityId
        /// element's text; "projects/$g.xml" becomes "projects/$g", and a null name or one of four
        /// characters or fewer gives an empty path.
        /// </summary>
        private static SimpleSyndicationItem CreateSyndicationItem(string fileFullName, XElement element)
        {
            var id = new IdObject(fileFullName?.Length > 4 ? fileFullName.Substring(0, fileFullName.Length - 4) : string.Empty, element.Element(XmlNamespace.Configuration + "EntityId")?.Value);

            // A missing EntityId is only logged; the item is still returned with a null entity id.
            if (element.Element(XmlNamespace.Configuration + "EntityId")?.Value == null)
            {
                Log.Error($"EntityId is missing in element {element}");
            }

            return new SimpleSyndicationItem
            {
                Id = id,
                Content = element
            };
        }

        /// <summary>
        /// Chooses the files for one entity kind by regex and turns each into a service object with
        /// the first parser of that category whose CanExecute accepts the element, so parser order
        /// decides ties. Documents with null content or no accepting parser are skipped without
        /// logging.
        /// </summary>
        private static IEnumerable<IServiceObject> GetServiceObjects(Regex              fileExpression,
                                                                           EntityType             entityType,
                                                                           IList<IEntry> entries,
                                                                           IParserRegistration    parserRegistration)
        {
            IList<IServiceObject> serviceObjects = new List<IServiceObject>();
            var parsers = parserRegistration.GetParsersByCategory(entityType).ToArray();

            var documents = GetDocuments(entries.Where(entry => fileExpression.IsMatch(entry.FileName)).ToArray());

            foreach (var documentPair in documents.Keys)
            {
                var serviceObjectDocument = documents[documentPair];
                // The null check covers an entry whose Content is null, because GetDocuments
                // stores entry content as it is.
                var entityParser = serviceObjectDocument != null ? parsers.FirstOrDefault(parser => parser.CanExecute(serviceObjectDocument)) : null;
                if (entityParser == null) continue;

                serviceObjects.Add(entityParser.Create(CreateSyndicationItem(documentPair, serviceObjectDocument)));
            }

            return serviceObjects;
        }

        /// <summary>
        /// Unlike GetServiceObjects, there is no parser selection here: each matched document gets
        /// its own parser instance from the creator, and every result, null or not, is added.
        /// </summary>
        private static IEnumerable<IAssociationLink> GetAssociations(Regex fileExpression,
                                                                                 IList<IEntry> entries,
                                                                                 Func<IAssociationLinkParser> associationLinkParserCreator)
        {
            IList<IAssociationLink> associationLinks = new List<IAssociationLink>();

            var fileDocuments = GetDocuments(entries.Where(entry => fileExpression.IsMatch(entry.FileName)).ToArray());

            foreach (var fileDocument in fileDocuments.Keys)
            {
                var serviceObjectDocument = fileDocuments[fileDocument];
                associationLinks.Add(associationLinkParserCreator().Parse(serviceObjectDocument));
            }

            return associationLinks;
        }

        /// <summary>
        /// Finds the top-level project file "projects/$guid.xml" and parses it with the first
        /// Project-category parser that accepts its root. SingleOrDefault throws
        /// InvalidOperationException if more than one entry matches. With no zip or no match, the
        /// default pair has a null value and the method returns null.
        /// </summary>
        private IProjectModel GetInitialProjectModel(IZipFile zipFile)
        {
            // .../projects/$xxx.xml
            var initialXmLExpression = new Regex(@"^projects/" + GuidFileExpression + FileExtensionEntity);
            // A null zip yields an empty array, so the lookup below ends in the default pair
            // instead of throwing.
            var xmlFileInfos = zipFile?.GetEntries(initialXmLExpression.IsMatch).ToArray() ?? new IFileAccessItem[] { };
            // xmlFileInfos can only have 1 xml file.
            var xmlDocumentPair = GetDocuments(xmlFileInfos).SingleOrDefault();
            var serviceObjectDocument = xmlDocumentPair.Value;
            var parsers = parserRegistration.GetParsersByCategory(EntityType.Project).ToArray();
            var parser = serviceObjectDocument?.Root != null ? parsers.FirstOrDefault(parserRegistration => parserRegistration.CanExecute(serviceObjectDocument.Root)) : null;
            // A parser result that is not an IProjectModel also comes back as null through the
            // 'as' cast.
            return parser?.Create(CreateSyndicationItem(xmlDocumentPair.Key, serviceObjectDocument.Root)) as IProjectModel;
        }

        /// <summary>
        /// Generic accessor behind every public getter. If getField returns null it performs one
        /// read, then reads the field again and maps it with getResult. When the read fills
        /// nothing, getResult receives null: GetEntities maps it to an empty sequence,
        /// GetLastModified to MinValue, while ContainsKey and GetChildrenEntities use the
        /// dictionary directly and need a successful load.
        /// </summary>
        private async Task<TResult> ReadContent<TField, TResult>(Func<UserDataRepository, TField> getField, Func<TField, TResult> getResult)
        {
            if (getField(this) == null)
            {
                // Calls that overlap both get here while the field is null; they then share the
                // device fetch through runningProject.
                await ReadProjectContent().ConfigureAwait(false);
            }

            return getResult(getField(this));
        }

        private async Task<IZipFile> GetActiveProjectFromDevice()
        {
            // The first caller starts the fetch, and an overlapping caller awaits the same task
            // instead of issuing a second request.
            if (runningProject == null) runningProject = statefulDeviceConnection.GetActiveProject(CancellationToken.None, true);
            var importedProject = await runningProject.ConfigureAwait(false);
            runningProject = null;
            // A failed command result yields no zip, and ReadProjectContent then leaves every
            // field unchanged.
            return importedProject.Success ? DotNet45Zip.OpenStatic(importedProject.Result.ProjectZipStream, ZipArchiveMode.Read, false) : null;
        }

        /// <summary>
        /// The order matters: the project model is parsed first because RunMajorChangeHandling
        /// passes the dataModelVersion set here. The completer runs on the same entry list after
        /// major change handling and before the entries are matched and parsed.
        /// </summary>
        private async Task ReadProjectContent()
        {
            using (var zipFile = await GetActiveProjectFromDevice().ConfigureAwait(false))
            {
                if(zipFile != null)
                {
                    var projectModel = GetInitialProjectModel(zipFile);
                    // ToUniversalTime treats a value of Unspecified kind as local time.
                    lastModified = projectModel?.LastModified.ToUniversalTime() ?? default(DateTime);
                    dataModelVersion = projectModel?.DataModelVersion;
                    applicationVersion = projectModel?.Version;
                    // Exceptions from reading entries propagate out of ReadContent to the getter's
                    // caller, after the timestamp and versions above were already set.
                    var deviceEntries = GetDeviceProjectEntries(zipFile);

                    // On a rejected major change, lastModified and the versions are already
                    // stored, but entities and associations stay null and will be read again next
                    // time.
                    if(RunMajorChangeHandling(deviceEntries))
                    {
                        // The completer is optional; with no service this step is skipped.
                        projectDataCompleterService?.ExecuteOnImport(deviceEntries);
                        entities = GetEntitiesFromZip(deviceEntries);
                        associations = GetAssociationsFromZip(deviceEntries);
                    }
                }
            }
        }

        /// <summary>
        /// Sorts every zip entry by its extension, ignoring case, into entity, binary or
        /// association entries; files with any other extension are ignored. The first failing entry
        /// aborts the whole list.
        /// </summary>
        private IList<IEntry> GetDeviceProjectEntries(IZipFile zipFile)
        {
            IList<IEntry> projectFilesEntries = new List<IEntry>();
            foreach(var file in zipFile.GetEntries())
            {
                try
                {
                    if(file.FileName.EndsWith(FileExtensionEntity, StringComparison.OrdinalIgnoreCase))
                    {
                        projectFilesEntries.Add(GetEntityEntry(file));
                    }
                    else if(file.FileName.EndsWith(FileExtensionBinary, StringComparison.OrdinalIgnoreCase))
                    {
                        projectFilesEntries.Add(GetBinaryEntry(file));
                    }
                    else if(file.FileName.EndsWith(FileExtensionAssociation, StringComparison.OrdinalIgnoreCase))
                    {
                        // GetAssociationEntry can return null; such an entry is not added to the
                        // list.
                        var associationEntry = GetAssociationEntry(file);
                        if(associationEntry != null)
                        {
                            projectFilesEntries.Add(associationEntry);
                        }
                    }
                }
                catch(ProjectImportVersionException)
                {
                    // Version errors pass through unchanged; any other failure is wrapped below
                    // with the zip name and the failing entry name.
                    throw;
                }
                catch(Exception ex)
                {
                    throw new ProjectImportException(zipFile.FileName, "Patch failed: " + file.FileName, ex);
                }
            }
            return projectFilesEntries;
        }

        /// <summary>
        /// Copies the entry into a buffer and gives the factory a new MemoryStream over a copy of
        /// its bytes, so the entry does not depend on the zip stream or the buffer, both of which
        /// the using blocks dispose.
        /// </summary>
        private IBinEntry GetBinaryEntry(IFileAccessItem binaryFile)
        {
            using(var stream = new MemoryStream())
            using(var file = binaryFile.Open())
            {
                var collectionName = Entry.GetCollectionName(binaryFile.FileName);
                // An empty name is logged here too, but only a null name is replaced by the
                // fallback below.
                if (string.IsNullOrEmpty(collectionName))
                {
                    Log.Error($"Collection name not found for {binaryFile.FileName} using fallback {FallbackBinaryCollection}.");
                }
                file.CopyTo(stream);
                var binEntry = importEntryFactory.CreateBinEntry(binaryFile.FileName, new MemoryStream(stream.ToArray()), collectionName ?? FallbackBinaryCollection);

                file.Close();
                stream.Close();
                return binEntry;
            }
        }

        /// <summary>
        /// Uses the second-to-last path segment as the collection, so "projects/$a/users/$b.xml"
        /// goes into "users". A name without '/' gives one part and an index of -1, which throws
        /// and is wrapped by GetDeviceProjectEntries.
        /// </summary>
        private IEntry GetEntityEntry(IFileAccessItem entityFile)
        {
            var parts = entityFile.FileName.Split(ProjectPathDelimiter);
            string collection = parts[parts.Length - 2];
            IXmlInterpreter documentInterpreter = xmlInterpreterCreator(XDocument.Load(entityFile.Open()).Root);
            // The XElement copy constructor gives the entry its own copy of the interpreter's
            // tree.
            return importEntryFactory.CreateXmlEntry(entityFile.FileName, new XElement(documentInterpreter.XmlFile), collection);
        }

        /// <summary>
        /// Builds an association entry whose collection comes from the uaid attribute. Missing
        /// uaid, selfurl or href attributes are only logged, and the entry is still created. Null
        /// is returned only when the interpreter or its XmlFile is null.
        /// </summary>
        private IAssocEntry GetAssociationEntry(IFileAccessItem associationFile)
        {
            IXmlInterpreter documentInterpreter = xmlInterpreterCreator(XDocument.Load(associationFile.Open()).Root);

            if (documentInterpreter?.XmlFile?.Attribute(AssociationCollection) == null)
            {
                Log.Error($"The {AssociationCollection} property is missing in {documentInterpreter?.XmlFile}.");
            }

            if (documentInterpreter?.XmlFile?.Attribute(AssociationSelfUrl) == null)
            {
                Log.Error($"The {AssociationSelfUrl} property is missing in {documentInterpreter?.XmlFile}.");
            }

            // Every descendant element at any depth is checked for href, and one error is logged
            // for each element without it.
            var descendantsDocument = documentInterpreter?.XmlFile?.Descendants();

            if (descendantsDocument != null)
            {
                foreach (var desc in descendantsDocument)
                {
                    if (desc.Attribute(AssociationDestinationUrl) == null)
                    {
                        Log.Error($"The {AssociationDestinationUrl} property is missing in end of {documentInterpreter.XmlFile}.");
                    }
                }
            }

            string collection = documentInterpreter?.XmlFile?.Attribute(AssociationCollection)?.Value;

            // As with entity entries, a copy of the element is stored.
            return documentInterpreter?.XmlFile != null ? importEntryFactory.CreateAssocEntry(associationFile.FileName, collection, new XElement(documentInterpreter.XmlFile)) : null;
        }

        /// <summary>
        /// Returns true when the handler completes. A ProjectImportChangeHandlerException is
        /// swallowed and turns into false, which makes ReadProjectContent skip parsing; any other
        /// exception propagates.
        /// </summary>
        private bool RunMajorChangeHandling(IList<IEntry> deviceEntries)
        {
            try
            {
                var updateResult = majorChangeService.RunHandler(deviceEntries, projectId, dataModelVersion, componentVersions);
                // A null result or warning list interpolates as an empty count.
                Log.InfoFormat($"Updated project with {updateResult?.Warnings?.Count} warnings.");

                return true;
            }
            catch (ProjectImportChangeHandlerException)
            {
            }

            return false;
        }

        /// <summary>
        /// Runs every entity reader in table order into one dictionary; two files producing an
        /// equal Id, as the key comparer sees it, make Add throw and abort the read.
        /// </summary>
        private IDictionary<IIdObject, IServiceObject> GetEntitiesFromZip(IList<IEntry> entries)
        {
            IDictionary<IIdObject, IServiceObject> entityList = new Dictionary<IIdObject, IServiceObject>();

            ReceiveModelMethods.ForEach(method =>
            {
                method(entries, parserRegistration).ForEach(entity => { entityList.Add(entity.Id, entity); });
            });

            return entityList;
        }

        /// <summary>
        /// Concatenates the results of every association reader without removing duplicates; the
        /// list order follows the table.
        /// </summary>
        private IList<IAssociationLink> GetAssociationsFromZip(IList<IEntry> entries)
        {
            IList<IAssociationLink> associationList = new List<IAssociationLink>();

            ReceiveAssociationMethods.ForEach(method =>
            {
                method(entries, associationLinkParserCreator).ForEach(associationList.Add);
            });

            return associationList;
        }
    }
}
