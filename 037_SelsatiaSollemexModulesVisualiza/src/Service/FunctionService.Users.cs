namespace Selsatia.Sollemex.Modules.Visualization.Service
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Rights;
    using Selsatia.Sollemex.Core.Contracts.User.Model;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The user access part of the function service: the users that see a function and the
    /// function links of their profiles.
    /// </summary>
    public partial class FunctionService
    {
        /// <summary>
        /// Gives each of the users access to the new function.
        /// </summary>
        private void AssociateWithUsers(IFunctionModel functionModel, IEnumerable<IUserModel> users, IRepository repository)
        {
            foreach (var user in users)
            {
                this.CreateAssociationToUser(functionModel, user, repository);
            }
        }

        /// <summary>
        /// A user whose access to the function was taken keeps no function link in the profile of
        /// his right (each user has one profile, reached through his rights).
        /// </summary>
        private void RemoveProfileAssociationIfNecessary(IFunctionModel functionModel, IUserModel user, IRepository repository)
        {
            var profiles = repository.GetAssociatedEntities<IRightModel>(user, QualifiedNames.Ets.IdUserToRightAssociation)
                ?.SelectMany(right => repository.GetAssociatedEntities<IProfileModel>(right, QualifiedNames.Ets.IdRightsToProfileAssociation))
                .ToArray() ?? new IProfileModel[] { };

            foreach (var profile in profiles)
            {
                if (repository.GetAssociatedEntities<IFunctionModel>(profile, QualifiedName.ProfilesAndChannelViewsAssociation).Any(function => function.Id.Equals(functionModel.Id)))
                {
                    repository.DeleteAssociation(profile, functionModel, QualifiedName.ProfilesAndChannelViewsAssociation);
                }
            }
        }
    }
}
