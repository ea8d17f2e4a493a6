/*
 * A change-notifying collection of service view models that can be read by position or by URI, and
 * reset by whatever implements it.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using Selsatia.Sollemex.Core.Contracts;

    public interface IServiceViewModelCollection : IEnumerable<IServiceViewModel>, INotifyCollectionChanged, ICollection
    {
        IServiceViewModel this[int index] { get; }

        IServiceViewModel this[string uri] { get; }

        void Reset();
    }
}
