/*
 * Applies state that comes from Gds to a set of configurable components. The input is either a
 * configuration result together with the device package id, or a current-component progress
 * report.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurableCommissioningComponentStateTracker
    {
        void ApplyStateFromGds(IConfigurationResult gdsComponentState,
            IEnumerable<IConfigurableCommissioningComponent> configurableCommissioningComponents, string devicePackageId);

        void ApplyProgressFromGds(IGdsCurrentComponent gdsCurrentComponent,
            IEnumerable<IConfigurableCommissioningComponent> configurableCommissioningComponents);
    }
}
