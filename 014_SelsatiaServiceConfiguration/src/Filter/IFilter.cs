/*
 * One filter step: Execute takes a value and returns one of the same type, so steps can be
 * chained.
 */
namespace Selsatia.Service.Configuration.Filter
{
    public interface IFilter<T>
    {
        T Execute(T toFilter);
    }
}
