using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;

namespace Selsatia.Sollemex.Core.Contracts.User
{
	/// <summary>
	/// There should only be a single instance of this actor
	/// </summary>
	public interface IUserManagementActor
	{
		/// <summary>
		/// Request the overall decision if a user can be added.
		/// </summary>
		/// <returns>True if there are no restrictions or a false if the restrictions has been met.</returns>
		bool RequestAddUser();

		/// <summary>
		/// Request the overall decision if a user can be deleted
		/// </summary>
		/// <param name="repository">The repostiory to retrieve the users from. Must not be the default repository</param>
		/// <returns>True if the related user can be deleted.</returns>
		bool RequestDeleteUser(IRepository repository);
	}
}
