/*
 * Chooses one GDS object among several; CanEvaluate tells whether Evaluate applies to them.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IMostAppropriateAssociatedObjectEvaluator
    {
        bool CanEvaluate(params IGdsObject[] gdsObjects);
        IGdsObject Evaluate(params IGdsObject[] gdsObjects);
    }
}
