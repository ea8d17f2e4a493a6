/*
 * Brings user-to-function access from user data into the project. Only functions from the function
 * service that also appear among the user-data function entities are handled. For each such
 * function, project users with no matching user-data link lose their association. Then every
 * user-data link whose user exists in the project repository adds one. The removal pass runs
 * before the adding pass.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    public class VisuAccessMerger: IVisualizationMasterProjectUserDataMerger
    {
        private readonly IUserService userService;
        private readonly IFunctionService functionService;

        public VisuAccessMerger(IUserService userService, IFunctionService functionService)
        {
            this.userService = userService;
            this.functionService = functionService;
        }

        /// <summary>
        /// User-data associations and functions are read into lists once, so the many lookups in
        /// the loop do not query again.
        /// </summary>
        public async Task Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
        {
            IEnumerable<IAssociationLink> userDataAssociations = (await userDataRepository.GetAssociations()).ToList();
            var functionModels = functionService.GetFunctions().ToArray();
            var allProjectFunctionModels = (await userDataRepository.GetEntities<IFunctionModel>()).ToList();

            foreach (var functionModel in functionModels)
            {
                // SingleOrDefault throws if two user-data functions share this id. Functions
                // absent from user data are skipped completely.
                var existingFunctionmodelInMasterProject = allProjectFunctionModels.SingleOrDefault(p => p.Id.Id.Equals(functionModel.Id.Id));
                if (existingFunctionmodelInMasterProject != null)
                {
                    var associatedUsers = functionService.GetAssociatedUsers(functionModel).ToArray();
                    // These are the user-data links the helper finds for this function id with
                    // Function and User ends. Both passes below use this list.
                    var matchingUserdataAssociations = UserDataMergerHelper.GetMatchingUserDataAssociations(userDataAssociations, functionModel.Id.Id, EntityType.Function,EntityType.User).ToList();

                    foreach (var associatedUser in associatedUsers)
                    {
                        // Example: the project links users U1 and U2, and user data has a link
                        // only for U2. U1 loses the association, and U2 is then set again by the
                        // second loop.
                        if (GetCorrespondingUserDataFunctionAssociation(matchingUserdataAssociations, associatedUser.Id.Id) == null)
                            DeleteProjectUser2ChannelviewAssociation(repository, associatedUser, functionModel);
                    }

                    foreach (var userDataAssociation in matchingUserdataAssociations)
                    {
                        var userId = UserDataMergerHelper.GetLinkItemIdOfType(userDataAssociation, EntityType.User);
                        // The user id comes from the link's User end. Users not in the project
                        // cache are skipped, so no association is created for them.
                        var projectUser = repository.GetCachedModelById<IUserModel>(userId.Id);
                        if(projectUser != null)
                            CreateProjectUser2ChannelviewAssociation(repository, projectUser, functionModel);
                    }
                }
            }
        }

        /// <summary>
        /// Both helpers call ChangeFunctionAssociation: true adds the association and false removes
        /// it.
        /// </summary>
        private void CreateProjectUser2ChannelviewAssociation(IRepository repository, IUserModel user, IFunctionModel functionModel)
        {
            var userService = this.userService;
            userService.ChangeFunctionAssociation(user, functionModel, repository, true);
        }

        private void DeleteProjectUser2ChannelviewAssociation(IRepository repository, IUserModel user, IFunctionModel functionModel)
        {
            var userService = this.userService;
            userService.ChangeFunctionAssociation(user, functionModel, repository, false);
        }

        /// <summary>
        /// Looks up a link between this user and the function's links. The User and Function ends
        /// are given in the order the helper expects here.
        /// </summary>
        private IAssociationLink GetCorrespondingUserDataFunctionAssociation(IEnumerable<IAssociationLink> userDataUserChannelviewAssociations, string userId)
        {
            return UserDataMergerHelper.GetMatchingUserDataAssociation(userDataUserChannelviewAssociations, userId, EntityType.User, EntityType.Function);
        }
    }
}
