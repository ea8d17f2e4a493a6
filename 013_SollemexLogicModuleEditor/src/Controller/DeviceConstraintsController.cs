namespace Sollemex.LogicModule.Editor.Controller
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Models;
    using BatchItem = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.BatchItem;

    /// <summary>
    /// Controller class for restrictions related to a specific device.
    /// </summary>
    public class DeviceConstraintsController : IDeviceConstraintsController
    {
        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;
        private readonly INodeLibraryController nodeLibraryController;
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConstraintsController"/> class.
        /// </summary>
        /// <param name="logicEditorRepositoryService">The logic editor repository service.</param>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="nodeLibraryController">The node library controller.</param>
        public DeviceConstraintsController(ILogicEditorRepositoryService logicEditorRepositoryService, IRepositoryFactory repositoryFactory, INodeLibraryController nodeLibraryController)
        {
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            this.repositoryFactory = repositoryFactory;
            this.nodeLibraryController = nodeLibraryController;
        }

        /// <summary>
        /// Calculates and saves memory/flash footprint values for device tile object.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public void CalculateAndSaveMemoryFootprintForDevices(IEnumerable<DeviceTileModel> devices)
        {
            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            // All devices share one repository and one SaveChanges call, so either every changed
            // footprint is committed together or none is when the save throws.
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var device in devices)
                {
                    this.CalculateAndUpdateMemoryFootprintForDevice(device, repository);
                }

                repository.SaveChanges();
            }
        }

        /// <summary>
        /// Calculates and saves memory/flash footprint values for device tile object.
        /// </summary>
        /// <param name="devices">The devices.</param>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public void CalculateAndSaveMemoryFootprintForDevices(IEnumerable<string> devices)
        {
            if (devices == null)
            {
                throw new ArgumentNullException("devices");
            }

            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                // Ids that resolve to no device tile are dropped here instead of reaching the null
                // check below. The query is lazy, so each lookup runs inside the repository scope
                // as the loop advances.
                var deviceModels = devices.Select((string deviceId) => { return this.logicEditorRepositoryService.RetrieveDeviceTileModel(deviceId); }).Where((DeviceTileModel device) => { return device != null; });
                foreach (var device in deviceModels)
                {
                    this.CalculateAndUpdateMemoryFootprintForDevice(device, repository);
                }

                repository.SaveChanges();
            }
        }

        /// <summary>
        /// Calculates and updates memory/flash footprint values for device tile object.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="repository">The repository which should be used to update the device.</param>
        /// <exception cref="System.ArgumentNullException">If a given argument is null.</exception>
        public void CalculateAndUpdateMemoryFootprintForDevice(DeviceTileModel device, IRepository repository)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            // Library page within the DB has no DeviceTile, so we'll simply return in this case since it is not relevant
            if (device.DeviceId == Guid.Empty.ToString())
            {
                return;
            }

            // Pages are read through the repository service, not through the repository passed in,
            // so node changes still pending in that repository are not counted.
            var logicPages = this.logicEditorRepositoryService.RetrieveLogicPagesByDeviceId(device.DeviceId);
            var newMemoryFootprint = this.CalculateMemoryFootprint(logicPages);
            // Values within Double.Epsilon of the stored ones count as unchanged, so a device is
            // only marked for update when a figure really moved.
            var usedMemoryHasChanged = Math.Abs(device.UsedMemory - newMemoryFootprint.Item1) > Double.Epsilon;
            var usedFlashHasChanged = Math.Abs(device.UsedFlash - newMemoryFootprint.Item2) > Double.Epsilon;

            if (usedMemoryHasChanged || usedFlashHasChanged)
            {
                if (usedMemoryHasChanged)
                {
                    device.UsedMemory = newMemoryFootprint.Item1;
                }

                if (usedFlashHasChanged)
                {
                    device.UsedFlash = newMemoryFootprint.Item2;
                }

                // Only marks the device as changed; the caller owns the repository and decides
                // when to save.
                repository.Update(device);
            }
        }

        /// <summary>
        /// Calculates and saves memory/flash footprint values for device.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        public void CalculateAndSaveMemoryFootprintForDevice(string deviceId)
        {
            var device = this.logicEditorRepositoryService.RetrieveDeviceTileModel(deviceId);
            if (device != null)
            {
                // Goes through the list overload so the update runs in its own repository and is
                // saved at once.
                this.CalculateAndSaveMemoryFootprintForDevices(new List<DeviceTileModel>() { device });
            }
        }

        /// <summary>
        /// Calculates and updates memory/flash footprint values for device tile object.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <param name="repository">The repository which should be used to update the device.</param>
        public void CalculateAndUpdateMemoryFootprintForDevice(string deviceId, IRepository repository)
        {
            var device = this.logicEditorRepositoryService.RetrieveDeviceTileModel(deviceId);
            // No null check here, so an unknown id reaches the overload above and throws
            // ArgumentNullException for "device".
            this.CalculateAndUpdateMemoryFootprintForDevice(device, repository);
        }

        /// <summary>
        /// Calculates the memory and flash footprint.
        /// </summary>
        /// <param name="pages">The pages.</param>
        /// <returns>Device memory and flash footprint in kB. 
        /// <para>
        /// Item1 = device memory foorprint in kB
        /// </para>
        /// <para>Item2 = device flash footprint in kB</para>
        /// </returns>
        public Tuple<double, double> CalculateMemoryFootprint(IEnumerable<LogicPageModel> pages)
        {
            if (pages == null)
            {
                throw new ArgumentNullException("pages");
            }

            var usedPackages = new List<NodeMetadataModel>();
            double nodeSizesSum = 0;
            foreach (var page in pages)
            {
                var nodes = this.logicEditorRepositoryService.RetrieveLogicNodeModels(page).ToList();
                // Every node instance adds one unit, duplicates included. For example, three nodes
                // on a page add 3 before package costs.
                nodeSizesSum += nodes.Count();
                // Nodes whose type and version have no metadata are dropped by OfType and add
                // nothing beyond their one unit per node.
                usedPackages.AddRange(nodes.Select(nodeModel => this.nodeLibraryController.GetNodeMetadataModel(nodeModel.FullTypeName, nodeModel.Version)).OfType<NodeMetadataModel>());
            }

            // Each distinct metadata entry is counted once however many nodes use it. A missing
            // footprint counts as 200 and a declared one is raised to at least 100, so footprints
            // of 40, none and 350 give 100 + 200 + 350 = 650.
            var nodeMemorySizesSum = usedPackages.Distinct().Sum(x => x.MemoryFootprint == null ? 200 : Math.Max(100, x.MemoryFootprint.Value));
            // Flash is summed once per package id, so two node types shipped in the same package
            // add its flash size only once.
            var packageFlashSizesSum = usedPackages.Select(x => x.NodePackage).GroupBy(x => x.PackageId).Select(group => group.First()).Sum(x => x.FlashSize);
            return new Tuple<double, double>(nodeSizesSum + nodeMemorySizesSum, packageFlashSizesSum);
        }

        /// <summary>
        /// Sets FlashSize in kB from the assembly file plus any dependent files that exist, all in
        /// the package folder. For example, 10240 + 2048 bytes gives 12.0.
        /// </summary>
        internal static void CalculateFlashSize(NodePackageModel package)
        {
            if (string.IsNullOrEmpty(package.Assembly) && string.IsNullOrEmpty(package.Folder))
            {
                // Returns only when both are empty; if just one is empty, Path.Combine still runs
                // with the other part.
                return;
            }

            var packageFilePath = Path.Combine(package.Folder, package.Assembly);

            if (!File.Exists(packageFilePath))
            {
                // A missing assembly leaves FlashSize untouched, so an earlier value stays in
                // place.
                return;
            }

            package.FlashSize = new FileInfo(packageFilePath).Length;

            if (package.DependentFiles != null)
            {
                package.FlashSize += package.DependentFiles.Select(dependentFile => Path.Combine(package.Folder, dependentFile))
                    .Where(File.Exists)
                    .Sum(x => new FileInfo(x).Length);
            }

            package.FlashSize = package.FlashSize / 1024.0;
        }
    }
}
