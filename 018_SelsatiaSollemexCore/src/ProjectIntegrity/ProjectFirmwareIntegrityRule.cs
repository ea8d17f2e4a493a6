/*
 * Validates the firmware stored in a project against the project's devices. Validate takes the
 * first project among the objects to check. It gathers the project's physical devices through its
 * system settings, and builds firmware package models by reading each file attached to the
 * project. It then concatenates the messages of three checks: each device needs a stored firmware
 * with its package id, a package id must not be stored more than once, and an unused firmware must
 * not share its type with another firmware. Each check collects messages in a set, so identical
 * messages appear once.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;


namespace Selsatia.Sollemex.Core.ProjectIntegrity
{
    public class ProjectFirmwareIntegrityRule : ProjectIntegrityRuleBase <IProjectModel>
    {
        private readonly IPackageFactory packageFactory;

        private readonly IMemoryFileFactory memoryFileFactory;

        public ProjectFirmwareIntegrityRule(IPackageFactory packageFactory, IMemoryFileFactory memoryFileFactory) : base()
        {
            this.packageFactory = packageFactory;
            this.memoryFileFactory = memoryFileFactory;
        }

        /// <summary>
        /// Devices and firmwares are materialised once, because all three checks scan both arrays
        /// repeatedly. The firmware array is also what triggers the file reads.
        /// </summary>
        public override IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository)
        {
            var project = GetObjectsToCheck(objectsToBeChecked).FirstOrDefault();
            var devices = GetProjectDevices(project, repository).ToArray();
            var firmwares = GetProjectFirmwares(project, repository).ToArray();

            return ValidateAllDevicesHaveFirmware(devices, firmwares)
                .Concat(ValidateFirmwaresAreUnique(firmwares))
                .Concat(ValidateNoMultipleExistingFirmwareType(devices, firmwares))
                .ToArray();
        }

        /// <summary>
        /// Null firmware entries, from files without a stream, never match because of the "== true"
        /// comparison. Two devices with the same name and package id produce one message.
        /// </summary>
        private IEnumerable<string> ValidateAllDevicesHaveFirmware(IPhysicalDeviceModel[] devices, IPackageDeviceModel[] firmwares)
        {
            var result = new HashSet<string>();
            foreach (var device in devices)
            {
                if (!firmwares.Any(firmware => firmware?.PackageId.Equals(device.PackageId) == true))
                {
                    result.Add($"Device {device.EntityName} does not have the necessary firmware {device.PackageId} stored in the project.");
                }
            }

            return result;
        }

        /// <summary>
        /// Every copy of a duplicated package produces the same message text, so the set keeps one
        /// per package. For example, package P stored three times yields a single message saying it
        /// is stored 3 times.
        /// </summary>
        private IEnumerable<string> ValidateFirmwaresAreUnique(IPackageDeviceModel[] firmwares)
        {
            var result = new HashSet<string>();
            foreach (var firmware in firmwares)
            {
                if (firmware == null)
                {
                    continue;
                }

                var foundFirmwaresCount = firmwares.Count(current => current?.PackageId.Equals(firmware.PackageId) == true);
                if (foundFirmwaresCount > 1 && !result.Contains(firmware.PackageId))
                {
                    result.Add($"The firmware {firmware.PackageId} is stored {foundFirmwaresCount} times in the project. You can get rid of this error by up/downgrading the device using this firmware.");
                }
            }

            return result;
        }

        /// <summary>
        /// A firmware is reported only when no device uses its package and at least one other
        /// firmware has the same type. For example, F1 and F2 of type T, with only F1 used by a
        /// device, give one message for F2. If both are unused, their messages are identical, so
        /// one remains.
        /// </summary>
        private IEnumerable<string> ValidateNoMultipleExistingFirmwareType(IPhysicalDeviceModel[] devices, IPackageDeviceModel[] firmwares)
        {
            var result = new HashSet<string>();
            foreach (var firmware in firmwares)
            {
                if (firmware == null)
                {
                    continue;
                }

                var deviceWithFirmwareExists = devices.Any(device => device.PackageId.Equals(firmware.PackageId));
                var sameTypeFirmwareExists = firmwares.Count(frmwr => frmwr?.Type.Equals(firmware.Type) == true) > 1;
                if (!deviceWithFirmwareExists && sameTypeFirmwareExists)
                {
                    result.Add($"Firmware type {firmware.Type} is assigned at least twice in this project. You can get rid of this error by changing the used firmware in project settings.");
                }
            }

            return result;
        }

        private IEnumerable<ISystemSettingsModel> GetSystemsSettings(IProjectModel project, IRepository repository)
        {
           return repository.GetChildCollection<ISystemSettingsModel>(project, QualifiedNames.AssociationProjectToSystemsettings);
        }

        private IEnumerable<IPhysicalDeviceModel> GetProjectPartDevices(ISystemSettingsModel systemSettings, IRepository repository)
        {
           return repository.GetChildCollection<IPhysicalDeviceModel>(systemSettings, QualifiedNames.AssociationSystemsettingsToDevice);
        }

        /// <summary>
        /// Devices are collected from every system settings child of the project and flattened into
        /// one sequence.
        /// </summary>
        private IEnumerable<IPhysicalDeviceModel> GetProjectDevices(IProjectModel project, IRepository repository)
        {
           return GetSystemsSettings(project, repository)
               .SelectMany(systemSettings => GetProjectPartDevices(systemSettings, repository));
        }

        /// <summary>
        /// The projection is lazy: each file is read and parsed only when the result is enumerated.
        /// A file whose stream cannot be obtained becomes a null entry, which the checks skip or
        /// never match. A missing file collection yields an empty array.
        /// </summary>
        private IEnumerable<IPackageDeviceModel> GetProjectFirmwares(IProjectModel project, IRepository repository)
        {
            IObservableCollection<IFileModel> fileModels = repository.GetChildCollection<IFileModel>(project, QualifiedNames.AssociationProjectToFAC);
            IEnumerable<IPackageDeviceModel> cePackages = fileModels?.Select(fileModel => 
                {
                    var stream = repository.GetFileStream(fileModel.Id.UriString);
                    if (stream != null)
                    {
                        return memoryFileFactory.Create(stream);
                    }

                    return null;
                })
                .Select(fileAccess =>
                {
                    if (fileAccess != null)
                    {
                        return packageFactory.CreateDevice(fileAccess);
                    }

                    return null;
                });
            
            if (cePackages == null)
            {
                cePackages = new IPackageDeviceModel[0];
            }

            return cePackages;
        }
    }
}
