/*
 * Creates user models in a project from imported user entries, one per entry, inside a repository
 * scope built on the given repository. It returns the new models keyed by the imported user ids.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
#region Using directives

using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Universal.Extensions;

#endregion

public class UserCreationOperation : IUserCreationOperation
{
    #region Fields and properties

    private readonly IRepositoryFactory repositoryFactory;
    private readonly IUserService userService;

    #endregion

    #region Constructors and destructor

    public UserCreationOperation(IRepositoryFactory repositoryFactory, IUserService userService)
    {
        this.repositoryFactory = repositoryFactory;
        this.userService = userService;
    }

    #endregion

    #region Public methods

    public IDictionary<int, IServiceObject> Create(IProjectModel projectModel, IEnumerable<IUser> users, IRepository repositoryWithNewItems)
    {
        // A using declaration, so the repository is disposed when Create returns, after
        // CreateUsers has built the whole map.
        using var repository = this.repositoryFactory.CreateRepository(repositoryWithNewItems);
        return this.CreateUsers(repository, projectModel, users);
    }

    private IDictionary<int, IServiceObject> CreateUsers(IRepository repository, IProjectModel projectModel, IEnumerable<IUser> users)
    {
        var result = new Dictionary<int, IServiceObject>();
        // Users are created in input order. A repeated imported id throws from Dictionary.Add, but
        // the users already created by then have still gone through the user service.
        users.ForEach(userTemplate => { result.Add(userTemplate.Id, this.CreateUser(repository, projectModel, userTemplate)); });
        return result;
    }

    private IUserModel CreateUser(IRepository repository, IProjectModel projectModel, IUser user)
    {
        // Only the role, name and login of the imported user are passed on, and the service
        // creates the model in the given repository and project.
        return this.userService.CreateUser(repository, projectModel, user.Role, user.Name, user.Login);
    }

    #endregion
}
}
