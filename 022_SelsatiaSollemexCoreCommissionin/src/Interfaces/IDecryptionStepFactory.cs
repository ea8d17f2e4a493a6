/*
 * Takes the step that yields the filtered project stream and creates a step that yields the
 * decrypted stream.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDecryptionStepFactory
    {
        IStep<Stream> Create(IStep<Stream> filteredProjectStream);
    }
}
