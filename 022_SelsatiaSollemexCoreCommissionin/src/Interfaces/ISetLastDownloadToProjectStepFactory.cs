/*
 * Creates, with no arguments, the step that sets the last download in the project.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ISetLastDownloadToProjectStepFactory
    {
        IStep Create();
    }
}
