using Selsatia.Sollemex.Core.Contracts.Projects.Operations;

namespace Selsatia.Sollemex.Core.Project.Operations
{
	/// <summary>
	/// The project operations behind the public ones: creates a project without setting up its
	/// connection or registering it with the workbench.
	/// </summary>
	internal interface IInternalProjectOperationsHandler : IProjectOperations
	{
	}
}
