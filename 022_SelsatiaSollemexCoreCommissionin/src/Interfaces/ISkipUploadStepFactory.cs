/*
 * Creates, with no arguments, the step that skips the upload.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ISkipUploadStepFactory
    {
        IStep Create();
    }
}
