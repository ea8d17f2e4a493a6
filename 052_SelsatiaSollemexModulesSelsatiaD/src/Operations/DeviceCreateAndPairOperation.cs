/*
 * Creates a device from a discovered device's catalog entry, pairs it with the project, saves it
 * and runs follow-up operations. Execute finds the catalog item by the discovered device's package
 * id. Inside one repository it runs the support and restriction checks, creates the device under
 * the location's parent project between predecessor and successor, and fills in missing firmware
 * data from the discovered device. If pairing reports an error, it returns that result with a null
 * device before SaveChanges is reached. Otherwise it saves a change-log entry, runs the
 * after-create and after-pair operations, and returns the result with the device read back by id.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac.Features.Indexed;
    using Core.Contracts;
    using Core.Contracts.Buildings;
    using Core.Contracts.Device;
    using Core.Contracts.DevicePackage;
    using Core.Contracts.Discovery;
    using Core.Contracts.GdsApi;
    using Core.Contracts.Package;
    using Core.Contracts.Parameter;
    using Core.Contracts.Projects;
    using Core.Contracts.SlotDefinitions;
    using Core.Contracts.Validation;
    using ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Extensions;
    using Sollemex.Universal.Interfaces;
    using Sollemex.Universal.Logging;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class DeviceCreateAndPairOperation : DeviceOperationBase, IDeviceCreateAndPairOperation
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCreateAndPairOperation));
        /// <summary>
        /// The after-create operations are filtered by CanExecute and run one at a time; the
        /// after-pair operations are all started together and awaited as a group.
        /// </summary>
        private readonly IEnumerable<IAfterCreateDeviceOperation> afterDeviceCreateOperations;
        private readonly IEnumerable<IAfterPairDeviceOperation> afterDevicePairOperations;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly IMouseCursorFactory mouseCursorFactory;

        /// <summary>
        /// Most dependencies go straight to the base class; only the four stored below are used by
        /// this class itself.
        /// </summary>
        public DeviceCreateAndPairOperation(
            IModelCreator modelCreator,
            IIndex<SystemTypeEnum, Func<IIdObject, ISubDeviceModel>> createSubDeviceModelBySystemType,
            IRepositoryFactory repositoryFactory,
            IChannelService channelService,
            IEnumerable<IAdditionalCreateDeviceOperation> additionalDeviceCreateOperations,
            IEnumerable<IAfterCreateDeviceOperation> afterDeviceCreateOperations,
            IEnumerable<IAfterPairDeviceOperation> afterDevicePairOperations,
            IEnumerable<IDeviceRestriction> restrictions,
            IPropertyValidator nameValidator,
            ILocalizationService localizationService,
            IEnumerable<IAdditionalPairDeviceOperation> additionalPairDeviceOperations,
            IAvailableDevicePackageCollection availableDevicePackageCollection,
            IStatefulConnectionPool connectionPool,
            IDeviceErrorHelper deviceErrorLocalizer,
            IDeviceSupportService deviceSupportService,
            ISystemSettingsRetriever systemSettingsRetriever,
            IMouseCursorFactory mouseCursorFactory,
            IGenericParameterModelFactory genericParameterModelFactory,
            Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator,
            ISlotDefinitionsFactory slotDefinitionsFactory,
            ISlotParameterFactory slotParameterFactory
        )
            : base(
                modelCreator,
                createSubDeviceModelBySystemType,
                channelService,
                additionalDeviceCreateOperations,
                restrictions,
                nameValidator,
                localizationService,
                repositoryFactory,
                additionalPairDeviceOperations,
                connectionPool,
                deviceErrorLocalizer,
                deviceSupportService,
                systemSettingsRetriever,
                genericParameterModelFactory,
                createRepositoryWithNewItemsDecorator,
                slotDefinitionsFactory,
                slotParameterFactory
            )
        {
            this.afterDeviceCreateOperations = afterDeviceCreateOperations;
            this.afterDevicePairOperations = afterDevicePairOperations;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.mouseCursorFactory = mouseCursorFactory;
        }

        public async Task<Tuple<IDeviceOperationResult, IPhysicalDeviceModel>> Execute(
            IDiscoveredDeviceModel discoveredDevice,
            ILocationModel location,
            ISmartIndex predecessor,
            ISmartIndex successor)
        {
            // A missing catalog entry stops the operation before any repository is opened. The
            // exception carries the discovered firmware version, type and product name; the
            // product name is null when ProductInformation is absent.
            var deviceCatalogItemModel = this.availableDevicePackageCollection[discoveredDevice.PackageId];
            if (deviceCatalogItemModel == null)
            {
                throw new Sollemex.Universal.Exceptions.MissingDeviceCatalogItemException(
                    discoveredDevice.FirmwareVersion,
                    discoveredDevice.ProductInformation?.ProductName,
                    discoveredDevice.Type);
            }

            // The same repository is used for creation, pairing, saving and the final lookup, so
            // the device returned at the end comes from the saved state.
            using (var repository = this.CreateRepository<IRepositoryWithNewItems>())
            {
                // Both checks run before CreateDevice, so an unsupported or restricted catalog
                // item leaves no new device in the repository.
                this.ThrowExceptionIfNotSupported(deviceCatalogItemModel);
                this.ThrowExceptionIfRestricted(deviceCatalogItemModel, location);

                var project = repository.GetParent<IProjectModel>(location);

                // Item1 is the created device model; only the first element of Item2, or null if
                // it is empty, is passed on to pairing.
                var createdDevice = this.CreateDevice(project, repository, deviceCatalogItemModel, location, predecessor, successor);
                var deviceModel = createdDevice.Item1;

                if (deviceModel != null)
                {
                    // Discovered values are only a fallback. Type is filled inside this branch, so
                    // a model that already has a firmware version keeps its Type even when it is
                    // empty. Example: FirmwareVersion null and Type "" means both are taken from
                    // the discovered device.
                    if (deviceModel.FirmwareVersion == null)
                    {
                        deviceModel.FirmwareVersion = discoveredDevice.FirmwareVersion;
                        if (string.IsNullOrEmpty(deviceModel.Type))
                        {
                            deviceModel.Type = discoveredDevice.Type;
                        }
                    }
                }

                var deviceOperationResult = await this.PairDevices(repository, deviceModel, createdDevice.Item2.FirstOrDefault(), discoveredDevice, project);
                // Returning here skips SaveChanges and every after-operation, and the caller gets
                // a null device.
                if (deviceOperationResult.Error)
                {
                    Log.InfoFormat("Unable to pair discovered device {0} with project. Error: {1}", discoveredDevice.EntityName, deviceOperationResult);
                    return new Tuple<IDeviceOperationResult, IPhysicalDeviceModel>(deviceOperationResult, null);
                }

                // The object from Create is disposed when this block ends, including on the return
                // below or on an exception, so it covers the save and all follow-up operations.
                using (this.mouseCursorFactory.Create())
                {
                    // The save comes before the follow-up operations, so they run against a device
                    // that has already been persisted under this change-log entry.
                    repository.SaveChanges(
                        "ChangeLogDeviceCreateAssociateAndPair",
                        new LocalizationElement(discoveredDevice.EntityName),
                        new LocalizationElement(location.EntityName));
                    this.afterDeviceCreateOperations.Where(operation => operation.CanExecute(deviceModel)).ForEach(operation => operation.Execute(deviceModel));
                    // Because of ConfigureAwait(false), the logging, GetById and disposal that
                    // follow may run off the caller's synchronization context.
                    await Task.WhenAll(this.afterDevicePairOperations.Select(async operation => await operation.TryExecute(deviceModel).ConfigureAwait(false))).ConfigureAwait(false);
                    // deviceModel is accessed with null-conditional operators, so a null device or
                    // id is logged as empty rather than throwing.
                    Log.InfoFormat("Device created, associated and paired with room [Firmware:{0}, deviceId:{1}, Mac:{2}, Room:{3}]", deviceCatalogItemModel.FirmwareVersion, deviceModel?.Id?.Id, discoveredDevice.MacAddress, location.EntityName);
                    return new Tuple<IDeviceOperationResult, IPhysicalDeviceModel>(deviceOperationResult, repository.GetById<IPhysicalDeviceModel>(deviceModel?.Id));
                }
            }
        }
    }
}
