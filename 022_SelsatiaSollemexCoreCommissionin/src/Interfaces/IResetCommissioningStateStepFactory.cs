/*
 * Creates, with no arguments, the step that resets the commissioning state.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IResetCommissioningStateStepFactory
    {
        IStep Create();
    }
}
