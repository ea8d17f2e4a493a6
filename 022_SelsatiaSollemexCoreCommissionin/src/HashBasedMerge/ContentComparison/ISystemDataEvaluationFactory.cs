using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal interface ISystemDataEvaluationFactory
    {
        /// <summary>
        /// Builds an evaluator from the last commissioning hash table and the current obvobex project
        /// hash table.
        /// </summary>
        ISystemDataEvaluation Create(IHashTable lastCommissioningHashTable, IHashTable currentObvobexProjectHashTable);
    }
}
