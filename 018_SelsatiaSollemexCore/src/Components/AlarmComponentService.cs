/*
 * Manages alarm components under a sub-device: creating them with their channels and a location
 * association, checking restrictions before creation, and deleting, updating and pairing them with
 * hardware ids. It also looks components up by sub-device, physical device or location. Most
 * methods open their own repository from the factory and dispose it when done. Each write that
 * opens its own repository ends with a SaveChanges call carrying a change-log key and the
 * component's entity name. Delete, GetComponents, SetUniqueLogicalName and SetEntityNameCopy can
 * instead take the caller's repository, so their work joins the caller's unit of work.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Components
{
    public class AlarmComponentService : IAlarmComponentService
    {
        private readonly IChannelService channelService;
        private readonly IAlarmComponentModelFactory componenModelFactory;
        private readonly IRepositoryFactory repoFactory;
        /// <summary>
        /// Queried in enumeration order by both CanCreate overloads; the first result whose
        /// HasComponentTypeUrnMatched is true is returned.
        /// </summary>
        private readonly IEnumerable<IAlarmComponentRestrictionService> componentRestrictionServices;
        /// <summary>
        /// Resolved only when first used, inside Delete, rather than at construction.
        /// </summary>
        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;
        private readonly ILogicalNamePatcher logicalNamePatcher;
        private readonly IPropertyValidator propertyValidator;

        public AlarmComponentService(
            IRepositoryFactory factory,
            IChannelService channelService,
            IAlarmComponentModelFactory componenModelFactory,
            IEnumerable<IAlarmComponentRestrictionService> restrictServices,
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService,
            ILogicalNamePatcher logicalNamePatcher,
            IPropertyValidator propertyNameValidator)
        {
            this.propertyValidator = propertyNameValidator;
            this.logicalNamePatcher = logicalNamePatcher;
            this.componenModelFactory = componenModelFactory;
            this.repoFactory = factory;
            this.channelService = channelService;
            componentRestrictionServices = restrictServices;
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
        }

        public IAlarmComponentModel Create(IPackageAlarmComponentModel devicePackageAlarmComponentModel,
           ISubDeviceModel subDeviceModel, ILocationModel locationModel,
           ISmartIndex predecessor, ISmartIndex successor, IDictionary<string, string> properties)
        {
            // Every step below uses this one repository, so the component, its location
            // association and its channels are committed by the single SaveChanges at the end.
            using (var repo = repoFactory.CreateRepository())
            {
                // The sub-device's existing components are read through the same repository and
                // handed to the model factory together with the package model.
                var current = GetComponents(subDeviceModel, repo);
                var alarmComponentModel = componenModelFactory.Create(devicePackageAlarmComponentModel, subDeviceModel, current);
                SetHardwareId(alarmComponentModel, properties);
                // The component is registered before the association and the channels that refer
                // to it are created.
                repo.Create(alarmComponentModel);

                AssociateWithLocation(locationModel, repo, alarmComponentModel, predecessor, successor);
                channelService.CreateComponentChannels(devicePackageAlarmComponentModel, alarmComponentModel, repo);
                repo.SaveChanges("ChangeLogCreateComponent", new LocalizationElement(alarmComponentModel.EntityName));

                // Re-read by id after saving, so the caller receives the model as the repository
                // now holds it rather than the instance built here.
                return repo.GetById<IAlarmComponentModel>(alarmComponentModel.Id);
            }
        }

        /// <summary>
        /// A null result, or one whose type urn did not match, is skipped; null is returned when no
        /// service matched at all.
        /// </summary>
        public IAlarmComponentRestrictionServiceResult CanCreate(string componentTypeUrn, ILocationModel locationModel)
        {
            foreach (var service in componentRestrictionServices)
            {
                var result = service.CanAdd(componentTypeUrn, locationModel);
                if (result != null && result.HasComponentTypeUrnMatched)
                {
                    return result;
                }
            }
            return null;
        }

        public ISubDeviceModel GetSubDevice(IAlarmComponentModel model)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                // The sub-device is looked up by the parent part of the component's id.
                return repo.GetById<ISubDeviceModel>(model.Id.GetParentIdObject());
            }
        }

        public IAlarmComponentRestrictionServiceResult CanCreate(string componentTypeUrn, ISubDeviceModel subDevice, int count = 1)
        {
            foreach (var service in componentRestrictionServices)
            {
                // GetComponents opens a fresh repository and reloads the components for every
                // service in the loop; a null sub-device passes null instead of a urn list to
                // CanAdd.
                var result = service.CanAdd(componentTypeUrn, GetComponents(subDevice)?.Select(c => c.TypeUrn), count);
                if (result != null && result.HasComponentTypeUrnMatched)
                {
                    return result;
                }
            }
            return null;
        }

        public void Delete(IAlarmComponentModel componentModel)
        {
            using (var repository = repoFactory.CreateRepository())
            {
                // The shared overload does the removal; SaveChanges here commits it under the
                // delete change-log key.
                Delete(componentModel, repository);
                repository.SaveChanges("ChangeLogDeleteComponent", new LocalizationElement(componentModel.EntityName));
            }
        }

        /// <summary>
        /// Callers passing their own repository must call SaveChanges themselves. References held
        /// against the component's channels are removed before the component is deleted.
        /// </summary>
        public void Delete(IAlarmComponentModel componentModel, IRepository repository)
        {
            // GetChannels reads through its own repository, not the one passed in.
            resolveDataPointInvalidityService.Value.RemoveReferences(GetChannels(componentModel), repository);
            repository.Delete(componentModel);
        }

        public IObservableCollection<IChannelModel> GetChannels(IAlarmComponentModel alarmComponentModel)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                return repo.GetChildCollection<IChannelModel>(alarmComponentModel, QualifiedName.Channels);
            }
        }

        public IObservableCollection<ILocationModel> GetAssociatedLocations(IAlarmComponentModel alarmComponentModel)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                return
                     repo.GetAssociatedEntities<ILocationModel>(alarmComponentModel, QualifiedName.AlarmComponent);
            }
        }

        public IObservableCollection<IAlarmComponentModel> GetComponents(IPhysicalDeviceModel physicalDeviceModel)
        {
            using (var repo =
                repoFactory.CreateRepository())
            {
                // Only the first child sub-device whose SystemType is IOSubsystem is used; a null
                // device, a null sub-device collection or no IO sub-device all give null.
                var ioSubDevice = physicalDeviceModel == null
                    ? null
                    : repo.GetChildCollection<ISubDeviceModel>(physicalDeviceModel,
                        QualifiedName.SubDevices)
                    ?.FirstOrDefault(subDevice => SystemTypeEnum.IOSubsystem.Equals(subDevice.SystemType));
                return ioSubDevice != null ? GetComponents(ioSubDevice, repo) : null;
            }
        }

        /// <summary>
        /// A null sub-device gives null rather than an empty collection; a caller's repository,
        /// when given, is handed to the factory.
        /// </summary>
        public IObservableCollection<IAlarmComponentModel> GetComponents(ISubDeviceModel subDevice, IRepository repo = null)
        {
            if (subDevice == null)
            {
                return null;
            }
            using (var repository = repoFactory.CreateRepository(repo))
            {
                return repository.GetChildCollection<IAlarmComponentModel>(subDevice, QualifiedName.Components);
            }
        }

        public IEnumerable<IAlarmComponentModel> GetComponentsByUrn(ISubDeviceModel subDevice, string componentUrn)
        {
            // TypeUrn is matched by exact, case-sensitive string equality.
            return GetComponents(subDevice).Where((comp) => comp.TypeUrn.Equals(componentUrn));
        }

        public IObservableCollection<IAlarmComponentModel> GetComponents(ILocationModel location)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                return repo.GetAssociatedEntities<IAlarmComponentModel>(location,
                    QualifiedName.AlarmComponent);
            }
        }

        public void Update(IAlarmComponentModel model)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                repo.Update(model);
                repo.SaveChanges("ChangeLogUpdatedComponent", new LocalizationElement(model.EntityName));
            }
        }

        public void UpdateEntityName(IAlarmComponentModel model, IChannelModel channelModel)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                repo.Update(model);
                repo.Update(channelModel);
                repo.SaveChanges("ChangeLogUpdatedComponent", new LocalizationElement(model.EntityName));
            }
        }

        public IChannelModel GetComponentPropertyStoreChannel(IAlarmComponentModel alarmComponentModel)
        {
            var channels = GetChannels(alarmComponentModel);

            // With exactly one channel it is returned whatever its type.
            if (channels.Count() == 1)
            {
                return channels.Single();
            }

            // With several channels the component must expose PropertyStoreChannelUrn, and Single
            // throws unless exactly one channel has that urn; zero channels, or several on a
            // component without that interface, give null.
            if (channels.Count() > 1 && alarmComponentModel is IComponentPropertyStoreChannelDelivery propertyStoreComponentModel)
            {
                return channels.Single(c => c.TypeUrn.Equals(propertyStoreComponentModel.PropertyStoreChannelUrn));
            }

            return null;
        }

        public void PairComponent(IAlarmComponentModel model, string hardwareId)
        {
            using (var repo = repoFactory.CreateRepository())
            {
                var component = model;
                // An association model is replaced by the component loaded by id, so the hardware
                // id is set on that loaded component and it is the one updated.
                if (component is IAssociationModel)
                {
                    component = repo.GetById<IAlarmComponentModel>(component.Id);
                }
                component.HardwareId = hardwareId;
                repo.Update(component);

                // The change-log entry carries both the entity name and the new hardware id.
                repo.SaveChanges("ChangeLogPairedComponent", new LocalizationElement(component.EntityName), new LocalizationElement(component.HardwareId));
            }
        }

        public void SetUniqueLogicalName(IAlarmComponentModel entityCopy, IGdsObject copyMe, IRepository repository,
            ISubDeviceModel subDevice)
        {
            // Logical names of the sub-device's current components, read through the caller's
            // repository, form the set the patcher receives through the delegate.
            var allComponentsWhichAreGoingToExist = new HashSet<string>(
                GetComponents(subDevice, repository).Select(me => me.LogicalName));

            logicalNamePatcher.PatchName(
                entityCopy,
                copyMe,
                () => allComponentsWhichAreGoingToExist);
        }

        public void SetEntityNameCopy(IServiceObject copyTarget, IAlarmComponentModel entityCopy,
            IRepository repository, ISubDeviceModel subDevice)
        {
            // Entity names of the sub-device's current components, read through the caller's
            // repository, are the names the validator is given when setting the copy's entity
            // name.
            var entityNamesAlreadyInProject = new HashSet<string>(
                GetComponents(subDevice, repository).Select(me => me.EntityName));

            propertyValidator.SetEntityNameCopy(entityNamesAlreadyInProject, entityCopy);
        }

        private static void SetHardwareId(IAlarmComponentModel alarmComponentModel,
            IDictionary<string, string> properties)
        {
            // Without a dictionary the hardware id is left as the factory set it; with one, a
            // missing HardwareId key sets it to null, because TryGetValue outputs the default
            // value.
            if (properties != null)
            {
                properties.TryGetValue("HardwareId", out var hardwareId);
                alarmComponentModel.HardwareId = hardwareId;
            }
        }


        private void AssociateWithLocation(ILocationModel locationModel, IRepository repository, IAlarmComponentModel componentModel, ISmartIndex predecessor, ISmartIndex sucessor)
        {
            // The predecessor and successor indices are passed through unchanged with the new
            // location association.
            repository.CreateAssociation(locationModel, componentModel, QualifiedName.AlarmComponent, predecessor, sucessor);
        }
    }
}
