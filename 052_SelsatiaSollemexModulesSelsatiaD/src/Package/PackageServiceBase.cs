/*
 * Supplies repository-backed lookups of a model's parent or associated entities to derived package
 * services. Helpers without an IRepository parameter create a repository from the factory and
 * dispose it when the call returns. The overloads that take a repository use the caller's and
 * leave it open. CreateRepository hands a new repository to the caller, who must dispose it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationService.Contracts;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    public abstract class PackageServiceBase
    {
        private readonly IRepositoryFactory repositoryFactory;

        protected PackageServiceBase(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        protected IPhysicalDeviceModel FindAssociatedDevice(IServiceObject model)
        {
            using (IRepository repo = repositoryFactory.CreateRepository())
            {
                // Returns the first physical device associated through the logic-gate association
                // type, or null when there is none.
                return repo.GetAssociatedEntities<IPhysicalDeviceModel>(model, Universal.Types.QualifiedName.ASSOCIATION_TYPE_LOGIC_GATE).FirstOrDefault();
            }
        }

        protected IPhysicalDeviceModel FindParentDevice(IServiceObject model)
        {
            using (IRepository repo = repositoryFactory.CreateRepository())
            {
                return repo.GetParent<IPhysicalDeviceModel>(model);
            }
        }

        protected TModel GetComponentParent<TModel>(IEntityModel subComponentOrChannel) where TModel : class, IComponentModelBase
        {
            using (IRepository repo = repositoryFactory.CreateRepository())
            {
                return GetComponentParent<TModel>(subComponentOrChannel, repo);
            }
        }

        /// <summary>
        /// The type constraint limits this walk to component-like parents, while GetParent accepts
        /// any IServiceObject.
        /// </summary>
        protected TModel GetComponentParent<TModel>(IEntityModel subComponentOrChannel, IRepository repository) 
            where TModel : class, IComponentModelBase
        {
            return repository.GetParent<TModel>(subComponentOrChannel);
        }

        protected TModel GetParent<TModel>(IEntityModel entityModel, IRepository repository) where TModel : class, IServiceObject
        {
            return repository.GetParent<TModel>(entityModel);
        }

        protected IRepository CreateRepository()
        {
            return repositoryFactory.CreateRepository();
        }
    }
}
