/*
 * Shared buffer of objects with deferred change events; a subset adds itself under its id when it
 * buffers a change, and the buffer can be enumerated, indexed or cleared.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Cache
{
    public interface IDeferredEventContainer : IEnumerable<INotifyChangedEventDeferred>
    {
        INotifyChangedEventDeferred this[int index] { get; }
        void Add(IIdObject id, INotifyChangedEventDeferred deferredEventContainer);
        void Clear();
    }
}
