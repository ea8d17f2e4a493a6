/*
 * Creates physical device models in a project from device descriptions, then switches on the
 * project's system settings for the system types those models use. Create opens a repository and
 * runs CreateModels, which first resolves every device's package
 * (ValidateDevicePackageInformation, ReceiveDevice, EvaluateContent) and then hands each resolved
 * package to the create-only operation. The resulting map is keyed by device id and holds only
 * devices that had an available package and were created. ActivateUsedSystemSettings must run
 * after creation, because it reads the system types of the created models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using JetBrains.Annotations;
using log4net;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    public class DeviceCreationOperation : IDeviceCreationOperation
    {
        private readonly IRepositoryFactory repositoryFactory;

        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        private readonly IDeviceCreateOnlyOperation deviceCreateOnlyOperation;
        
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCreationOperation));

        public DeviceCreationOperation(IRepositoryFactory repositoryFactory, IAvailableDevicePackageCollection availableDevicePackageCollection, IDeviceCreateOnlyOperation deviceCreateOnlyOperation)
        {
            this.repositoryFactory = repositoryFactory;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.deviceCreateOnlyOperation = deviceCreateOnlyOperation;
        }

        /// <summary>
        /// The repository from the factory is disposed when this returns, so all creation and
        /// setting updates go through it inside the using block.
        /// </summary>
        public IDictionary<int, IServiceObject> Create(IProjectModel projectModel, IEnumerable<IDevice> devices, IRepository repo)
        {
            using (var repository = repositoryFactory.CreateRepository(repo))
            {
                var models = CreateModels(projectModel, devices.ToArray(), repository);
                // Distinct means each system type is looked up once: three created devices across
                // two system types give two setting activations.
                ActivateUsedSystemSettings(projectModel, repository, models.Values.OfType<IPhysicalDeviceModel>().Select(device => device.SystemType).Distinct().ToArray());

                return models;
            }
        }

        /// <summary>
        /// Packages for all devices are resolved before any device is created; devices with no
        /// entry in that map are skipped here without further logging.
        /// </summary>
        private IDictionary<int, IServiceObject> CreateModels([NotNull] IProjectModel projectModel, [NotNull] IDevice[] devices, [NotNull] IRepository repository)
        {
            IDictionary<int, IServiceObject> devs = new Dictionary<int, IServiceObject>();

            IDictionary<int, IPackageDeviceModel> devicePackages = ValidateDevicePackageInformation(devices);

            foreach (IDevice device in devices)
            {
                if (devicePackages.ContainsKey(device.Id))
                {
                    IPhysicalDeviceModel pDeviceModel = deviceCreateOnlyOperation.Execute(projectModel, repository, devicePackages[device.Id], device.Name);
                    // A null result from the create-only operation leaves the device out of the
                    // map and only logs an error.
                    if (pDeviceModel != null)
                    {
                        devs.Add(device.Id, pDeviceModel);
                    }
                    else
                    {
                        Log.Error($"The device with id {device.Id} could not be created. Device creation failed.");
                    }
                }
            }

            return devs;
        }

        /// <summary>
        /// Settings are read once as project-settings children. SingleOrDefault throws if two
        /// settings share a system type. Settings whose type is not in systems are left as they
        /// are, since none are deactivated.
        /// </summary>
        private void ActivateUsedSystemSettings([NotNull] IProjectModel projectModel, [NotNull] IRepository repository, params SystemTypeEnum[] systems)
        {
            ISystemSettingsModel[] settings = repository.GetChildCollection<ISystemSettingsModel>(projectModel, QualifiedName.ProjectSettings).ToArray();
            foreach (SystemTypeEnum system in systems)
            {
                ISystemSettingsModel setting = settings.SingleOrDefault(setting1 => setting1.SystemType == system);
                if (setting != null)
                {
                    setting.IsActive = true;
                    repository.Update(setting);
                }
            }
        }

        /// <summary>
        /// Returns device id mapped to package. A blank or whitespace PackageId is skipped without
        /// logging, and an unavailable package is logged by ReceiveDevice. On a repeated id the
        /// first entry wins: ids 1 and 1 with packages A and B give 1 to A, with B logged and
        /// ignored. The return inside the lambda ends only the current device's step.
        /// </summary>
        private IDictionary<int, IPackageDeviceModel> ValidateDevicePackageInformation(IDevice[] devices)
        {
            IDictionary<int, IPackageDeviceModel> result = new Dictionary<int, IPackageDeviceModel>();

            devices.ForEach(device =>
                                {
                                    if (!string.IsNullOrWhiteSpace(device.PackageId))
                                    {
                                        IPackageDeviceModel package = ReceiveDevice(device.PackageId);
                                        if (package != null)
                                        {
                                            if (result.ContainsKey(device.Id))
                                            {
                                                Log.Error($"The id {device.Id} was used multiple times {device.PackageId} was ignored.");
                                                return;
                                            }

                                            Log.Debug("Added device " + device.PackageId + ".");
                                            result.Add(device.Id, package);
                                        }
                                    }
                                });

            return result;
        }

        /// <summary>
        /// The validate delegate describes the failure case, so the message is logged when it
        /// returns true; the evaluated result is returned unchanged either way.
        /// </summary>
        private TResult EvaluateContent<TResult>(Func<TResult> evaluate, Func<TResult, bool> validate, string message)
        {
            var result = evaluate.Invoke();
            if (validate.Invoke(result))
            {
                Log.Error(message);
            }

            return result;
        }

        /// <summary>
        /// A null from the available-package indexer is logged as an unavailable firmware and
        /// passed back as null.
        /// </summary>
        private IPackageDeviceModel ReceiveDevice(string packageId)
        {
            return EvaluateContent(() => this.availableDevicePackageCollection[packageId],
                                   result => result == null,
                                   "The firmware " + packageId + " is not available.");
        }
    }
}
