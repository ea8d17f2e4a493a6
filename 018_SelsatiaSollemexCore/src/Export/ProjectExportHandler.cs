/*
 * Exports a project from the configuration service, either as a stream or into a file. File
 * exports first let the commissioning plug-ins generate data for every physical device and save it
 * in a short-lived repository, then request the export; ExportStreamAsync skips that step. The
 * request lists the project's child collection URLs, except functions, as recursive, and the
 * project URL itself last. For a file, secrets can be erased from the stream before it is copied
 * to the target path, and every failure is logged and rethrown unchanged.
 */
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Export
{
    internal class ProjectExportHandler : IInternalProjectExportHandler, IProjectExportService
    {
        private readonly IDataExportService service;
        private readonly IDataModel dataModel;
        private readonly Func<Stream, IStream> createStream;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly ICommissioningPlugInComposite commissioningPlugInComposite;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEraserServiceFactory eraserServiceFactory;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectExportHandler));

        public ProjectExportHandler(
            IDataExportService service,
            IDataModel dataModel,
            Func<Stream, IStream> createStream,
            IDevicesCollectionProvider devicesProvider,
            ICommissioningPlugInComposite commissioningPluginComposite,
            IRepositoryFactory repoFactory, IEraserServiceFactory eraserServiceFactory)
        {
            this.eraserServiceFactory = eraserServiceFactory;
            repositoryFactory = repoFactory;
            commissioningPlugInComposite = commissioningPluginComposite;
            devicesCollectionProvider = devicesProvider;
            this.createStream = createStream;
            this.service = service;
            this.dataModel = dataModel;
        }
        /// <summary>
        /// Completion is logged only after the file has been written, because the await rethrows
        /// any failure before this line.
        /// </summary>
        public async Task Export(IProjectModel project, string filePath)
        {
            await ExportAsync(project, filePath).ConfigureAwait(false);
            Log.InfoFormat("Export project completed");
        }

        public async Task<IStream> ExportStreamAsync(IProjectModel project)
        {
            var uris = GetExportUrls(project);

            try
            {
                var serviceOutputStream = await service.ExportAsync(uris).ConfigureAwait(false);
                // A failed status throws in the service and is logged and rethrown below.
                return createStream(serviceOutputStream);
            }
            catch (Exception e)
            {
                // The bare throw keeps the original stack trace, so callers see the service's own
                // exception.
                Log.Error(e);
                throw;
            }
        }

        /// <summary>
        /// Same file export as Export, but with removePassword set so secrets are erased before
        /// writing; completion is not logged here.
        /// </summary>
        public Task ExportWithoutPasswordsAsync(IProjectModel project, string fileNameTarget)
        {
            return ExportAsync(project, fileNameTarget, true);
        }

        private async Task ExportAsync(IProjectModel project, string fileNameTarget, bool removePassword = false)
        {
            try
            {
                // The using disposes the temporary stream even when erasing or copying throws.
                using (var tempStream = await ExportAndGenerateCommissioningPluginDataAsync(project).ConfigureAwait(false))
                {
                    // Erasing runs on the temporary stream before the copy, so the file gets the
                    // erased content. If the factory returns null, the data is written unchanged.
                    if (removePassword)
                    {
                        eraserServiceFactory.CreateForSecrets()?.Erase(tempStream);
                    }
                    tempStream.CopyToFile(fileNameTarget);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }

        private async Task<IStream> ExportAndGenerateCommissioningPluginDataAsync(IProjectModel project)
        {
            // Plug-in data is generated and saved before the export request is sent, so the saved
            // changes come first. The repository is disposed before the stream is fetched.
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The device list is materialized once, so the loop works on a fixed snapshot.
                var allPhysicalDevices = devicesCollectionProvider.GetAllPhysicalDevices().ToList();

                foreach (var physicalDevice in allPhysicalDevices)
                {
                    commissioningPlugInComposite.GenerateData(physicalDevice, repository);
                }
                repository?.SaveChanges();
            }
            return await ExportStreamAsync(project).ConfigureAwait(false);
        }

        /// <summary>
        /// The project's child collections but the functions are exported recursively, and the
        /// project URL itself non-recursively, as the final entry.
        /// </summary>
        private IEnumerable<Tuple<string, bool>> GetExportUrls(IProjectModel project)
        {
            var uriCollection = dataModel
                .GetChildrenCollectionUrls(
                    project.RestDataModel,
                    project.Id.Uri,
                    new[] { QualifiedName.Functions })
                .Select(url => new Tuple<string, bool>(url.OriginalString, true))
                .ToList();

            // Because it is added after the child URLs, the project entry ends the request body,
            // which finishes with "...?recursive=False".
            uriCollection.Add(new Tuple<string, bool>(project.Id.UriString, false));

            return uriCollection;
        }
    }
}
