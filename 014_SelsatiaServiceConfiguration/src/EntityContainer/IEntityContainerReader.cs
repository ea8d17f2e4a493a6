using System.Collections.Generic;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    /// <summary>
    ///     Describes an entity container reader.
    /// </summary>
    public interface IEntityContainerReader
    {
        /// <summary>
        /// Returns the entries read from the container.
        /// </summary>
        IEnumerable<IEntry> GetEntries();
    }
}
