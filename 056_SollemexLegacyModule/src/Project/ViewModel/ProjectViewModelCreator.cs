/*
 * Factory that builds project view models through the Autofac container. It hands the caller's
 * dynamic model to the resolved object's constructor.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Sollemex.LegacyModule.Contracts.Project;
using Sollemex.LegacyModule.Common.EventAggregatorMessages;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class ProjectViewModelCreator : IProjectViewModelCreator
    {
        private readonly IComponentContext context;

        public ProjectViewModelCreator(IComponentContext context)
        {
            this.context = context;
        }
        public IProjectViewModel Create(IDynamicModel model)
        {
            // The TypedParameter fills whatever constructor parameter of type IDynamicModel the
            // registered IProjectViewModel implementation declares with the given model. How long
            // the instance lives depends on the registration.
            return context.Resolve<IProjectViewModel>(new TypedParameter(typeof(IDynamicModel), model));
        }
    }
}
