/*
 * Creates, with no arguments, the step that persists commissioning changes.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IPersistCommissioningChangesStepFactory
    {
        IStep Create();
    }
}
