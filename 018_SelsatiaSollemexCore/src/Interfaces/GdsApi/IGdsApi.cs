/*
 * Disposable WebSocket connection to the GDS API that pushes traffic back through events:
 * connection, responses, value, configuration, state and shutdown events, application events and
 * socket errors. SendRequest returns nothing, so callers receive replies asynchronously on
 * OnResponse rather than as return values. IsConnected and ConnectedWithAuthorizationHeader report
 * the connection state, and Connect defaults to a local WebSocket endpoint with no credentials.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using System;
using System.Net;
using System.Security;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    public interface IGdsApi : IDisposable
    {
        event EventHandler<EventArgs> OnConnected;

        event EventHandler<IResponse> OnResponse;

        event EventHandler<IGdsEventForValueChanged> OnValueChanged;

        event EventHandler<IGdsApplicationEvent> OnApplicationEvent;

        event EventHandler<IGdsEventForConfigurationChanged> OnConfigurationChanged;

        event EventHandler<IGdsEventForShutDown> OnShutDown;

        event EventHandler<IGdsEventForStateChanged> OnStateChanged;

        event EventHandler<Exception> OnWebSocketError;

        bool IsConnected { get; }

        bool ConnectedWithAuthorizationHeader { get; }

        void Connect(string uri = "ws://localhost:8182/gds/api", ICredentials credentials = null);

        bool Disconnect();

        void SendRequest(IGdsRequest request);
    }
}
