/*
 * Keeps the rights in an observable collection, maps a requested name to the name to use, and
 * creates a right for a project with its three flags; repo defaults to null.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Rights
{
	public interface IRightsService
	{
		IObservableCollection<IRightModel> Rights { get; }
		string CreateRightName(string rightName);
		IRightModel CreateRight(IProjectModel projectModel, string rightName, bool read, bool write, bool configure, IRepository repo = null);
	}
}
