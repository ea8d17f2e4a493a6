/*
 * Gathers, as parsed entries, the three project versions a hash-based merge needs: the zip
 * streamed from the device, the project freshly generated, exported and filtered for the device,
 * and the last commissioning snapshot from the persistence service. Each stream is cloned and
 * parsed by the injected factory, and a parse failure becomes a null entry set, not an exception.
 * Failures while generating the service project are thrown to the caller.
 */
using log4net;
using System;
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Stopwatch = Selsatia.Sollemex.Universal.Helper.Stopwatch;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector
{
    internal class ProjectZipCollector : IProjectZipCollector

    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectZipCollector));

        private readonly IProjectStreamingService projectStreamingService;
        private readonly ICommissioningDataCreator commissioningDataCreator;
        /// <summary>
        /// Parses a stream into entries; the string is a context label such as "device project".
        /// </summary>
        private readonly Func<MemoryStream, string, IEntries> createZipEntries;
        private readonly ICommissioningDataPreparationService commissioningDataPreparationService;
        private readonly ISnapshotPersistenceService snapshotPersistenceService;

        public ProjectZipCollector(
            IProjectStreamingService projectStreamingService,
            ICommissioningDataCreator commissioningDataCreator,
            Func<MemoryStream, string, IEntries> createZipEntries,
            ICommissioningDataPreparationService commissioningDataPreparationService,
            ISnapshotPersistenceService snapshotPersistenceService)
        {
            this.projectStreamingService = projectStreamingService;
            this.commissioningDataCreator = commissioningDataCreator;
            this.commissioningDataPreparationService = commissioningDataPreparationService;
            this.snapshotPersistenceService = snapshotPersistenceService;
            this.createZipEntries = createZipEntries;
        }

        public async Task<IProjectZipCollectorResult> Get(IPhysicalDeviceModel device, IRepository repository, Stream deviceProject)
        {
            // Without a device project nothing is collected, so the empty result reports
            // HasProject false and neither the service nor the snapshot is read.
            if (deviceProject == null)
            {
                return new ProjectZipCollectorResult();
            }

            var fromDevice = GetProjectEntriesFromDevice(deviceProject);
            // GenerateCommissioningData is synchronous, so generation runs on the calling thread
            // before the snapshot task below is created.
            var fromService = GetProjectEntriesFromService(device, repository);
            var lastCommissioning = GetProjectEntriesFromCommissioningSnapshot(device, repository);

            // Only the device and service tasks are awaited together; if either faults, WhenAll
            // throws before the snapshot task is awaited.
            await Task.WhenAll(fromDevice, fromService).ConfigureAwait(false);

            return new ProjectZipCollectorResult()
            {
                FromDevice = await fromDevice.ConfigureAwait(false),
                FromService = await fromService.ConfigureAwait(false),
                LastCommissioning = await lastCommissioning.ConfigureAwait(false),
            };
        }

        private async Task<IEntries> GetProjectEntriesFromService(IPhysicalDeviceModel device, IRepository repository)
        {
            Log.Debug($"HASHING: {nameof(GetProjectEntriesFromService)} {DateTime.Now}");

            using (new Stopwatch("HASHING: ModifyProjectStream: Export and create filtered items (device specific)"))
            {
                var generatedProject = commissioningDataPreparationService?.GenerateCommissioningData(device, repository);

                // A generation result is used only when it is present and carries no exception;
                // the completed task handed to ModifyProjectStream continues without yielding.
                if (generatedProject != null && !generatedProject.HasException)
                {
                    var prunedProject = await ModifyProjectStream(Task.FromResult(generatedProject), device).ConfigureAwait(false);

                    return await CreateEntries(prunedProject, "obvobex").ConfigureAwait(false);
                }

                // When generation returned null, or flagged an exception without providing one,
                // this throws null, which the runtime raises as a NullReferenceException.
                throw generatedProject?.Exception;
            }
        }

        private async Task<IEntries> GetProjectEntriesFromDevice(Stream deviceProject)
        {
            return (await CreateEntries(deviceProject, "device project").ConfigureAwait(false));
        }

        private async Task<IEntries> GetProjectEntriesFromCommissioningSnapshot(IPhysicalDeviceModel device, IRepository repository)
        {
            // Task.Run moves the synchronous snapshot read onto the thread pool.
            var persisted = await Task.Run(() => snapshotPersistenceService.GetLastCommissioningProjectZip(device.DeviceId, repository)).ConfigureAwait(false);

            return await CreateEntries(persisted, "last commissioning snapshot").ConfigureAwait(false);
        }

        private async Task<Stream> ModifyProjectStream(Task<GenerationResult> generatedProject, IPhysicalDeviceModel device)
        {
            var project = await generatedProject.ConfigureAwait(false);

            var dataStream = await commissioningDataCreator.ExportAsync(project).ConfigureAwait(false);
            // The exported stream is disposed only after filtering has completed, so the filtered
            // stream that is returned must not depend on it.
            using (dataStream)
            {
                return await projectStreamingService.FilterProjectEntries(dataStream, device).ConfigureAwait(false);
            }
        }

        private async Task<IEntries> CreateEntries(Stream projectStream, string context)
        {
            // A null stream gives null entries instead of an error.
            if (projectStream == null)
            {
                return null;
            }

            // Parsing works on a clone from CloneStreamAsync, and any exception from cloning or
            // from the factory yields null, so an unreadable device zip makes FromDevice null and
            // HasProject false.
            try
            {
                var clone = await projectStream.CloneStreamAsync().ConfigureAwait(false);
                return createZipEntries(clone, context);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal class ProjectZipCollectorException : Exception
        {
            public ProjectZipCollectorException()
            {
            }

            public ProjectZipCollectorException(string message)
              : base(message)
            {
            }

            public ProjectZipCollectorException(string message, Exception innerException)
              : base(message, innerException)
            {
            }

            protected ProjectZipCollectorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
              : base(info, context)
            {
            }
        }
    }
}
