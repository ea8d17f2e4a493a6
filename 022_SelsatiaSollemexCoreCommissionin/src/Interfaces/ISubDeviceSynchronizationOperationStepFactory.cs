/*
 * Creates, with no arguments, the sub-device synchronization operation step.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ISubDeviceSynchronizationOperationStepFactory
    {
        IStep Create();
    }
}
