/*
 * Builds group view models: it takes a service object, looks up that object's association
 * collection for the User entity type, and passes the model, the user delegate and that collection
 * to the injected factory delegate.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class GroupViewModelCreator : IGroupViewModelCreator
    {
        private readonly Func<IDynamicModel, Func<IDynamicModel>, IAssociationModelCollectionSubSet, IGroupViewModel> createGroupViewModel;

        public GroupViewModelCreator(Func<IDynamicModel, Func<IDynamicModel>, IAssociationModelCollectionSubSet, IGroupViewModel> createGroupViewModel)
        {
            this.createGroupViewModel = createGroupViewModel;
        }

        public IViewModel Create(IServiceObject model, Func<IDynamicModel> getUser1)
        {
            // These as casts give null when the model is not an IDynamicModel or when the
            // association collection is not an IAssociationModelCollectionSubSet.
            var dymodel = model as IDynamicModel;
            var associatedUserCollection = dymodel.GetAssociationCollection((QualifiedName)EntityType.User) as IAssociationModelCollectionSubSet;

            return createGroupViewModel(dymodel, getUser1, associatedUserCollection);
        }
    }
}
