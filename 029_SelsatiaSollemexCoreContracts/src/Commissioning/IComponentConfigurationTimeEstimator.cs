using System;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Estimate time to configure a component
    /// </summary>
    public interface IComponentConfigurationTimeEstimator
    {
        /// <summary>
        /// Estimates the time needed to configure a given component
        /// </summary>
        /// <param name="devicePackageId">The device package id to look at devicepackage.xml for estimate time</param>
        /// <param name="componentModel">The component to configure</param>
        /// <param name="repository">The repository used to look at devicepackage.xml</param>
        /// <returns>The time needed to configure the component as TimpeSpan</returns>
        TimeSpan Estimate(string devicePackageId, IComponentModel componentModel, IRepository repository = null);
    }
}
