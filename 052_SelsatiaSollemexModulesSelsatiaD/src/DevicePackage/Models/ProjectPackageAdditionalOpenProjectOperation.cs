/*
 * When a project opens, this code collects every physical device under the project's system
 * settings. It checks whether each device's firmware package is already stored in the project.
 * Missing packages are copied from the local package collection into the project, and the
 * repository is saved once. Devices whose firmware still cannot be found are reported as product
 * name plus three-part version in a single formatted error. When nothing is missing, the result
 * carries no message, and the code never asks for the project to be reopened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using IProjectDevicePackageService = Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.IProjectDevicePackageService;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    public class ProjectPackageAdditionalOpenProjectOperation : IAdditionalOpenProjectOperation
    {
        private readonly IProjectDevicePackageService projectDevicePackageService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;

        public ProjectPackageAdditionalOpenProjectOperation(IProjectDevicePackageService projectDevicePackageService, IRepositoryFactory repositoryFactory, ILocalDevicePackageCollection localDevicePackageCollection)
        {
            this.projectDevicePackageService = projectDevicePackageService;
            this.repositoryFactory = repositoryFactory;
            this.localDevicePackageCollection = localDevicePackageCollection;
        }

        public AdditionalOpenProjectOperationResult Execute(IProjectModel projectModel)
        {
            // One repository serves all reads, adds and the save, and it is disposed when the
            // method ends.
            using (var repository = repositoryFactory.CreateRepository())
            {
                // A null device sequence becomes an empty array.
                var devices = GetDevices(projectModel, repository)?.ToArray() ?? new IPhysicalDeviceModel[0];

                // With no devices, no package lookups run and the message list stays empty.
                var messages = devices.Any() ? AddPackagesToProject(projectModel, repository, devices).ToList() : new List<string>();

                if (messages.Any())
                {
                    // Messages are joined with ", ", so ["X 1.2.3", "Y 2.0.0"] becomes "X 1.2.3, Y
                    // 2.0.0" inside the resource text; only this path passes true as the second
                    // argument.
                    return new AdditionalOpenProjectOperationResult(false, true, String.Format(Resources.Resources.ProjectOpenErrorFirmwareIsMissing, messages.Aggregate((string entireMessage, string firmwareMessage) => entireMessage + ", " + firmwareMessage)));
                }
                
                return new AdditionalOpenProjectOperationResult(false, false, string.Empty);
            }
        }

        /// <summary>
        /// Always false, whatever was added.
        /// </summary>
        public bool NeedsProjectReopen()
        {
            return false;
        }

        /// <summary>
        /// A lazy iterator that walks each system-settings child under ProjectSettings and yields
        /// the devices in its Devices collection.
        /// </summary>
        private IEnumerable<IPhysicalDeviceModel> GetDevices(IProjectModel projectModel, IRepository repository)
        {
            var systems = repository.GetChildren<ISystemSettingsModel>(projectModel, QualifiedName.ProjectSettings);
            foreach (var system in systems)
            {
                foreach (var device in repository.GetChildCollection<IPhysicalDeviceModel>(system, QualifiedName.Devices))
                {
                    yield return device;
                }
            }
        }

        /// <summary>
        /// Reads the package files stored with the project; files for which no package can be
        /// resolved (null) are skipped.
        /// </summary>
        private IEnumerable<IPackageDeviceModel> GetProjectPackages(IProjectModel projectModel, IRepository repository)
        {
            var files = projectDevicePackageService.Read(projectModel, repository);
            foreach (var file in files)
            {
                var projectPackage = projectDevicePackageService.GetPackageFromFile(file, repository);
                if (projectPackage != null)
                {
                    yield return projectPackage;
                }
            }
        }

        private IEnumerable<string> AddPackagesToProject(IProjectModel projectModel, IRepository repository, IEnumerable<IPhysicalDeviceModel> physicalDeviceModels)
        {
            var devices = physicalDeviceModels?.ToArray() ?? new IPhysicalDeviceModel[0];
            var projectFirmwares = GetProjectPackages(projectModel, repository)?.ToArray() ?? new IPackageDeviceModel[0];

            //ignore devices that already have a firmware
            var missingFirmwares = devices.Where(device => !projectFirmwares.Any(firmware => firmware.PackageId.Equals(device.PackageId))).ToArray();

            //look up local firmwares for devices whose firmware is missing
            var availableFirmwares = missingFirmwares.Select(missingFimrware => localDevicePackageCollection[missingFimrware.PackageId]).Where(firmware => firmware != null).ToArray();

            //add available missing firmwares to project
            availableFirmwares.ForEach(availableFirmware =>
            {
                projectDevicePackageService.AddPackage(projectModel, availableFirmware, repository);
            });

            //save changes
            if (availableFirmwares.Any())
            {
                // Saves only when at least one package was added.
                repository.SaveChanges(false);
            }

            //return devices whose firmware is still missing
            return missingFirmwares.Where(missingFirmware => !availableFirmwares.Any(availableFirmware => availableFirmware.PackageId.Equals(missingFirmware.PackageId))).Select(missingFirmware => missingFirmware.ProductInformation.ProductName + " " + missingFirmware.FirmwareVersion.ToThreeSegmentsVersionString()).Distinct();
        }
    }
}
