/*
 * On initialization, this Prism module resolves the device commissioning state service from the
 * Autofac container and has it register its events when the module loads.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using Autofac;

    using Sollemex.Core.Contracts.Device;

    using Prism.Modularity;

    public class CommissioningModule : IModule
    {
        private readonly IComponentContext componentContext;

        public CommissioningModule(IComponentContext container)
        {
            this.componentContext = container;
        }

        public void Initialize()
        {
            this.componentContext.Resolve<IDeviceCommissioningStateService>().RegisterEvents();
        }
    }
}
