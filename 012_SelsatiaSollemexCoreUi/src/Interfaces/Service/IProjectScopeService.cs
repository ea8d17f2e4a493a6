using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Service
{
	/// <summary>
	/// Interface for the projectscope service.
	/// </summary>
	public interface IProjectScopeService
	{
		/// <summary>
		/// Defines what settings we should show fot the current project
		/// </summary>
		/// <param name="projectType">Type of the project.</param>
		/// <param name="projectModel">The project model.</param>
		void EnableProjectScopes(ProjectType projectType, IProjectModel projectModel);
	}
}
