/*
 * Holds a project user's id, login, name and role, with the role type taken from the user model
 * contracts.
 */
using Selsatia.Sollemex.Core.Contracts.User.Model;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class User : Contracts.ProjectCreation.IUser
	{
        public int Id { get; internal set; }

	    public string Login { get; internal set; }

	    public string Name { get; internal set; }

	    public UserRole Role { get; internal set; }
    }
}
