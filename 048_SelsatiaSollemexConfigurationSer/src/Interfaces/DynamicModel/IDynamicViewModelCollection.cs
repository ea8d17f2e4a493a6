/*
 * Describes an observable, covariant collection of dynamic view models over an
 * IDynamicModelCollection. It has a create command and looks items up by string id, by position or
 * by IIdObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IDynamicViewModelCollection<out T>
        : ICollection, IEnumerable<T>, INotifyCollectionChanged where T : IDynamicViewModel
    {
        ICommand CreateCommand { get; }
        IDynamicModelCollection Models { get; }

        T this[string id] { get; }
        T this[int index] { get; }
        T this[IIdObject id] { get; }
    }
}
