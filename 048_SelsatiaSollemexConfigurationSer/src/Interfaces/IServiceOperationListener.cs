/*
 * Contract for registering a callback for a source service object and a listener object, to run
 * either before or after execution.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IServiceOperationListener
    {
        void AddBeforeExecuteListener(IServiceObject source, object listener, Action<IServiceObject> callback);
        void AddAfterExecuteListener(IServiceObject source, object listener, Action<IServiceObject> callback);
    }
}
