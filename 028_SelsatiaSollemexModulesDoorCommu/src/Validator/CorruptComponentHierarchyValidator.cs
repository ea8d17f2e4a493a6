/*
 * Reports every component on the door communication system's sub-devices that collides with
 * another component at one of its associated locations, adding one error message per such
 * component. ValidateInternal opens one repository, finds the Dcs physical device and gathers the
 * components of all its sub-devices. It then checks each component's locations for collisions
 * against the package component matching its type. The repository is shared by every lookup in a
 * run and disposed when the run ends; the explicit IValidator members forward to ValidatorBase.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.Modules.DoorCommunication.Services;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using ValidationMessage = Selsatia.Sollemex.Core.Contracts.Validation.ValidationMessage;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Validator
{
    public class CorruptComponentHierarchyValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// Read from resources once per instance and used as the source of every message this
        /// validator adds.
        /// </summary>
        private readonly string sourceName = Resources.Resources.DoorCommunicationValidatorSource;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly IComponentService componentService;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        public CorruptComponentHierarchyValidator(IComponentService componentService, IRepositoryFactory repositoryFactory,
            IProjectDevicePackageCollection projectDevicePackageCollection, IBuildingStructureExtractor buildingStructureExtractor,
            IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.componentService = componentService;
            this.repositoryFactory = repositoryFactory;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.buildingStructureExtractor = buildingStructureExtractor;
            this.devicesCollectionProvider = devicesCollectionProvider;
        }

        protected override void ValidateInternal()
        {
            // One repository serves the whole run, so every component and collision lookup sees
            // the same data; it is disposed after the last component is checked.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                IPhysicalDeviceModel dcsDevice = GetDcsDevice();
                // Without a Dcs device there is nothing to check and no message is added.
                if (dcsDevice != null)
                {
                    // GetAllComponents returns an array, so the component query is complete before
                    // any collision check runs.
                    foreach (IComponentModel component in GetAllComponents(dcsDevice, repository))
                    {
                        ValidateComponent(dcsDevice, component, repository);
                    }
                }
            }
        }

        private void ValidateComponent(IPhysicalDeviceModel dcsDevice, IComponentModel component, IRepository repository)
        {
            if (IsComponentColliding(dcsDevice, component, repository))
            {
                CreateValidationMessage(component);
            }
        }

        /// <summary>
        /// A component collides when at least one of its associated locations yields at least one
        /// colliding component; the component itself is passed along with its package definition.
        /// </summary>
        private bool IsComponentColliding(IPhysicalDeviceModel dcsDevice, IComponentModel component, IRepository repository)
        {
            IPackageComponentModel componentPackage = GetComponentPackage(dcsDevice, component);

            // Any() ends the scan at the first colliding component found, so later locations are
            // not queried after a hit.
            return componentService.GetAssociatedLocations(component).ToArray()
                .SelectMany(location => componentService.GetCollidingComponents(location, componentPackage, repository, component))
                .Any();
        }

        private IPackageComponentModel GetComponentPackage(IPhysicalDeviceModel dcsDevice, IComponentModel component)
        {
            // Looks up the device package by the Dcs device's PackageId, then the package entry
            // with the same TypeUrn as the component.
            return projectDevicePackageCollection[dcsDevice.PackageId].GetComponentByTypeUrn(component.TypeUrn);
        }

        private IComponentModel[] GetAllComponents(IPhysicalDeviceModel dcsDevice, IRepository repository)
        {
            // Flattens the components of every sub-device into one array; sub-devices without
            // components add nothing.
            return devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(dcsDevice)
                .SelectMany(subDevice => componentService.GetComponents(subDevice, repository)).ToArray();
        }

        private IPhysicalDeviceModel GetDcsDevice()
        {
            // May return null when no physical device has the Dcs system type, which
            // ValidateInternal checks for.
            return devicesCollectionProvider.GetPhysicalDeviceBy(device => device.SystemType.Equals(SystemTypeEnum.Dcs));
        }

        private void CreateValidationMessage(IComponentModel component)
        {
            // Builds the navigation path from the component's Id under the "ProjectCheck" root so
            // the message can lead to the component.
            var navigationTarget = buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(component.Id, "ProjectCheck").ToList();
            // Adds one Error-level message per colliding component, with its EntityName filled
            // into the resource format string.
            Add(new Selsatia.Sollemex.Core.Contracts.Validation.ValidationMessage(sourceName, ErrorLevel.Error,
                string.Format(Resources.Resources.ComponentsWithExtensionErrorMessage, component.EntityName), navigationTarget));
        }

        /// <summary>
        /// The explicit IValidator members only pass through to ValidatorBase.
        /// </summary>
        IObservableCollection<ValidationMessage> IValidator.Messages => Messages;

        void IValidator.Validate()
        {
            base.Validate();
        }

        bool IValidator.CanValidate(bool isSyriTro)
        {
            return base.CanValidate(isSyriTro);
        }

        bool IValidator.HasError()
        {
            return base.HasError();
        }
    }
}
