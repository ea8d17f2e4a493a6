/*
 * Observable service object that forms part of a project, with deferred property eventing and a
 * settable system type.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    public interface IProjectPartModel : IObservableServiceObject, IDeferredPropertyEventing
    {
        SystemTypeEnum SystemType { get; set; }
    }
}
