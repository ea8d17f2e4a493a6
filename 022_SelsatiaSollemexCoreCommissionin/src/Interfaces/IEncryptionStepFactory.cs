/*
 * Takes a project stream step and creates a step that yields the encrypted stream.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IEncryptionStepFactory
    {
        IStep<Stream> Create(IStep<Stream> projectStream);
    }
}
