/*
 * Builds a filter chain from one integer, named shrinkDeleteEventsToCollectionResetEvent, passed
 * to Create.
 */
namespace Selsatia.Service.Configuration.Filter
{
    public interface IFilterChainFactory<TParameter>
    {
        IFilterChain<TParameter> Create(int shrinkDeleteEventsToCollectionResetEvent);
    }
}
