/*
 * Creates a device from a catalog item in a building, saves it in a single repository scope, and
 * then runs follow-up operations on it. Execute opens the scope and checks support and
 * restrictions before any change is made. It then finds the building's parent project and creates
 * the device through the base class. The save records a change-log entry naming the device and the
 * building. After that, each after-create operation whose CanExecute accepts the new device is
 * run, and the device is returned reloaded from the scope by its id. Almost every constructor
 * dependency goes straight to DeviceOperationBase.
 */
using Autofac.Features.Indexed;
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
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class DeviceCreateAndAssociateOperation : DeviceOperationBase, IDeviceCreateAndAssociateOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCreateAndAssociateOperation));

        /// <summary>
        /// Follow-up steps run only after the save; each one decides through CanExecute whether it
        /// applies to the created device.
        /// </summary>
        private readonly IEnumerable<IAfterCreateDeviceOperation> afterDeviceCreateOperations;

        public DeviceCreateAndAssociateOperation(IModelCreator modelCreator,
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
            IStatefulConnectionPool connectionPool,
            IDeviceErrorHelper deviceErrorLocalizer,
            IDeviceSupportService deviceSupportService,
            ISystemSettingsRetriever systemSettingsRetriever,
            IGenericParameterModelFactory genericParameterModelFactory,
            Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator,
            ISlotDefinitionsFactory slotDefinitionsFactory,
            ISlotParameterFactory slotParameterFactory)
            : base(modelCreator, createSubDeviceModelBySystemType, channelService, additionalDeviceCreateOperations, restrictions, nameValidator, localizationService, repositoryFactory, additionalPairDeviceOperations, connectionPool, deviceErrorLocalizer, deviceSupportService, systemSettingsRetriever, genericParameterModelFactory, createRepositoryWithNewItemsDecorator, slotDefinitionsFactory, slotParameterFactory)
        {
            this.afterDeviceCreateOperations = afterDeviceCreateOperations;
        }

        /// <summary>
        /// The predecessor and successor indexes are passed unchanged to CreateDevice, together
        /// with the project, the scope, the catalog item and the building.
        /// </summary>
        public IPhysicalDeviceModel Execute(IPackageDeviceModel deviceCatalogItem, ILocationModel building, ISmartIndex predecessor, ISmartIndex successor)
        {
            using (var repositoryScope = this.CreateRepository<IRepositoryWithNewItems>())
            {
                // These checks come before the project lookup and device creation, so an
                // unsupported or restricted catalog item throws before anything is created or
                // saved.
                this.ThrowExceptionIfNotSupported(deviceCatalogItem);
                this.ThrowExceptionIfRestricted(deviceCatalogItem, building);

                // The project is resolved as the building's parent through the same scope that the
                // device is created in.
                var project = repositoryScope.GetParent<IProjectModel>(building);

                // Only the device model is used; the second element of the returned tuple is
                // discarded.
                var (deviceModel, _) = CreateDevice(project, repositoryScope, deviceCatalogItem, building, predecessor, successor);

                repositoryScope.SaveChanges("ChangeLogDeviceCreateAssociate", new LocalizationElement(deviceModel.EntityName, false), new LocalizationElement(building.EntityName, false));
                // Because this runs after SaveChanges, every matching follow-up operation gets a
                // device that has already been saved.
                this.afterDeviceCreateOperations
                    .Where(operation => operation.CanExecute(deviceModel))
                    .ForEach(operation => operation.Execute(deviceModel));

                // Id?.Id keeps the log call from throwing when the device has no Id; the id is
                // then logged as empty.
                Log.InfoFormat("Device created and associated with room [Firmware:{0}, Room:{1}, deviceId:{2}]", deviceCatalogItem.FirmwareVersion, building.EntityName, deviceModel.Id?.Id);
                // The result is a fresh lookup by id rather than the created model, so the caller
                // receives the scope's IPhysicalDeviceModel instance.
                return repositoryScope.GetById<IPhysicalDeviceModel>(deviceModel.Id);
            }
        }
    }
}
