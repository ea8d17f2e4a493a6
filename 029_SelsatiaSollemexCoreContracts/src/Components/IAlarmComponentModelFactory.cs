using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Creates alarm component models from package definitions.
    /// </summary>
    public interface IAlarmComponentModelFactory
    {
        /// <summary>
        /// Creates the configuration model for a given package model. Sets the index.
        /// </summary>
        IAlarmComponentModel Create(IPackageAlarmComponentModel deviceAlarmComponentItem, ISubDeviceModel subDeviceModel, IEnumerable<IAlarmComponentModel> existingComponentModels);

    }
}
