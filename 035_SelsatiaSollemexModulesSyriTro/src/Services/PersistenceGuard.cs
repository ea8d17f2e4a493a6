/*
 * Checks whether an object with the given Id exists and returns the stored object's Id, or null
 * when the Id is null or no IServiceObject is found. A repository is created for each call and
 * disposed by the using declaration once the lookup returns, so no repository is kept between
 * calls.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    internal class PersistenceGuard : IPersistenceGuard
    {
        private readonly IRepositoryFactory repositoryFactory;

        public PersistenceGuard(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        public IIdObject GetExisting(IIdObject id)
        {
            if (id != null)
            {
                using var repository = this.repositoryFactory.CreateRepository();
                return repository.GetById<IServiceObject>(id)?.Id;
            }

            return default; // Is null.
        }
    }
}
