namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Sollemex.Core.Contracts.Components;
    using Sollemex.Core.Contracts.DevicePackage;
    using Sollemex.Core.Contracts.Package;
    using Sollemex.ConfigurationServiceClient.Contracts;
    using System.Linq;

    /// <summary>
    /// Provides methods querying for the component hierarchy of a target component
    /// </summary>
    public class ComponentHierarchyService : IComponentHierarchyService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        public ComponentHierarchyService(IRepositoryFactory repositoryFactory, IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.repositoryFactory = repositoryFactory;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        /// <summary>
        /// Returns whether one or multiple sub components can be added to a target component within the context of a package stored in AvailableDevicePackages
        /// </summary>
        /// <param name="packageId">the package/typeUrn of the desired sub components /></param>
        /// <param name="target">Target component to which the desired sub components should be added</param>
        /// <param name="subComponentIds">the ids of the desired sub component(s) in MasterData</param>>
        /// <returns>Returns true if the provided component can be added to the provided target</returns>
        public bool CanAdd(string packageId, IComponentModel target, params IIdObject[] subComponentIds)
        {
            // One repository serves all ids; the first missing or unfitting sub-component ends the
            // check with false.
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var subComponentId in subComponentIds)
                {
                    var subComponent = repository.GetById<ISubComponentModel>(subComponentId);

                    if (subComponent == null || !CanAdd(packageId, target, subComponent.TypeUrn))
                    {
                        return false;
                    }
                }
            }

            // An empty id list yields true, since no sub-component fails the check.
            return true;
        }

        /// <summary>
        /// Returns whether one or multiple sub component(s) can be added to a target component within the context of a package stored in AvailableDevicePackages
        /// </summary>
        /// <param name="packageId">the package/typeUrn of the desired sub components /></param>
        /// <param name="target">Target component to which the sub component should be added</param>
        /// <param name="typeUrn">the typeUrn of the desired sub component</param>>
        /// <returns>Returns true if the provided component can be added to the provided target</returns>
        public bool CanAdd(string packageId, IComponentModel target, string typeUrn)
        {
            // Only the package's first sub-device is searched for the target's type; components in
            // later sub-devices are never matched.
            var targetPackageComponent = GetPackageComponent(packageId, target.TypeUrn);

            // Type URNs are compared with case-sensitive ordinal string equality; an unknown
            // target type yields false.
            return targetPackageComponent != null && targetPackageComponent.SubComponents.Any(sc => sc.TypeUrn.Equals(typeUrn));
        }

        private IPackageComponentModel? GetPackageComponent(string packageId, string targetTypeUrn)
        {
            // A package id missing from the collection is expected to give null here, making
            // CanAdd return false.
            var device = availableDevicePackageCollection[packageId];

            if (device == null)
            {
                return null;
            }

            var subDevice = device.SubDevices.FirstOrDefault();
            if (subDevice == null)
            {
                return null;
            }

            return subDevice.Components.FirstOrDefault(c => c.TypeUrn.Equals(targetTypeUrn));
        }
    }
}
