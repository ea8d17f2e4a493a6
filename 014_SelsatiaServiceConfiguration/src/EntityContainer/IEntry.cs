using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    /// <summary>
    /// The base interface for entries in the <see cref="IEntityContainer"/>.
    /// </summary>
    public interface IEntry
    {
        /// <summary>
        /// Batch can be set, so an entry can be given to a batch after it is created.
        /// </summary>
        IBatchInfo Batch { get; set; }

        RestUri Url { get; }
    }
}
