using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// A factory to create configurable <see cref="IServiceObject"/> instances that represent building components.
    /// </summary>
    public interface IComponentModelFactory
    {
        /// <summary>
        /// Creates the configuration model for a given package model. Sets the index.
        /// </summary>
        IComponentModel Create(IPackageComponentModel devicePackageComponentModel, ISubDeviceModel subDeviceModel, IEnumerable<IComponentModel> existingComponentModels);
        /// <summary>
        /// Sub component overload: the host component and its existing sub components decide the
        /// index.
        /// </summary>
        ISubComponentModel Create(IPackageSubComponentModel devicePackageSubComponentModel, IComponentModel componentModel, IEnumerable<ISubComponentModel> existingSubComponentModels);
    }
}
