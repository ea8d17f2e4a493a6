/*
 * Checks a list of service objects against their repository and returns a sequence of text
 * messages.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectIntegrity
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IProjectIntegrityRepairer
    {
        IEnumerable<string> CheckAndRepair(IList<IServiceObject> objectsToBeChecked, IRepository repository);
    }
}
