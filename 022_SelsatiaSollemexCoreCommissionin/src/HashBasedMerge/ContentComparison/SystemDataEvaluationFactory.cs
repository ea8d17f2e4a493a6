/*
 * Creates a fresh SystemDataEvaluation for each pair of hash tables, adding the transfer service
 * and entity hasher injected once into the factory; MergeActionList calls Create again for every
 * conflict action it builds.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal class SystemDataEvaluationFactory : ISystemDataEvaluationFactory
    {
        private readonly ITransferService transferService;
        private readonly ISha256EntityHasher entityHasher;

        public SystemDataEvaluationFactory(ITransferService transferService, ISha256EntityHasher entityHasher)
        {
            this.transferService = transferService;
            this.entityHasher = entityHasher;
        }

        public ISystemDataEvaluation Create(IHashTable lastCommissioningHashTable, IHashTable currentObvobexProjectHashTable)
        {
            return new SystemDataEvaluation(lastCommissioningHashTable, currentObvobexProjectHashTable , transferService, entityHasher);
        }
    }
}
