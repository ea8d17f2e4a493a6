/*
 * Creates the hash-based merge step from a step that yields the Obvobex project stream.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IHashBasedDataMergeControllerStepFactory
    {
        IStep Create(IStep<Stream> obvobexProjectStream);
    }
}
