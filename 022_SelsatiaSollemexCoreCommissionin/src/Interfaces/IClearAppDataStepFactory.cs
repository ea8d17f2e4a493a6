/*
 * Creates, with no arguments, the step that clears application data.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IClearAppDataStepFactory
    {
        IStep Create();
    }
}
