/*
 * An entity container entry whose content is a stream.
 */
using System.IO;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public interface IStreamEntry : IEntry
    {
        Stream Content { get; }
    }
}
