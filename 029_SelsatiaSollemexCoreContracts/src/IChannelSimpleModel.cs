/*
 * Defines the basic channel contract: identity, naming, change notification with deferred
 * eventing, a type urn, enabled and visible flags, a UI sort index and parameter dependencies.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IChannelSimpleModel : IEntityModel, IServiceObject, INotifyPropertyChanged, INamedEntity, IGdsObject, IObservableServiceObject, IDeferredPropertyEventing, INotifyChangedEventDeferred
    {
        string TypeUrn { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        int UiSortIndex { get; set; }

        IEnumerable<IParameterDependency> Dependencies { get; set; }
    }
}
