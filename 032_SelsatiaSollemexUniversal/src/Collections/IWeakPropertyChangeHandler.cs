/*
 * Weak event listener for property changes that can tell whether a given object is its publisher.
 */
using System.Windows;

namespace Selsatia.Sollemex.Universal.Collections
{
    using System.ComponentModel;

    public interface IWeakPropertyChangeHandler : IWeakEventListener
    {
        bool PublisherEquals(INotifyPropertyChanged obj);
    }
}
