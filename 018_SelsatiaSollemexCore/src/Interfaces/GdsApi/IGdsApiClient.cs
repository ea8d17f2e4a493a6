/*
 * Disposable GDS API client shaped like IGdsApi but with fewer events. Responses arrive typed as
 * IGdsResponse, connection failures surface on OnConnectionError, and there are no state-changed
 * or application events. SendRequest returns nothing, so replies reach callers only through
 * OnResponse, while UsesAuthorization and IsConnected report the connection status.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using System;
using System.Net;
using System.Security;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi
{
    public interface IGdsApiClient : IDisposable
    {
        event EventHandler<IGdsResponse> OnResponse;

        event EventHandler<IGdsEventForValueChanged> OnValueChanged;

        event EventHandler<IGdsEventForConfigurationChanged> OnConfigurationChanged;

        event EventHandler<IGdsEventForShutDown> OnShutDown;

        event EventHandler<EventArgs> OnConnected;

        event EventHandler<Exception> OnConnectionError;

        bool IsConnected { get; }

        bool UsesAuthorization { get; }

        void Connect(string uri = "ws://localhost:8182/gds/api", ICredentials credentials = null);

        bool Disconnect();

        void SendRequest(IGdsRequest request);

    }
}
