/*
 * Declares a single-method factory that produces an IStep.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IProjectUserDataMergeControllerStepFactory
    {
        IStep Create();
    }
}
