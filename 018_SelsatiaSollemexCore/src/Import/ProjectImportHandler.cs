/*
 * Imports a zipped project backup as a new project. First the archive is rewritten in memory so
 * that every entry path and the project entity carry the new project id. It is then handed to the
 * data import service and post-processed through a repository. Rewriting goes entry by entry
 * through PatchFileName plus PatchFile, PatchEntity or PatchAssociation; the major-change and
 * data-completer services then see the whole list, and entries unknown to the current data model
 * are dropped before the new archive is written. Patching the project entity stores the archive's
 * old project and data model versions in instance fields, which the major-change run and the
 * version history read later, so the rewrite must come before both. A failure after the project
 * was loaded deletes it again, and exceptions inside the main block are returned in the result
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autofac;
using log4net;
using Prism.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using IZipFile = Selsatia.Sollemex.Universal.Interfaces.Helper.IZipFile;
using System.IO;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Project;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System.IO.Compression;
using IDataModel = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IDataModel;

namespace Selsatia.Sollemex.Core.Import
{
    internal class ProjectImportHandler : IInternalProjectImportHandler, IProjectImportService
    {
        /// <summary>
        /// Evaluates to "projects/$". Appending a project id gives the path PatchFileName produces
        /// for the project entity: "projects/$" + "p7" = "projects/$p7". It reads only constants,
        /// so the order of the field declarations does not matter.
        /// </summary>
        public static readonly string NewProjectPrefix = $"{CollectionNameProjects}{ProjectPathDelimiter}{FilePrefix}";
        private const char FileExtensionDelimiter = '.';
        private const char ProjectPathDelimiter = '/';
        private const char FilePrefix = '$';

        private const string FileExtensionSeparator = ".";

        private const string FileExtensionEntity = ".xml";
        private const string FileExtensionAssociation = ".assoc";
        private const string FileExtensionBinary = ".bin";

        /// <summary>
        /// Entries of this collection are left out of the rewritten archive unless their path
        /// contains "typedelements"; see IgnoreEntry.
        /// </summary>
        private const string CollectionProfileToChannelView = "p2cv";

        private const string CollectionNameProjects = "projects";
        private const string CollectionNameTypedElements = "typedelements";
        /// <summary>
        /// These attribute names are checked, read and rewritten by PatchAssociation: uaid gives
        /// the collection, selfurl and href hold paths that get the new project id.
        /// </summary>
        private const string AssociationCollection = "uaid";
        private const string AssociationSelfUrl = "selfurl";
        private const string AssociationDestinationUrl = "href";
        /// <summary>
        /// Collection given to binary entries whose collection name cannot be resolved from their
        /// path.
        /// </summary>
        private const string FallbackBinaryCollection = "file";

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectImportHandler));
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
        private readonly ITemplateAdjustmentService templateAdjustmentService;
        private readonly IProjectModelVersionParser projectModelVersionParser;
        private readonly IEnumerable<IProjectTemplateCleaner> projectTemplateCleaners;
        private readonly Func<IRepository, IRepositoryWithNewItems> createRepositoryWithCurrentCreatedItemsDecorator;
        private readonly IMajorChangeService majorChangeService;
        private readonly IProjectStreamingService projectStreamingService;
        private readonly IProjectDataCompleterService projectDataCompleterService;
        private readonly Func<Stream, IHashTableUpdater> createHashTableUpdater;
        private readonly IImportEntryFactory entryFactory;
        private readonly IRemoveSnapshotOperation removeSnapshotOperation;
        private readonly IImportEncryptionService importEncryptionService;
        private readonly IChannelMappingCompleterService channelMappingCompleterService;
        private readonly ISnapshotPersistenceService snapshotPersistenceService;

        /// <summary>
        /// Set by PatchEntity from the project entity of the archive being rewritten. They are read
        /// afterwards by the major-change run and by SetVersionHistoryOnProject. They belong to the
        /// instance, not to a single Import call, and keep their values between imports.
        /// </summary>
        private Version oldDataModelVersion;
        private Version oldProjectVersion;

        public ProjectImportHandler(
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
            ITemplateAdjustmentService templateAdjustmentService,
            IProjectModelVersionParser projectModelVersionParser,
            IEnumerable<IProjectTemplateCleaner> projectTemplateCleaners,
            IEventAggregator eventAggregator,
            Func<IRepository, IRepositoryWithNewItems> createRepositoryWithCurrentCreatedItemsDecorator,
            IMajorChangeService majorChangeService,
            IProjectStreamingService projectStreamingService,
            IProjectDataCompleterService projectDataCompleterService,
            Func<Stream, IHashTableUpdater> createHashTableUpdater,
            IImportEntryFactory entryFactory,
            IRemoveSnapshotOperation removeSnapshotOperation,
            IImportEncryptionService importEncryptionService,
            IChannelMappingCompleterService channelMappingCompleterService,
            ISnapshotPersistenceService snapshotPersistenceService)
        {
            this.projectModelVersionParser = projectModelVersionParser;
            this.projectTemplateCleaners = projectTemplateCleaners;
            this.deviceUpdateManager = deviceUpdateManager;
            this.templateAdjustmentService = templateAdjustmentService;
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
            this.createRepositoryWithCurrentCreatedItemsDecorator = createRepositoryWithCurrentCreatedItemsDecorator;
            this.majorChangeService = majorChangeService;
            this.projectDataCompleterService = projectDataCompleterService;
            this.createHashTableUpdater = createHashTableUpdater;
            this.entryFactory = entryFactory;
            this.removeSnapshotOperation = removeSnapshotOperation;
            this.importEncryptionService = importEncryptionService;
            this.channelMappingCompleterService = channelMappingCompleterService;
            this.snapshotPersistenceService = snapshotPersistenceService;
            this.projectStreamingService = projectStreamingService;
        }

        /// <summary>
        ///     Imports a project backup file.
        /// </summary>
        /// <param name="projectStream">Zip file stream to import to a system</param>
        /// <param name="importInfo">Describes where the import process takes place, will be shown on error.</param>
        /// <param name="projectNameSuffix">
        ///     If set the project is imported with a new Id and this given name. Otherwise only the
        ///     name is changed. In any case the imported project cannot have the same name as an existing project
        /// </param>
        /// <param name="updateDevices">If set the imported assets are tried to updated to the latest compatible software versions</param>
        public async Task<IProjectImportResult> Import(Stream projectStream, bool duplicating, string importInfo = "", string projectNameSuffix = null, bool updateDevices = true, bool importAsNew = false, bool getActiveProject = false, string deviceId = null, string newProjectId = null)
        {
            // These are declared outside the try so that the single return at the end can report
            // them even after an exception was caught.
            IEnumerable<IDeviceUpdateResult> deviceUpdateResult = null;
            ProjectImportException projectImportException = null;
            ICollection<string> warnings = null;
            Stream zipStream = null;
            try
            {
                Log.InfoFormat("Import project [id: {0}, filename: {1}]", newProjectId, importInfo);

                // Builds the rewritten archive as a MemoryStream and reports the major-change
                // result and the snapshot GUID from gpaproject.gds. Version and patch exceptions
                // thrown here reach the outer catch.
                zipStream = RecursiveProjectContainerForImport(projectStream, newProjectId, out var changesResult, out string snapshotGuid, projectNameSuffix);
                warnings = changesResult?.Warnings;

                // An archive marked as not full-fledged returns early, before anything is imported
                // or closed. The incomplete exception is created only to carry the master device's
                // name, IP and MAC address as the inner exception and message.
                var visualizationMetaData = await this.projectStreamingService.GetVisualizationMetaData(zipStream).ConfigureAwait(false);
                if (visualizationMetaData != null && !visualizationMetaData.IsFullFledgedProject)
                {
                    var importIncompleteException = new ProjectIncompleteException(
                        visualizationMetaData.VisuMasterDeviceName,
                        visualizationMetaData.VisuMasterDeviceIpAddress,
                        visualizationMetaData.VisuMasterDeviceMacAddress);

                    return new ProjectImportResult(
                        newProjectId,
                        null,
                        new ProjectImportException(importInfo, importIncompleteException.Message, importIncompleteException),
                        Array.Empty<string>());
                }

                Contracts.Projects.IProjectModel projectModel = null;
                try
                {
                    // A non-null deviceId means the device's password is used; otherwise the user
                    // is asked for a new one. The casts hold because
                    // RecursiveProjectContainerForImport returns a MemoryStream.
                    var encryptionResult = ImportingFromDevice(deviceId)
                        ? this.importEncryptionService.ExecuteWithDevicePassword((MemoryStream)zipStream, deviceId)
                        : this.importEncryptionService.ExecuteAndAskForNewPassword((MemoryStream)zipStream);

                    // A cancelled password step returns with the cancelled flag set and nothing
                    // imported; the finally block still closes the stream.
                    if (encryptionResult is { Canceled: true })
                    {
                        return new ProjectImportResult(
                            newProjectId,
                            null,
                            new ProjectImportException(importInfo, "cancelled", null),
                            Array.Empty<string>(),
                            true);
                    }

                    if (encryptionResult is { Encrypted: true })
                    {
                        // The encrypted archive replaces the rewritten one for every later step,
                        // including the hash table updater and the data import.
                        zipStream = encryptionResult.GetEncryptedProject();
                    }

                    // The updater is built from the stream before the import consumes and closes
                    // it. It is executed only in the getActiveProject branch.
                    using (var hashTableUpdater = this.createHashTableUpdater?.Invoke(zipStream))
                    {
                        this.dataImportService.Import(zipStream);

                        // Stream allows Close and Dispose to be called more than once, so the
                        // repeated calls in the finally block are harmless.
                        zipStream.Close();

                        // Called with null before the imported project is read, and again with the
                        // new project's id once it has been saved.
                        this.closeProjectOperation.Execute(null);

                        // A null decorator factory leaves repository null; projectModel then stays
                        // null, the whole post-processing is skipped, and the import still reports
                        // success.
                        using (var repository = this.createRepositoryWithCurrentCreatedItemsDecorator?.Invoke(this.repositoryFactory?.CreateRepositoryWithProjectIdPatching(newProjectId)))
                        {
                            // Looks the project up under the id PatchEntity wrote, for example
                            // path "projects/$p7" with id "p7".
                            projectModel = repository?.GetById<IProjectModel>(new IdObject(NewProjectPrefix + newProjectId, newProjectId));
                            if (projectModel != null)
                            {
                                if (importAsNew)
                                {
                                    // For importAsNew, snapshots of all devices are removed first,
                                    // then every registered template cleaner runs against the same
                                    // repository and project.
                                    this.removeSnapshotOperation.Execute(
                                        GetAllDevices(repository, projectModel),
                                        projectModel.Id);

                                    this.projectTemplateCleaners.ToList().ForEach(cleaner => { cleaner.Clean(repository, projectModel); });
                                }

                                // Relies on oldProjectVersion and oldDataModelVersion stored by
                                // PatchEntity during the rewrite.
                                this.SetVersionHistoryOnProject(duplicating, projectModel, changesResult?.ConvertedVersions);

                                // LastChanged uses local time, while the version history and
                                // LastDataSync use UTC.
                                projectModel.LastChanged = DateTime.Now;

                                repository.Update(projectModel);

                                this.requiredEntitiesManager?.EnsureRequiredEntitiesExist(repository,
                                    projectModel.Id, false);

                                this.RemoveLastCommissioningInconclusiveFlags(repository, projectModel);

                                if (updateDevices)
                                {
                                    // The device update results are only passed back in the
                                    // result; they are not added to the warnings.
                                    deviceUpdateResult = this.deviceUpdateManager.UpdateDevicesToCurrentCompatibleVersions(projectModel, repository);
                                }

                                if (getActiveProject)
                                {
                                    // getActiveProject takes precedence over the deviceId branch
                                    // below. It stamps the device's LastDataSync, runs the hash
                                    // table updater and, when gpaproject.gds supplied a GUID,
                                    // stores it on the device's snapshot.
                                    this.UpdateLastDataSync(repository, projectModel, deviceId);

                                    await hashTableUpdater.Execute(repository, deviceId, projectModel.Id).ConfigureAwait(false);

                                    if (snapshotGuid != null)
                                    {
                                        this.UpdateSnapshotGuid(deviceId, repository, snapshotGuid, projectModel.Id);
                                    }
                                }
                                else if (!string.IsNullOrEmpty(deviceId))
                                {
                                    // If project is not the merge device project then update merge guid.
                                    foreach (var device in GetAllDevices(repository, projectModel))
                                    {
                                        // Every device that already has a snapshot gets that
                                        // snapshot updated with two freshly generated GUIDs;
                                        // devices without a snapshot are skipped.
                                        if (this.snapshotPersistenceService.GetSnapshot(device.DeviceId, repository, projectModel.Id) != null)
                                        {
                                            this.snapshotPersistenceService?.UpdateSnapshotModel(device.DeviceId, Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), repository, projectModel);
                                        }
                                    }
                                }

                                // Channel mappings are completed after all other changes, and
                                // everything is persisted by this one SaveChanges call.
                                this.channelMappingCompleterService.CompleteChannelMappings(projectModel, repository);

                                repository.SaveChanges(false);

                                // The scene check affects only the log.
                                if (this.AreScenesInvolved(repository, projectModel))
                                {
                                    Log.InfoFormat("Scenes where involved.");
                                }

                                this.closeProjectOperation.Execute(projectModel.Id);
                            }
                        }

                        Log.InfoFormat("Import project completed");
                    }
                }
                catch (Exception)
                {
                    // Cleanup runs only if the project was already loaded. It closes the project
                    // and deletes it through a new repository, because the using block has
                    // disposed the first one by the time this catch runs, and then rethrows.
                    if (projectModel != null)
                    {
                        this.closeProjectOperation.Execute(projectModel.Id);

                        using (var repository = this.repositoryFactory.CreateRepository())
                        {
                            repository.Delete(projectModel);
                            repository.SaveChanges(false);
                        }
                    }

                    throw;
                }
            }
            catch (Exception ex)
            {
                // Every exception is wrapped with importInfo and logged; the caller sees it only
                // through the result.
                projectImportException = new ProjectImportException(importInfo, "Project Import Failed; File=" + importInfo, ex);
                Log.Error(projectImportException);
            }
            finally
            {
                // Runs on every path, including the early returns for incomplete and cancelled
                // imports.
                zipStream?.Close();
                zipStream?.Dispose();
            }

            // The user-project event is published whenever an id was given, including after a
            // failed import.
            if (newProjectId != null)
            {
                this.eventAggregator.GetEvent<AddUserProjectEvent>()?.Publish(new AddUserProjectEventArgs(newProjectId));
            }

            // Warnings come from the major-change run. They are still null, and become an empty
            // array, when the rewrite failed before producing them.
            return new ProjectImportResult(newProjectId, deviceUpdateResult, projectImportException, warnings ?? new string[] { });
        }

        private static bool ImportingFromDevice(string deviceId)
        {
            // Any non-null id counts as importing from a device, including an empty string.
            return deviceId != null;
        }

        /// <summary>
        /// Sort key for writing entries: associations get int.MaxValue so they come after every
        /// entity, and other entries are sorted by path segment count. For example,
        /// "projects/$p7.xml" (2) sorts before "projects/$p7/devices/d1.bin" (4).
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
        /// The second path segment, without ".xml", is taken as the old project id, and every
        /// occurrence of it is replaced. For example, "projects/old1/devices/x.bin" with new id
        /// "p7" gives fileId "old1" and then "projects/$p7/devices/x.bin". A name without '/'
        /// throws IndexOutOfRangeException, which the rewrite loop reports as a patch failure.
        /// </summary>
        private static string PatchFileName(string fileName, string newProjectId)
        {
            var fileId = fileName.Split(ProjectPathDelimiter)[1].Replace(FileExtensionEntity, string.Empty);

            return fileName.Replace(fileId, $"{FilePrefix}{newProjectId}");
        }

        private static IEnumerable<IPhysicalDeviceModel> GetAllDevices(IRepository repository, IProjectModel projectModel)
        {
            // Walks project, then project parts (system settings), then devices, and flattens the
            // result. The query is lazy and is evaluated again on every enumeration.
            return repository.GetChildren<ISystemSettingsModel>(projectModel, QualifiedName.ProjectParts).SelectMany(pp =>
                repository.GetChildren<IPhysicalDeviceModel>(pp, QualifiedName.Devices));
        }

        /// <summary>
        /// For each device whose snapshot has LastCommissioningInconclusive set, the snapshot is
        /// updated with two new random GUID strings. Devices with no snapshot or with the flag
        /// unset are left unchanged.
        /// </summary>
        private void RemoveLastCommissioningInconclusiveFlags(IRepositoryWithNewItems repository, IProjectModel projectModel)
        {
            foreach (var physicalDeviceModel in GetAllDevices(repository, projectModel))
            {
                var snapshot = this.snapshotPersistenceService.GetSnapshot(physicalDeviceModel.DeviceId, repository, projectModel.Id);

                if ((snapshot?.LastCommissioningInconclusive ?? false))
                {
                    this.snapshotPersistenceService.UpdateSnapshotModel(physicalDeviceModel.DeviceId, Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), repository, projectModel);
                }
            }
        }

        /// <summary>
        /// Copies the binary content into a new MemoryStream owned by the returned entry and gives
        /// the entry the collection taken from the source path.
        /// </summary>
        private IBinEntry PatchFile(IFileAccessItem sourceEntry, string patchedFileName)
        {
            var stream = new MemoryStream();
            using (var sourceToReadBytes = sourceEntry.Open())
            {
                var collectionName = Entry.GetCollectionName(sourceEntry.FileName);
                if (string.IsNullOrEmpty(collectionName))
                {
                    Log.Error("Collection name not found for " + sourceEntry.FileName + " using fallback file.");
                }

                sourceToReadBytes.CopyTo(stream);

                // Only a null collection name falls back to "file"; the log line above also fires
                // for an empty name.
                var entry = this.entryFactory.CreateBinEntry(patchedFileName, stream, collectionName ?? FallbackBinaryCollection);

                sourceToReadBytes.Close();

                return entry;
            }
        }

        private void SetVersionHistoryOnProject(bool duplicating, IProjectModel projectModel, IDictionary<Version, Version> convertedVersions)
        {
            // One timestamp is shared by all entries added in this call.
            var currentTime = DateTime.UtcNow;

            // Three cases: duplicating with no conversions, duplicating with conversions, or a
            // plain import. The second condition can call Any() without a null check because
            // reaching it with duplicating true means convertedVersions is non-null and non-empty.
            if (duplicating && !(convertedVersions?.Any() ?? false))
            {
                projectModel.VersionHistory.AddHistoryEntry
                (
                    ProjectVersionHistoryPointActionEnum.DuplicateAfterImport,
                    null,
                    this.oldProjectVersion.ToString(),
                    this.componentVersions.Obvobex.ToString(),
                    null,
                    this.oldDataModelVersion.ToString(),
                    this.componentVersions.DataModel.ToString(),
                    currentTime
                );
            }
            else if (duplicating && convertedVersions.Any())
            {
                projectModel.VersionHistory.AddHistoryEntry
                (
                    ProjectVersionHistoryPointActionEnum.DuplicateAfterImportWithConverting,
                    null,
                    this.oldProjectVersion.ToString(),
                    this.componentVersions.Obvobex.ToString(),
                    null,
                    this.oldDataModelVersion.ToString(),
                    this.componentVersions.DataModel.ToString(),
                    currentTime
                );
            }
            else
            {
                projectModel.VersionHistory?.AddHistoryEntry
                (
                    ProjectVersionHistoryPointActionEnum.ImportedFromProjectFile,
                    null,
                    this.oldProjectVersion.ToString(),
                    this.componentVersions.Obvobex.ToString(),
                    null,
                    this.oldDataModelVersion.ToString(),
                    this.componentVersions.DataModel.ToString(),
                    currentTime
                );
            }

            // Adds one ConvertedDatamodel entry per conversion step. For example, duplicating with
            // {1.0→1.1, 1.1→1.2} gives one DuplicateAfterImportWithConverting entry and two
            // conversion entries.
            foreach (var oldAndNewDataModelVersionPair in convertedVersions ?? new Dictionary<Version, Version>())
            {
                projectModel.VersionHistory?.AddHistoryEntry
                (
                    ProjectVersionHistoryPointActionEnum.ConvertedDatamodel,
                    null,
                    null,
                    null,
                    null,
                    oldAndNewDataModelVersionPair.Key.ToString(),
                    oldAndNewDataModelVersionPair.Value.ToString(),
                    currentTime
                );
            }
        }

        private IPhysicalDeviceModel FindDeviceByDeviceId(IRepository repository, IProjectModel projectModel, string deviceId)
        {
            // Returns the first device whose DeviceId equals deviceId using case-sensitive string
            // equality, or null.
            return GetAllDevices(repository, projectModel).FirstOrDefault(device => device.DeviceId.Equals(deviceId));
        }

        private void UpdateLastDataSync(IRepository repository, IProjectModel projectModel, string deviceId)
        {
            // If no device matches, including when deviceId is null, only an error is logged and
            // the import continues.
            var device = this.FindDeviceByDeviceId(repository, projectModel, deviceId);

            if (device != null)
            {
                device.LastDataSync = DateTime.UtcNow;
                repository.Update(device);
            }
            else
            {
                Log.Error($"Could not set LastDataSync on device, because physical with device id '{deviceId}' not found in project '{projectModel.Id?.Id}'.");
            }
        }

        private void UpdateSnapshotGuid(string deviceId, IRepositoryWithNewItems repository, string mergeGuid, IIdObject projectId)
        {
            // Stores the GUID read from gpaproject.gds as the device snapshot's
            // CommissioningSnapshotGuid; a snapshot must exist for deviceId.
            var snapshot = this.snapshotPersistenceService.GetSnapshot(deviceId, repository, projectId);
            snapshot.CommissioningSnapshotGuid = mergeGuid;
            repository.Update(snapshot);
        }

        private bool AreScenesInvolved(IRepository repository, IProjectModel projectModel)
        {
            // Returns true as soon as any device in any project part has an enabled scene set. For
            // each device, only its first sub-device's scene sets are checked.
            foreach (var systemSettingsModel in repository.GetChildren<Contracts.Projects.ISystemSettingsModel>(projectModel, QualifiedName.ProjectParts))
            {
                if (repository
                    .GetChildren<IPhysicalDeviceModel>(systemSettingsModel, QualifiedName.Devices)
                    .Select(physicalDeviceModel =>
                        repository.GetChildren<ISubDeviceModel>(physicalDeviceModel, QualifiedName.SubDevices))
                    .Any(subDeviceModels =>
                        repository
                            .GetChildren<ISceneSetModel>(subDeviceModels.FirstOrDefault(),
                                QualifiedName.SceneSets)
                            .Any(s => s.Enabled)))
                {
                    return true;
                }
            }

            return false;
        }

        private Stream RecursiveProjectContainerForImport(Stream fileStream, string newProjectId, out IMajorChangesResult changesResult, out string snapshotGuid, string projectNameSuffix = null)
        {
            // The source archive is opened read-only. The output archive below writes into result
            // with leaveOpen, so the stream stays usable after the writer is disposed.
            using (var zip = this.zipService.Open(fileStream, ZipArchiveMode.Read, false))
            {
                var result = new MemoryStream();
                using (var zipMemory = this.zipService.Open(result, ZipArchiveMode.Create, leaveOpen: true))
                {
                    var filesToAdd = new List<IEntry>();

                    // Stays null unless the archive contains gpaproject.gds.
                    snapshotGuid = null;

                    // A null archive yields no entries, so the output is an empty archive.
                    foreach (var item in zip?.GetEntries() ?? new List<IFileAccessItem>())
                    {
                        try
                        {
                            // This file only provides the snapshot GUID and is not copied into the
                            // rewritten archive.
                            if (item.FileName.Equals("gpaproject.gds", StringComparison.OrdinalIgnoreCase))
                            {
                                snapshotGuid = GetSnapshotGuid(item);
                                continue;
                            }

                            // Dispatch uses the patched name's extension. Entries that are not
                            // .bin, .xml or .assoc are silently left out.
                            var patchedFileName = PatchFileName(item.FileName, newProjectId);

                            // check if file is a binary file
                            if (patchedFileName.EndsWith(FileExtensionBinary, StringComparison.OrdinalIgnoreCase))
                            {
                                var fileEntry = this.PatchFile(item, patchedFileName);

                                if (fileEntry != null)
                                {
                                    filesToAdd.Add(fileEntry);
                                }
                            }
                            else if (patchedFileName.EndsWith(FileExtensionEntity, StringComparison.OrdinalIgnoreCase))
                            {
                                filesToAdd.Add(this.PatchEntity(item, newProjectId, projectNameSuffix, patchedFileName));
                            }
                            else if (patchedFileName.EndsWith(FileExtensionAssociation, StringComparison.OrdinalIgnoreCase))
                            {
                                filesToAdd.Add(this.PatchAssociation(item, newProjectId, patchedFileName));
                            }
                        }
                        catch (ProjectImportVersionException)
                        {
                            throw;
                        }
                        catch (Exception ex)
                        {
                            throw new ProjectImportException(zip.FileName ?? "'unknown zip archive'",
                                "Patch failed: " + item.FileName, ex);
                        }
                    }

                    // Runs once over the complete list. It must follow the loop because
                    // PatchEntity sets oldDataModelVersion while processing the project entry.
                    changesResult = this.majorChangeService.RunHandler(filesToAdd, newProjectId, this.oldDataModelVersion, this.componentVersions);

                    this.projectDataCompleterService.ExecuteOnImport(filesToAdd);

                    // Entries unknown to the current data model and ignored p2cv entries are
                    // dropped; the rest are written entities first by depth, associations last.
                    foreach (var file in filesToAdd
                        .Where(this.EntityFitsToDataModel)
                        .Where((IEntry entry) => !IgnoreEntry(entry))
                        .OrderBy(OrderByHierarchyDepth))
                    {
                        if (file is XmlEntry xmlEntry)
                        {
                            // Only XML entities are adjusted to the current template; binary and
                            // association entries are copied unchanged.
                            xmlEntry.Content = this.templateAdjustmentService.AdjustContentToCurrentTemplate(xmlEntry.Content);
                        }

                        // Each entry's content is copied into a new archive entry, and the entry
                        // is disposed right after if it is disposable.
                        using (var entryStream = zipMemory.CreateEntry(file.FileName).Open())
                        {
                            file.CopyContentTo(entryStream);
                            entryStream.Close();
                            (file as IDisposable)?.Dispose();
                        }
                    }
                }

                // The stream is rewound only after the writing archive has been disposed, so
                // callers read the finished archive from the start.
                result.Position = 0;

                return result;
            }
        }

        private IEntry PatchEntity(IFileAccessItem sourceEntry, string newProjectId, string projectNameSuffix,
            string patchedFileName)
        {
            // The second-to-last path segment is the collection folder. For "projects/$p7.xml" the
            // segments are ["projects", "$p7.xml"], so entity is "projects".
            var elements = patchedFileName.Split(ProjectPathDelimiter);
            var entity = elements[elements.Length - 2];
            var interpreter =
                this.xmlInterpreterCreator.Invoke(XDocument.Load(sourceEntry.Open()).Root);

            // Only the project entity is rewritten; all other entities are wrapped unchanged.
            if (entity.Equals(CollectionNameProjects))
            {
                var version = this.projectModelVersionParser.Parse(interpreter.XmlFile);

                // Too old a project version stops the whole import with
                // ProjectImportVersionException before any field is changed.
                if (this.componentVersions.ObvobexIsToOld(version))
                {
                    throw new ProjectImportVersionException(version);
                }

                var oldName = interpreter.GetNodeValue("EntityName");
                // A suffix is appended after a space, so "Plant" with "copy" becomes "Plant copy".
                // The validator then makes the name unique, and a null result becomes an empty
                // name.
                var newName = projectNameSuffix == null ? oldName : (oldName + " " + projectNameSuffix);

                // These are read before the Version and DataModelVersion nodes are overwritten
                // below, so they hold the archive's original values.
                this.oldDataModelVersion = interpreter.GetNodeValue("DataModelVersion").ToVersion();
                this.oldProjectVersion = interpreter.GetNodeValue("Version").ToVersion();

                interpreter.SetNode("EntityId", newProjectId);
                interpreter.SetNode("EntityName", this.projectValidator.CreateUniqueProjectName(newName) ?? string.Empty);
                interpreter.SetNodeAsDateTime("LastModified", DateTime.UtcNow);
                interpreter.SetNode("Version", this.componentVersions.Obvobex.ToThreeSegmentsVersionString());
                // The project takes the current data model XML and version and the current
                // component version, so the stored project matches the running system.
                interpreter.SetNodeElements("RestDataModel", this.dataModel.CurrentDataModelXml?.Elements());
                interpreter.SetGenericNode("DataModelVersion", this.componentVersions.DataModel);
            }

            return this.entryFactory?.CreateXmlEntry(patchedFileName, new XElement(interpreter.XmlFile), entity);
        }

        private IAssocEntry PatchAssociation(IFileAccessItem sourceEntry, string newProjectId, string patchedFileName)
        {
            // The three checks below only log. The later reads still need uaid, selfurl and each
            // End's href to exist.
            var association =
                this.xmlInterpreterCreator.Invoke(XDocument.Load(sourceEntry.Open()).Root);

            if (association?.XmlFile?.Attribute(AssociationCollection) == null)
            {
                Log.Error($"The uaid property is missing in {association?.XmlFile}.");
            }

            if (association?.XmlFile?.Attribute(AssociationSelfUrl) == null)
            {
                Log.Error($"The selfurl property is missing in {association?.XmlFile}.");
            }

            var descendants = association?.XmlFile?.Descendants();

            if (descendants != null)
            {
                foreach (var end in descendants)
                {
                    if (end.Attribute(AssociationDestinationUrl) == null)
                    {
                        // This check covers every descendant, while only End elements in the
                        // configuration namespace are rewritten below.
                        Log.Error($"The href property is missing in end of {association.XmlFile}.");
                    }
                }
            }

            // The uaid value becomes the association entry's collection.
            var collection = association.XmlFile.Attribute(AssociationCollection)!.Value;

            // selfurl and every End's href are paths in the same form as file names, so
            // PatchFileName moves them to the new project id.
            association.XmlFile.Attribute(AssociationSelfUrl).Value = PatchFileName(association.XmlFile.Attribute(AssociationSelfUrl).Value, newProjectId);

            var ends = association.XmlFile.Descendants(XmlNamespace.Configuration + "End");
            foreach (var end in ends)
            {
                end.Attribute(AssociationDestinationUrl).Value = PatchFileName(end.Attribute(AssociationDestinationUrl).Value, newProjectId);
            }

            return entryFactory.CreateAssocEntry(patchedFileName, collection, new XElement(association.XmlFile));
        }

        private bool EntityFitsToDataModel(IEntry entry)
        {
            // Everything from the first '.' is cut off before the data model lookup:
            // "projects/$p7.xml" is checked as "projects/$p7", and a name without a dot is checked
            // as it is.
            return this.dataModel.ExistInCurrent(entry.FileName.Contains(FileExtensionSeparator) ? entry.FileName.Remove(entry.FileName.IndexOf(FileExtensionDelimiter)) : entry.FileName);
        }

        private bool IgnoreEntry(IEntry entry)
        {
            // A p2cv entry is kept only when its path contains "typedelements"; entries of every
            // other collection are kept.
            return entry.Collection == CollectionProfileToChannelView && !entry.FileName.Contains(CollectionNameTypedElements);
        }

        private string GetSnapshotGuid(IFileAccessItem guidFile)
        {
            if (guidFile == null)
            {
                return null;
            }

            using (var fileStream = guidFile.Open())
            {
                // The GUID attribute is read from the root's Commissioning element. A missing
                // element or attribute gives null, because the explicit string conversion of a
                // null XAttribute returns null.
                var guid = (string)XElement.Load(fileStream)
                    .Element("Commissioning")
                    ?.Attribute("Guid");

                return guid;
            }
        }
    }
}
