/*
 * Answers whether dual-tec commissioning applies to a device. It reads the SyriTro flag of the
 * currently opened project once and caches it. A ClosedProjectEvent replaces the cached value, so
 * the next query reads whichever project is open then.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning
{
    internal class DualTecCommissioningMode : IDualTecCommissioningMode
    {
        private readonly Lazy<ICurrentProjectProvider> currentProjectProvider;

        private Lazy<bool> dualTecMode;

        public DualTecCommissioningMode(
            Lazy<ICurrentProjectProvider> currentProjectProvider,
            IEventAggregator aggregator)
        {
            this.currentProjectProvider = currentProjectProvider;

            aggregator?.GetEvent<ClosedProjectEvent>()?.Subscribe(OnCloseProject);

            Init();
        }

        public Task<bool> GetDualTecMode(IPhysicalDeviceModel physicalDeviceModel)
        {
            // The first call triggers the project lookup. With no opened project the flag is
            // false, and it stays cached until a project is closed.
            return Task.FromResult(dualTecMode.Value && !physicalDeviceModel.SystemType.Equals(SystemTypeEnum.Knx));
        }

        private void Init()
        {
            dualTecMode = new Lazy<bool>(() =>
            {
                return currentProjectProvider.Value.GetCurrentOpenedProject()?.SyriTro ?? false;
            });
        }

        private void OnCloseProject(SelsatiaEventArgs obj)
        {
            Init();
        }
    }
}
