/*
 * Version 1 JSON result: adds a success configuration id plus property-change and deferred
 * eventing interfaces.
 */
using System.ComponentModel;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IJSonConfigurationResultV1 : IJSonConfigurationResult, IDeferredPropertyEventing, INotifyChangedEventDeferred, INotifyPropertyChanged
    {
        string SuccessConfigurationId { get; set; }
    }
}
