/*
 * One integrity rule: takes objects and their repository and returns messages, the same shape as
 * IProjectIntegrityRepairer.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectIntegrity
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using System.Collections.Generic;

    public interface IProjectIntegrityRule
    {
        IEnumerable<string> Validate(IList<IServiceObject> objectsToBeChecked, IRepository repository);
    }
}
