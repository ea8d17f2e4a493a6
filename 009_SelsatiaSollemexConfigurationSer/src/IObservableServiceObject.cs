using System;
using System.Linq.Expressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Every ConfigurationServiceClient model must implement this interface.
    /// Defines observable props and events which are supported by the ObjectCahche
    /// </summary>
    public interface IObservableServiceObject : IServiceObject, IDeferredPropertyEventing
    {
        /// <summary>
        /// THis is needed especially for model which can be reached by uri and ID need to be notified
        /// eg targetPath execution
        /// call the original prop changed event
        /// </summary>
        /// <param name="property"></param>
        void NotifyProperty(Expression<Func<object>> property);
    }
}
