/*
 * Ordering contract over models that carry a SmartIndex. It supports lookup by position or by
 * smart index, add, remove, clear and a count. It also gives first, last, predecessor and
 * successor navigation and non-generic enumeration.
 */
using System.Collections;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IOrderingCalculator<TModel> where TModel : class, IOrderedModel
    {
        /// <summary>
        /// Positional lookup; the next indexer looks a model up by its smart index instead.
        /// </summary>
        TModel this[int index] { get; }

        TModel this[string smartIndex] { get; }

        void Add(TModel model);

        void Remove(TModel model);

        void Clear();

        int Count();

        TModel GetPredecessor(TModel model);

        TModel GetSuccessor(TModel model);

        TModel GetFirst();

        TModel GetLast();

        IEnumerator GetEnumerator();
    }
}
