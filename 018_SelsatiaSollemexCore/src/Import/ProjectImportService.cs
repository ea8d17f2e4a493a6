/*
 * Rewrites a zipped project archive so it can be imported as a new project under a fresh id.
 * RecursiveProjectContainerForImport renames each archive entry under the new id and hands it to
 * PatchFile, PatchEntity or PatchAssociation according to its extension. The patched entries then
 * pass through the major-change handler and the data completer, and the entries the current data
 * model knows are written into a new in-memory zip. PatchEntity stores the old project and
 * data-model versions from the project entity in instance fields, which the handler call and
 * SetVersionHistoryOnProject later read. Entity XML is merged into the matching parser's current
 * template before writing, and entries are written shallowest path first with associations last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Core.Contracts.Project;
using Selsatia.Sollemex.Core.Contracts.SystemSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Project;
using Selsatia.Sollemex.Core.Interactivity;
using Selsatia.Sollemex.Core.Modules.Devices;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter;

namespace Selsatia.Sollemex.Core.Import
{
    public class ProjectImportService : IProjectImportService
    {
        private const char FileExtensionDelimiter = '.';
        private const char ProjectPathDelimiter = '/';
        /// <summary>
        /// Prepended to the new project id when file names and URLs are rewritten, so a patched id
        /// reads as '$' followed by the id.
        /// </summary>
        private const char FilePrefix = '$';
        private const string FileExtensionSeparator = ".";
        private const string FileExtensionEntity = ".xml";
        private const string FileExtensionAssociation = ".assoc";

        private const string FileExtensionBinary = ".bin";

        /// <summary>
        /// Entries in this collection are written to the imported archive only when their path
        /// contains the typed-elements collection name; see IgnoreEntry.
        /// </summary>
        private const string CollectionProfileToChannelView = "p2cv";
        private const string CollectionNameProjects = "projects";
        private const string CollectionNameTypedElements = "typedelements";
        private const string AssociationCollection = "uaid";
        private const string AssociationSelfUrl = "selfurl";
        private const string AssociationDestinationUrl = "href";
        /// <summary>
        /// Collection given to a binary entry when the collection lookup for its file name returns
        /// null.
        /// </summary>
        private const string FallbackBinaryCollection = "file";

        private readonly IEventAggregator eventAggregator;

        private readonly IDataImportService dataImportService;
        private readonly IProjectValidator projectValidator;
        private readonly IZipFile zipService;
        private readonly IDataModel dataModel;
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        private readonly IComponentVersions componentVersions;
        private readonly ICloseProjectOperation closeProjectOperation;
        private readonly IRequiredEntitiesManager requiredEntitiesManager;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDeviceUpdateManager deviceUpdateManager;
        private readonly IParserRegistration parserRegistration;
        private readonly IProjectModelVersionParser projectModelVersionParser;
        private readonly IEnumerable<IProjectTemplateCleaner> projectTemplateCleaners;
        private readonly Func<IRepository, IRepositoryWithNewItems> createRepositoryWithCurrentCreatedItemsDecorator;
        private readonly IMajorChangeService majorChangeService;
        private readonly IProjectStreamingService projectStreamingService;
        private readonly IProjectDataCompleterService projectDataCompleterService;

        /// <summary>
        /// Evaluates to "projects/$", the start of a patched project entry's path.
        /// </summary>
        private static readonly string NewProjectPrefix = string.Format("{0}{1}{2}",
            CollectionNameProjects,
            ProjectPathDelimiter, FilePrefix);

        private static readonly log4net.ILog Log =
            EnUsLogManager.GetLogger(typeof(ProjectImportService));

        /// <summary>
        /// Filled by PatchEntity from the project entity before that entity is overwritten, and
        /// read by the major-change handler call and by SetVersionHistoryOnProject. Because they
        /// are instance state, they hold the values of the last project entity this instance
        /// patched and stay null until one has been patched.
        /// </summary>
        private Version oldDataModelVersion;
        private Version oldProjectVersion;

        public ProjectImportService(
            IDataImportService service,
            IProjectValidator projectValidator,
            IZipFile zipFile,
            Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            IDataModel dataModel,
            IComponentVersions componentVersions,
            ICloseProjectOperation closeProjectOperation,
            IRequiredEntitiesManager requiredEntitiesManager,
            IRepositoryFactory repositoryFactory,
            IDeviceUpdateManager deviceUpdateManager,
            IParserRegistration parserRegistration,
            IProjectModelVersionParser projectModelVersionParser,
            IEnumerable<IProjectTemplateCleaner> projectTemplateCleaners,
            IEventAggregator eventAggregator,
            Func<IRepository, IRepositoryWithNewItems> createRepositoryWithCurrentCreatedItemsDecorator,
            IMajorChangeService majorChangeService,
            IProjectStreamingService projectStreamingService,
            IProjectDataCompleterService projectDataCompleterService)
        {
            this.projectModelVersionParser = projectModelVersionParser;
            this.projectTemplateCleaners = projectTemplateCleaners;
            this.deviceUpdateManager = deviceUpdateManager;
            this.parserRegistration = parserRegistration;
            this.projectValidator = projectValidator;
            this.componentVersions = componentVersions;
            this.closeProjectOperation = closeProjectOperation;
            this.requiredEntitiesManager = requiredEntitiesManager;
            this.repositoryFactory = repositoryFactory;
            this.xmlInterpreterCreator = xmlInterpreterCreator;
            this.dataModel = dataModel;
            this.dataImportService = service;
            this.zipService = zipFile;
            this.eventAggregator = eventAggregator;
            this.createRepositoryWithCurrentCreatedItemsDecorator =
                createRepositoryWithCurrentCreatedItemsDecorator;
            this.majorChangeService = majorChangeService;
            this.projectDataCompleterService = projectDataCompleterService;
            this.projectStreamingService = projectStreamingService;
        }

        private static IMajorChangeUpdatesResult PerformUpdates(IProjectModel project, IRepository repository,
            IDictionary<Version, Func<IProjectModel, IRepository, IMajorChangeUpdateResult>> requiredUpdates)
        {
            IMajorChangeUpdatesResult result = new MajorChangeUpdatesResult();
            if (requiredUpdates != null && requiredUpdates.Any())
            {
                // Updates run in ascending version order, so an older conversion runs before a
                // newer one. Every update runs even after an earlier one reports a poor status;
                // each status is handed to UpdateStatus and each non-empty message is collected.
                foreach (var requiredUpdate in requiredUpdates.OrderBy(update => update.Key))
                {
                    var majorResult = requiredUpdate.Value(project, repository);
                    result.UpdateStatus(majorResult.Status);
                    if (!string.IsNullOrEmpty(majorResult.Message))
                    {
                        result.Messages.Add(majorResult.Message);
                    }
                }
            }
            else
            {
                // With no updates to apply, the result is explicitly reported as a success.
                result.UpdateStatus(MajorChangeResultStatus.Success);
            }
            return result;
        }

        /// <summary>
        /// Sort key for writing entries. Association files get int.MaxValue so they come after all
        /// entities; other entries sort by path segment count, so 'projects/$N.xml' (2) precedes
        /// 'projects/$N/devices/d.xml' (4). OrderBy is stable, so equal keys keep archive order.
        /// </summary>
        private static int OrderByHierarchyDepth(IEntry entry)
        {
            if (entry.FileName.EndsWith(FileExtensionAssociation, StringComparison.OrdinalIgnoreCase))
            {
                return int.MaxValue;
            }

            return entry.FileName.Split(ProjectPathDelimiter).Length;
        }

        /// <summary>
        /// Swaps the project id in a path for '$' plus the new id. The id is taken as the second
        /// '/' segment without '.xml', so the path needs at least one '/'. For example,
        /// 'projects/P1/devices/d.xml' with new id 'N9' gives 'projects/$N9/devices/d.xml', and
        /// 'projects/P1.xml' gives 'projects/$N9.xml'. String.Replace changes every occurrence of
        /// the old id text in the path.
        /// </summary>
        private static string PatchFileName(string fileName, string newProjectId)
        {
            string originalProjectId = fileName.Split(ProjectPathDelimiter)[1].Replace(FileExtensionEntity, string.Empty);
            return fileName.Replace(originalProjectId, string.Format("{0}{1}", FilePrefix, newProjectId));
        }

        /// <summary>
        /// Copies a binary entry's bytes unchanged into an in-memory entry under the patched name.
        /// Its collection comes from the original file name, with 'file' used when that lookup
        /// returns null.
        /// </summary>
        private static IBinEntry PatchFile(IFileAccessItem sourceEntry, string patchedFileName)
        {
            using (var output = new MemoryStream())
            {
                
                using (var input = sourceEntry.Open())
                {
                    var collectionName = Entry.GetCollectionName(sourceEntry.FileName);
                    if (string.IsNullOrEmpty(collectionName))
                    {
                        Log.Error($"Collection name not found for {sourceEntry.FileName} using fallback file.");
                    }
                    input.CopyTo(output);
                    var result = new BinEntry(patchedFileName, output.ToArray(), collectionName ?? FallbackBinaryCollection);
                    input.Close();
                    output.Close();
                    return result;
                }
            }
        }
        private void SetVersionHistoryOnProject(
            bool duplicating,
            IProjectModel projectModel,
            IDictionary<Version, Version> convertedVersions)
        {
            var currentTime = DateTime.UtcNow;
            // Exactly one of Duplicate, DuplicateAndCompensate or Import is recorded. A duplicate
            // with no data-model conversions is Duplicate, a duplicate with conversions is
            // DuplicateAndCompensate, and anything not duplicated is Import whether or not
            // conversions happened. The old versions come from the fields PatchEntity fills.
            if (duplicating && !convertedVersions.Any())
            {
                projectModel.VersionHistory.AddHistoryEntry(
                    ProjectVersionHistoryPointActionEnum.Duplicate,
                    obvobexOldVersion: oldProjectVersion.ToString(),
                    obvobexNewVersion: componentVersions.Obvobex.ToString(),
                    dataModelOldVersion: oldDataModelVersion.ToString(),
                    dataModelNewVersion: componentVersions.DataModel.ToString(),
                    timestamp: currentTime);
            }
            else if (duplicating && convertedVersions.Any())
            {
                projectModel.VersionHistory.AddHistoryEntry(
                    ProjectVersionHistoryPointActionEnum.DuplicateAndCompensate,
                    obvobexOldVersion: oldProjectVersion.ToString(),
                    obvobexNewVersion: componentVersions.Obvobex.ToString(),
                    dataModelOldVersion: oldDataModelVersion.ToString(),
                    dataModelNewVersion: componentVersions.DataModel.ToString(),
                    timestamp: currentTime);
            }
            else
            {
                projectModel.VersionHistory.AddHistoryEntry(
                    ProjectVersionHistoryPointActionEnum.Import,
                    obvobexOldVersion: oldProjectVersion.ToString(),
                    obvobexNewVersion: componentVersions.Obvobex.ToString(),
                    dataModelOldVersion: oldDataModelVersion.ToString(),
                    dataModelNewVersion: componentVersions.DataModel.ToString(),
                    timestamp: currentTime);
            }
            // One Compensation entry follows per conversion, in the dictionary's enumeration
            // order; a map with two conversions adds two entries after the action entry. All
            // entries share the single timestamp taken above.
            foreach (var convertedVersion in convertedVersions)
            {
                projectModel.VersionHistory.AddHistoryEntry(
                    ProjectVersionHistoryPointActionEnum.Compensation,
                    dataModelOldVersion: convertedVersion.Key.ToString(),
                    dataModelNewVersion: convertedVersion.Value.ToString(),
                    timestamp: currentTime);
            }
        }

        /// <summary>
        /// Searches the physical devices under every system-settings child of the project for the
        /// given device id. It returns null when the settings collection comes back null or nothing
        /// matches, and SingleOrDefault throws if two devices share the id.
        /// </summary>
        private IPhysicalDeviceModel FindDeviceByDeviceId(IRepository repository,
            IProjectModel projectModel, string deviceId)
        {
            var systemSettings = repository.GetChildCollection<ISystemSettingsModel>(projectModel,
                TypeDefinitions.System.SystemSettings);
            var physicals = systemSettings?.SelectMany(projectPart => repository.GetChildCollection<IPhysicalDeviceModel>(projectPart,
                TypeDefinitions.System.PhysicalDevice));

            // string.Equals here is an ordinal, case-sensitive comparison.
            var device = physicals?.SingleOrDefault(physical => physical.DeviceId.Equals(deviceId));

            if (device == null)
            {
                return null;
            }

            return device;
        }

        /// <summary>
        /// Stamps the device's LastDataSync with the current UTC time and persists it through the
        /// repository. A device that cannot be found is only logged, not thrown.
        /// </summary>
        private void UpdateLastDataSync(IRepository repository, IProjectModel projectModel, string deviceId)
        {
            var device = FindDeviceByDeviceId(repository, projectModel, deviceId);
            if (device != null)
            {
                device.LastDataSync = DateTime.UtcNow;
                repository.Update(device);
            }
            else
            {
                Log.Error($"Could not set LastDataSync on device, because physical with device id '{deviceId}' not found in project '{projectModel.Id.Id}'.");
            }
        }
    
        /// <summary>
        /// Reports whether any physical device under any system setting has an enabled scene set.
        /// Only the first sub-device of each physical device is checked for scene sets.
        /// </summary>
        private bool AreScenesInvolved(IRepository repository, IProjectModel projectModel)
        {
            var systemSettings = repository.GetChildren<ISystemSettingsModel>(projectModel,
                TypeDefinitions.System.SystemSettings);

            foreach (var setting in systemSettings)
            {
                var masterPhysicals =
                            repository.GetChildren<IPhysicalDeviceModel>(setting,
                                TypeDefinitions.System.PhysicalDevice);
                // These queries are lazy, so Any() below stops at the first physical device whose
                // first sub-device has an enabled scene set and returns true without visiting
                // later settings.
                var subDevices = masterPhysicals.Select(projectPart =>
                            repository.GetChildren<ISubDeviceModel>(projectPart,
                                TypeDefinitions.Device.SubDevice));

                var physicalModuleSubDevices = subDevices.Where(subDeviceModels =>
                {
                    var sceneChannelList =
                                repository.GetChildren<ISceneSetModel>(subDeviceModels.FirstOrDefault(),
                                    TypeDefinitions.GdsFunctionals.SceneSetModel);
                    return sceneChannelList.Any(s => s.Enabled);
                });

                if (physicalModuleSubDevices.Any())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the import archive from the source zip stream under the new project id and
        /// returns it as a MemoryStream that the caller owns. changesResult comes from the
        /// major-change handler; if any entry fails to patch, the method throws before it is set.
        /// projectNameSuffix, when given, is appended to the project name.
        /// </summary>
        private Stream RecursiveProjectContainerForImport(Stream fileStream, string newProjectId, out IMajorChangesResult changesResult, string projectNameSuffix = null)
        {
            using (IFileAccess sourceZip = zipService.Open(fileStream, ZipArchiveMode.Read, false))
            {
                var memoryStream = new MemoryStream();
                using (IZipFile targetZip = zipService.Open(memoryStream, ZipArchiveMode.Create, true))
                {
                    IList<IEntry> changedEntries = new List<IEntry>();

                    // A null source archive is treated as having no entries.
                    var entries = sourceZip?.GetEntries() ?? new List<IFileAccessItem>();
                    foreach (IFileAccessItem entry in entries)
                    {
                        try
                        {
                            // Dispatch uses the patched name's extension. Entries that are not
                            // .bin, .xml or .assoc are never added to changedEntries, so they are
                            // left out of the result.
                            string patchedFileName = PatchFileName(entry.FileName, newProjectId);
                            if (patchedFileName.EndsWith(FileExtensionBinary, StringComparison.OrdinalIgnoreCase))
                            {
                                changedEntries.Add(PatchFile(entry, patchedFileName));
                                continue;
                            }
                            if (patchedFileName.EndsWith(FileExtensionEntity, StringComparison.OrdinalIgnoreCase))
                            {
                                changedEntries.Add(PatchEntity(entry, newProjectId, projectNameSuffix, patchedFileName));
                                continue;
                            }
                            if (patchedFileName.EndsWith(FileExtensionAssociation, StringComparison.OrdinalIgnoreCase))
                            {
                                changedEntries.Add(PatchAssociation(entry, newProjectId, patchedFileName));
                            }
                        }
                        catch (ProjectImportVersionException)
                        {
                            // A too-old project version propagates unchanged. Every other failure
                            // is wrapped with the archive name and the name of the entry that
                            // failed.
                            throw;
                        }
                        catch (Exception e)
                        {
                            throw new ProjectImportException(
                                sourceZip?.FileName ?? "'unknown zip archive'",
                                "Patch failed: " + entry.FileName,
                                e);
                        }
                    }
                    // Runs only after every entry is patched, because it needs
                    // oldDataModelVersion, which PatchEntity sets while reading the project entry,
                    // and it receives the full patched list.
                    changesResult = majorChangeService.RunHandler(changedEntries, newProjectId,
                        oldDataModelVersion, componentVersions);

                    projectDataCompleterService.ExecuteOnImport(changedEntries);

                    // Only entries the current data model knows are written, p2cv entries outside
                    // typed elements are dropped, and the rest are written shallowest first with
                    // associations last.
                    foreach (IEntry entry in changedEntries
                            .Where(EntityFitsToDataModel)
                            .Where(entry => !IgnoreEntry(entry))
                            .OrderBy(OrderByHierarchyDepth))
                    {
                        var xmlEntry = entry as XmlEntry;
                        if (xmlEntry != null)
                        {
                            // Entity XML is merged into the current parser template just before
                            // writing; binary and association entries are written as patched.
                            AdjustContentToCurrentTemplate(xmlEntry);
                        }

                        using (Stream destination = targetZip.CreateEntry(entry.FileName).Open())
                        {
                            entry.Save(destination);
                            destination.Close();
                        }
                    }
                }
                // Rewinds after the target zip's using block has ended, so the caller reads the
                // written archive from its first byte.
                memoryStream.Position = 0;
                return memoryStream;
            }
        }

        /// <summary>
        /// Loads an entity's XML and returns it under the patched name, with the collection taken
        /// from the next-to-last path segment. For example, 'projects/$N9.xml' gives 'projects' and
        /// 'projects/$N9/devices/d.xml' gives 'devices'. Only the project entity itself is
        /// rewritten; other entities keep their content.
        /// </summary>
        private IEntry PatchEntity(IFileAccessItem sourceEntry, string newProjectId, string projectNameSuffix, string patchedFileName)
        {
            string[] sections = patchedFileName.Split(ProjectPathDelimiter);
            string collectionName = sections[sections.Length - 2];
            IXmlInterpreter xmlInterpreter = xmlInterpreterCreator.Invoke(XDocument.Load(sourceEntry.Open()).Root);
            if (collectionName.Equals(CollectionNameProjects))
            {
                IProjectVersion projectVersion = projectModelVersionParser.Parse(xmlInterpreter.XmlFile);
                // The version check runs before anything is changed, and
                // ProjectImportVersionException is the one exception the caller lets through
                // unwrapped.
                if (componentVersions.ObvobexIsToOld(projectVersion))
                {
                    throw new ProjectImportVersionException(projectVersion);
                }

                var entityName = xmlInterpreter.GetNodeValue("EntityName");

                // For example, name 'Home' with suffix 'copy' gives 'Home copy'; without a suffix
                // the old name is kept. The result is then passed through CreateUniqueProjectName,
                // and a null from it is stored as an empty name.
                string newProjectName = projectNameSuffix != null
                    ? $"{entityName} {projectNameSuffix}"
                    : entityName;

                // The old versions are read before the Version and DataModelVersion nodes are
                // overwritten below; reversing these steps would record the current versions as
                // the old ones.
                oldDataModelVersion = xmlInterpreter
                            .GetNodeValue("DataModelVersion").ToVersion();

                oldProjectVersion = xmlInterpreter
                            .GetNodeValue("Version").ToVersion();

                xmlInterpreter.SetNode("EntityId", newProjectId);
                xmlInterpreter.SetNode("EntityName",
                    projectValidator.CreateUniqueProjectName(newProjectName) ?? string.Empty);
                xmlInterpreter.SetNodeAsDateTime("LastModified", DateTime.UtcNow);
                xmlInterpreter.SetNode("Version",
                    componentVersions.Obvobex.ToThreeSegmentsVersionString());
                // The project's embedded data model is replaced by the current one, and its stored
                // versions by the current component versions.
                xmlInterpreter.SetNodeElements(
                    "RestDataModel",
                    dataModel.CurrentDataModelXml.Elements());
                xmlInterpreter.SetGenericNode("DataModelVersion",
                    componentVersions.DataModel);
            }
            // new XElement copies the interpreter's root into the entry.
            return new XmlEntry(patchedFileName, new XElement(xmlInterpreter.XmlFile), collectionName);
        }

        /// <summary>
        /// Rewrites an association so that its own URL and every End element's destination use the
        /// new project id, and files it under the collection named by its uaid attribute.
        /// </summary>
        private IAssocEntry PatchAssociation(IFileAccessItem sourceEntry, string newProjectId, string patchedFileName)
        {
            IXmlInterpreter xmlInterpreter = xmlInterpreterCreator.Invoke(XDocument.Load(sourceEntry.Open()).Root);
            //Check every xml tag/attribute which is necessary for an association.
            if (xmlInterpreter?.XmlFile?.Attribute(AssociationCollection) == null)
            {
                Log.Error($"The {AssociationCollection} property is missing in {xmlInterpreter?.XmlFile}.");
            }
            if (xmlInterpreter?.XmlFile?.Attribute(AssociationSelfUrl) == null)
            {
                Log.Error($"The {AssociationSelfUrl} property is missing in {xmlInterpreter?.XmlFile}.");
            }
            // The href check covers every descendant, while the rewrite below touches only End
            // elements in the configuration namespace. A descendant without href is logged and
            // otherwise left alone, but an End element without href fails at the rewrite.
            if (xmlInterpreter?.XmlFile?.Descendants() is IEnumerable<XElement> allSubElements)
            {
                //Depending on the relation type there may me zero, one or two 'End' xml elements.
                foreach (XElement element in allSubElements)
                {
                    if (element.Attribute(AssociationDestinationUrl) == null)
                    {
                        Log.Error($"The {AssociationDestinationUrl} property is missing in end of {xmlInterpreter.XmlFile}.");
                    }
                }
            }
            string collectionName = xmlInterpreter.XmlFile.Attribute(AssociationCollection).Value;
            // selfurl and each End href are patched with the same rule as file names, so they must
            // be '/'-separated paths whose second segment is the old project id.
            xmlInterpreter.XmlFile.Attribute(AssociationSelfUrl).Value = PatchFileName(
                xmlInterpreter.XmlFile.Attribute(AssociationSelfUrl).Value, newProjectId);
            foreach (XElement element in xmlInterpreter.XmlFile.Descendants(XmlNamespace.Configuration + "End"))
            {
                element.Attribute(AssociationDestinationUrl).Value = PatchFileName(
                    element.Attribute(AssociationDestinationUrl).Value, newProjectId);
            }
            return new AssocEntry(patchedFileName, collectionName, new XElement(xmlInterpreter.XmlFile));
        }

        /// <summary>
        /// Updates the <paramref name="entry"/> XML by integrating the attributes and sub-elements of the current template.
        /// </summary>
        /// <param name="entry">XML whose attributes and sub-elements to be updated</param>
        private void AdjustContentToCurrentTemplate(XmlEntry entry)
        {
            string entryName = entry.Content.Name.LocalName;

            // Here we use the internal entity name. A new internal id is generated for the type from this entity name. 
            // The TypeRegistry must be built by the current setting, see OnAfterSettingsChangedMessage.
            object converterResult = TypeDescriptor.GetConverter(typeof(EntityType)).ConvertFrom(entryName);
            // A name that does not convert to an EntityType, or content that no parser of that
            // category can handle, leaves the entry unchanged.
            if (converterResult is EntityType entityType)
            {
                XElement xmlTemplate = parserRegistration.GetParsersByCategory(entityType)
                    .FirstOrDefault(e => e.CanExecute(entry.Content))?.GetXmlTemplate();

                if (xmlTemplate != null)
                {
                    // ToList snapshots the template's children because ReplaceWith changes the
                    // collection being walked. Each source child with a matching name gains any
                    // template attributes it lacks and then replaces its template counterpart.
                    // Template children with no source match keep their defaults, and source
                    // children the template lacks are dropped. For example, template <D><Name
                    // a='1'/><Mode/></D> and source <D><Name b='2'/><Old/></D> give <D><Name b='2'
                    // a='1'/><Mode/></D>.
                    foreach (XElement templateElement in xmlTemplate.Elements().ToList())
                    {
                        XElement sourceElement = entry.Content.Element(templateElement.Name);
                        if (sourceElement != null)
                        {
                            templateElement.Attributes()
                                .Where(attribute => sourceElement.Attribute(attribute.Name) == null)
                                .Foreach(sourceElement.Add);

                            templateElement.ReplaceWith(sourceElement);
                        }
                    }

                    // The root element now comes from the template, so the source root's own
                    // attributes are not carried over.
                    entry.Content = xmlTemplate;
                }
            }
        }

        /// <summary>
        /// Strips everything from the first '.' anywhere in the path before asking the data model.
        /// For example, 'projects/$N9/devices/d.xml' is checked as 'projects/$N9/devices/d', and a
        /// name without a dot is checked as it is.
        /// </summary>
        private bool EntityFitsToDataModel(IEntry entry)
        {
            return dataModel.ExistInCurrent(entry.FileName.Contains(FileExtensionSeparator)
                ? entry.FileName.Remove(entry.FileName.IndexOf(FileExtensionDelimiter))
                : entry.FileName);
        }

        /// <summary>
        /// True only for p2cv entries whose file name lacks 'typedelements'; such entries are left
        /// out of the written archive.
        /// </summary>
        private bool IgnoreEntry(IEntry entry)
        {
            return entry.Collection == CollectionProfileToChannelView &&
                !entry.FileName.Contains(CollectionNameTypedElements);
        }
    }
}
