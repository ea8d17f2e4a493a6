/*
 * Estimates configuration time for a device package. From the done and total counts plus some
 * components, it returns a ConfigurationEstimation. From components and a repository, it returns a
 * plain TimeSpan. It can also pick the remaining components out of an array.
 */
using Selsatia.Sollemex.Core.Commissioning.ViewModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IRemainingConfigurationtimeEstimator
    {
        ConfigurationEstimation Estimate(string devicePackageId, int amountOfDoneConfigurations, int totalAmountOfConfiguringComponents, params IConfigurableCommissioningComponent[] configurableCommissioningComponents);
        IEnumerable<IConfigurableCommissioningComponent> GetRemainingComponents(IConfigurableCommissioningComponent[] configurableCommissioningComponents);
        TimeSpan Estimate(string devicePackageId, IEnumerable<IConfigurableCommissioningComponent> components, IRepository repository);
    }
}
