/*
 * Compares one original value against any number of values and returns a result object that holds
 * the differences.
 */
namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IDifferenceDetector<T>
    {
        IDifferenceDetectorResult<T> Execute(T originalValue, params T[] valuesToCheck);
    }
}
