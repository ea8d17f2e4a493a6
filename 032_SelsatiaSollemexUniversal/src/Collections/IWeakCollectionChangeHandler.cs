/*
 * Weak event listener for collection changes that is also disposable and can tell whether a given
 * collection is its publisher.
 */
namespace Selsatia.Sollemex.Universal.Collections
{
    using System;
    using System.Collections.Specialized;
    using System.Windows;

    public interface IWeakCollectionChangeHandler : IWeakEventListener, IDisposable
    {
        bool PublisherEquals(INotifyCollectionChanged obj);
    }
}
