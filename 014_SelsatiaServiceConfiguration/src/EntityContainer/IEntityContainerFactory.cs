using System.IO;

namespace Selsatia.Service.Configuration.EntityContainer
{
    /// <summary>
    /// Callers own the stream and must dispose it themselves after the container is done.
    /// </summary>
    public interface IEntityContainerFactory
    {
        /// <summary>
        /// Create an IEntityContainer instance. The container will use outputStream as target for output serialization.
        /// outputStream will not be Disposed by the container, the client has to do this.
        /// </summary>
        /// <param name="outputStream"></param>
        /// <returns></returns>
        IEntityContainer Create(Stream outputStream, bool flush);
    }
}
