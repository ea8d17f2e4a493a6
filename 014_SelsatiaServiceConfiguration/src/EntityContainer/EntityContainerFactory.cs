using System.IO;

namespace Selsatia.Service.Configuration.EntityContainer
{
    /// <summary>
    /// Delegates creation to the injected function; flush is passed through unchanged.
    /// </summary>
    public class EntityContainerFactory : IEntityContainerFactory
    {
        private readonly System.Func<Stream, bool, IEntityContainer> containerCreator;

        public EntityContainerFactory(
            System.Func<Stream, bool, IEntityContainer> containerCreator)
        {
            // A null creator is not rejected here and only fails when Create is called.
            this.containerCreator = containerCreator;
        }

        /// <summary>
        /// Create an IEntityContainer instance. The container will use outputStream as target for output serialization.
        /// outputStream will not be Disposed by the container, the client has to do this.
        /// </summary>
        /// <param name="outputStream"></param>
        /// <returns></returns>
        public IEntityContainer Create(Stream outputStream, bool flush)
        {
            return containerCreator.Invoke(outputStream, flush);
        }
    }
}
