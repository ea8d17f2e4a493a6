/*
 * Exposes an observable component collection and a lookup of the components that are not out of
 * sync, returned as service objects.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IComponentProvider
    {
        IObservableCollection<IComponentModel> Components { get; }
        IEnumerable<IServiceObject> GetNotOutOfSyncComponents();
    }
}
