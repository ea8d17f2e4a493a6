/*
 * Reads the current project's user profiles and manages the association that links profiles to
 * functions for the channel view. The read methods open and dispose their own repository, while
 * the create and delete methods work on a repository supplied by the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Service
{
    public class ProfileService : IProfileService
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;

        public ProfileService(ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
        }

        public IEnumerable<IProfileModel> GetProfiles()
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Single throws unless the project has exactly one child of the profile type; that
                // child is then queried for its own profile children.
                var userAccountsFolder = repository.GetChildren<IProfileModel>(this.currentProjectProvider.GetCurrentOpenedProject(), QualifiedNames.Registry.UserManagement.ProfileModel.Type).Single();
                return repository.GetChildren<IProfileModel>(userAccountsFolder, QualifiedNames.Registry.UserManagement.ProfileModel.Type);
            }
        }

        public IObservableCollection<IFunctionModel> GetChannelviewAssociations(IProfileModel profileModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                return repository.GetAssociatedEntities<IFunctionModel>(profileModel, QualifiedNames.Associations.GenericPurpose.ProfileModel_FunctionModel_ChannelView.Type);
            }
        }

        public bool IsAssociated(IProfileModel profileModel, IFunctionModel functionModel)
        {
            // Matches by Id, and each call fetches the associations again through a newly created
            // repository.
            return this.GetChannelviewAssociations(profileModel).Any(c => c.Id.Equals(functionModel.Id));
        }

        public void CreateAssociation(IRepository repository, IProfileModel profileModel, IFunctionModel functionModel, string sortIndexChannelView)
        {
            // sortIndexChannelView is passed to CreateAssociation together with the channel-view
            // association type.
            repository.CreateAssociation(profileModel, functionModel, QualifiedNames.Associations.GenericPurpose.ProfileModel_FunctionModel_ChannelView.Type, sortIndexChannelView);
        }

        public void DeleteAssociation(IRepository repository, IProfileModel profileModel, IFunctionModel functionModel)
        {
            // Removes only the channel-view association between the two entities, using the
            // caller's repository.
            repository.DeleteAssociation(profileModel, functionModel, QualifiedNames.Associations.GenericPurpose.ProfileModel_FunctionModel_ChannelView.Type);
        }
    }
}
