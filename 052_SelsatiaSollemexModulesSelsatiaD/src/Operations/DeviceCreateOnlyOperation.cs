/*
 * Creates a single device from a catalog item without pairing it, working inside a repository
 * wrapper built from the caller's repository. Execute first checks that the catalog item is
 * supported, then builds the device through the base class and saves it. It then runs each
 * registered after-create step that accepts the device, logs the result, and returns the device
 * reloaded by its id. Every other collaborator is handed straight to the base class; only the
 * after-create steps are kept here.
 */
using System;
using System.Collections.Generic;
using Autofac.Features.Indexed;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class DeviceCreateOnlyOperation : DeviceOperationBase, IDeviceCreateOnlyOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCreateOnlyOperation));

        /// <summary>
        /// Steps run in enumeration order after the device is saved, and each one decides through
        /// CanExecute whether it applies.
        /// </summary>
        private readonly IEnumerable<IAfterCreateDeviceOperation> afterDeviceCreateOperations;

        public DeviceCreateOnlyOperation(IModelCreator modelCreator,
            IIndex<SystemTypeEnum, Func<IIdObject, ISubDeviceModel>> createSubDeviceModelBySystemType,
            IRepositoryFactory repositoryFactory,
            IChannelService channelService,
            IEnumerable<IAdditionalCreateDeviceOperation> additionalDeviceCreateOperations,
            IEnumerable<IAfterCreateDeviceOperation> afterDeviceCreateOperations,
            IEnumerable<IDeviceRestriction> restrictions,
            IPropertyValidator nameValidator,
            ILocalizationService localizationService,
            IEnumerable<IAdditionalPairDeviceOperation> additionalPairDeviceOperations,
            IStatefulConnectionPool connectionPool,
            IDeviceErrorHelper deviceErrorLocalizer,
            IDeviceSupportService deviceSupportService,
            ISystemSettingsRetriever systemSettingsRetriever,
            IGenericParameterModelFactory genericParameterModelFactory,
            Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator,
            ISlotDefinitionsFactory slotDefinitionsFactory,
            ISlotParameterFactory slotParameterFactory)
            : base(modelCreator, createSubDeviceModelBySystemType, channelService, additionalDeviceCreateOperations, restrictions,
                nameValidator, localizationService, repositoryFactory, additionalPairDeviceOperations, connectionPool, deviceErrorLocalizer,
                deviceSupportService, systemSettingsRetriever, genericParameterModelFactory, createRepositoryWithNewItemsDecorator,
                slotDefinitionsFactory, slotParameterFactory)
        {
            this.afterDeviceCreateOperations = afterDeviceCreateOperations;
        }

        /// <summary>
        /// name is optional, and a null value is passed through to CreateDevice unchanged.
        /// </summary>
        public IPhysicalDeviceModel Execute(IProjectModel projectModel, IRepository repository,
            IPackageDeviceModel deviceCatalogItem, string name = null)
        {
            // The wrapper is disposed when Execute returns or throws, so the model returned below
            // is read from it before disposal.
            using (var repo = CreateRepository<IRepositoryWithNewItems>(repository))
            {
                // Runs before CreateDevice, so an unsupported catalog item throws before any
                // device is built and SaveChanges is never reached.
                ThrowExceptionIfNotSupported(deviceCatalogItem);
                

                // CreateDevice returns a tuple, and only its first element, the physical device,
                // is used here.
                IPhysicalDeviceModel device = CreateDevice(projectModel, repo, deviceCatalogItem, name: name).Item1;
                // Saving comes before the after-create steps, so they see a device already saved
                // in the wrapper; if one of them throws, the saved device stays.
                repo.SaveChanges();

                foreach (IAfterCreateDeviceOperation deviceCreateOperation in afterDeviceCreateOperations)
                {
                    if (deviceCreateOperation.CanExecute(device))
                    {
                        deviceCreateOperation.Execute(device);
                    }
                }

                // device.Id may be null, in which case an empty id is logged instead of the call
                // throwing.
                Log.InfoFormat(
                    "Device created [Firmware:{0}, deviceId:{1}]",
                    deviceCatalogItem.FirmwareVersion,
                    device.Id?.Id);

                // Returns the device as read back from the repository by its id, not the in-memory
                // object built above.
                return repo.GetById<IPhysicalDeviceModel>(device.Id);
            }
        }
    }
}
