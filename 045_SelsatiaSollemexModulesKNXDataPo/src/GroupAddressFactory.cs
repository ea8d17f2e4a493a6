/*
 * Builds collections of group address view models as a Prism module. Its Initialize does nothing.
 * The parameterless overload opens a repository, reads the group-address children of the current
 * KNX project part, and passes them to the second overload. That overload wraps the matching
 * models in a view model collection. It then resolves a collection observer from the Autofac
 * container, giving it the source sequence, the new collection and the view model creator, and
 * attaches that observer to the collection before returning it.
 */
using Autofac;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Microsoft.Practices.Prism.Modularity;

using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint
{
    /// <summary>
    /// A Prism module that offers the ability to create GroupAddress ViewModels.
    /// </summary>
    public class GroupAddressFactory : IGroupAddressFactory, IModule
    {
        /// <summary>
        /// Autofac container, used here only to resolve the collection observer with call-specific
        /// constructor arguments.
        /// </summary>
        private readonly IInternalModelIoCRepository context;
        private readonly IKnxProjectPartService knxProjectPartService;
        private readonly IViewModelCreator<IGroupAddressModel, IGroupAddressViewModel> groupAddressViewModelCreator;
        private readonly IRepositoryFactory repositoryFactory;

        public GroupAddressFactory(IInternalModelIoCRepository context, IKnxProjectPartService knxProjectPartService, IViewModelCreator<IGroupAddressModel, IGroupAddressViewModel> groupAddressViewModelCreator, IRepositoryFactory repositoryFactory)
        {
            this.groupAddressViewModelCreator = groupAddressViewModelCreator;
            this.repositoryFactory = repositoryFactory;
            this.context = context;
            this.knxProjectPartService = knxProjectPartService;
        }

        /// <summary>
        /// Prism calls this when loading the module; nothing is registered or started here.
        /// </summary>
        public void Initialize()
        {
           
        }

        public IViewModelCollection<IGroupAddressViewModel> CreateGroupAddressViewModelCollection()
        {
            // The repository is disposed when this block ends, which is after the view model
            // collection has been built from the child collection.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                var groupAddresses = repository.GetChildCollection<IGroupAddressInformationModel>(knxProjectPartService.ProjectPart, QualifiedName.ChildGroupAddress);
                return CreateGroupAddressViewModelCollection(groupAddresses);
            }
        }

        public IViewModelCollection<IGroupAddressViewModel> CreateGroupAddressViewModelCollection(IEnumerable<IServiceObject> groupAddressModels)
        {
            // OfType keeps only items that implement IGroupAddressModel, so any other service
            // objects in the input are skipped without error.
            var groupAddressViewModelCollection = new ViewModelCollection<IGroupAddressModel, IGroupAddressViewModel>(groupAddressModels.OfType<IGroupAddressModel>(), this.groupAddressViewModelCreator);
            // Autofac's TypedParameter binds each value to the constructor parameter of the given
            // type. The source sequence fills the INotifyCollectionChanged parameter and the new
            // collection fills the ICollection parameter.
            var groupAddressViewModelCollectionObserver =
                this.context.Resolve<ICollectionObserver<IGroupAddressModel, IGroupAddressViewModel>>(
                    new TypedParameter(typeof(INotifyCollectionChanged), groupAddressModels),
                    new TypedParameter(typeof(ICollection<IGroupAddressViewModel>), groupAddressViewModelCollection),
                    new TypedParameter(typeof(IViewModelCreator<IGroupAddressModel, IGroupAddressViewModel>), this.groupAddressViewModelCreator));
            // The observer is attached only after the collection exists, because the collection is
            // itself one of the observer's constructor arguments.
            groupAddressViewModelCollection.SetObserver(groupAddressViewModelCollectionObserver);

            return groupAddressViewModelCollection;
        }
    }
}
