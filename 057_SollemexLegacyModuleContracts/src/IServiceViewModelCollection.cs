/*
 * Describes an enumerable, change-notifying collection of service view models that can be looked
 * up by discovered service model, by position or by Uri, and reset.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Sollemex.LegacyModule.Contracts
{
    public interface IServiceViewModelCollection : IEnumerable<IServiceViewModel>, INotifyCollectionChanged, ICollection
    {
        IServiceViewModel this[IDiscoveredServiceModel serviceModel] { get; }

        IServiceViewModel this[int index] { get; }

        IServiceViewModel this[Uri uri] { get; }

        void Reset();
    }
}
