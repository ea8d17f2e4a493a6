/*
 * Keeps one WebSocket connection to a GDS endpoint, turns outgoing requests into XML through the
 * injected serializers, and turns incoming XML into responses and events that it raises as .NET
 * events. Connect builds the socket with an optional authorization header, wires the socket's
 * Opened, Closed, Error and MessageReceived handlers, enables keep-alive pings and opens it;
 * Disconnect detaches those handlers and drops the socket. SendRequest depends on an earlier
 * Connect, since Send does nothing while the socket field is null. Incoming text is routed by its
 * root element name, "response" or "event", to the first parser that accepts it, and the result is
 * raised on the matching event. Socket errors and closes both reach subscribers through
 * OnWebSocketError.
 */
namespace Selsatia.Sollemex.Core.GdsApi
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;
  using System.Web;
  using System.Xml.Linq;
  using Autofac.Features.Indexed;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
  using Selsatia.Sollemex.Core.Interfaces.GdsApi;
  using Selsatia.Sollemex.Core.Interfaces.GdsApi.Events.Parsers;
  using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
  using Selsatia.Sollemex.Core.Interfaces.GdsApi.Responses.Parsers;
  using Selsatia.Sollemex.Universal.Exceptions;
  using Selsatia.Sollemex.Universal.Http;
  using Selsatia.Sollemex.Universal.Logging;
  using log4net;
  using SuperSocket.ClientEngine;
  using WebSocket4Net;
  using MessageReceivedEventArgs = WebSocket4Net.MessageReceivedEventArgs;

  /// <summary>
  /// Class GdsClient.
  /// </summary>
  /// <seealso cref="System.IDisposable" />
  /// <seealso cref="Selsatia.Sollemex.Core.Interfaces.GdsApi.IGdsApi" />
  public class GdsClient : IGdsApi, IDisposable
  {
    /// <summary>
    /// Class XmlConstants.
    /// </summary>
    public class XmlConstants
    {
      /// <summary>
      /// The response
      /// </summary>
      public const string Response = "response";

      /// <summary>
      /// The event
      /// </summary>
      public const string Event = "event";
    }

    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsClient));

    private readonly IHttpHelper httphelper;
    private readonly IEnumerable<IGdsRequestSerializer> requestSeralizer;
    private readonly IEnumerable<IGdsResponseParser> responseParsers;
    private readonly IEnumerable<IGdsEventParser> eventParsers;
    private WebSocket webSocket;
    /// <summary>
    /// Used only in log messages; it is set on every Connect attempt that builds a socket, even one
    /// that then fails.
    /// </summary>
    private string lastConnectionUri;
    /// <summary>
    /// Serializes Disconnect, which can be reached from a caller, from Dispose and from the
    /// socket's error handler.
    /// </summary>
    private readonly object disconnectLock = new object();

    /// <summary>
    /// Initializes a new instance of the <see cref="GdsClient"/> class.
    /// </summary>
    /// <param name="helper">The HTTP helper.</param>
    /// <param name="requestSeralizer">The request seralizer.</param>
    /// <param name="responseParsers">The response parsers.</param>
    /// <param name="eventParsers">The event parsers.</param>
    public GdsClient(IHttpHelper helper,
        IIndex<int, IEnumerable<IGdsRequestSerializer>> requestSeralizer,
        IIndex<int, IEnumerable<IGdsResponseParser>> responseParsers,
        IIndex<int, IEnumerable<IGdsEventParser>> eventParsers)
    {
      this.httphelper = helper;
      // Each collection is taken from the Autofac index under key 1, so only the serializers and
      // parsers registered under that key are used.
      this.requestSeralizer = requestSeralizer[1];
      this.responseParsers = responseParsers[1];
      this.eventParsers = eventParsers[1];
    }

    /// <summary>
    /// Occurs when connected.
    /// </summary>
    public event EventHandler<EventArgs> OnConnected;

    /// <summary>
    /// Occurs when response is received.
    /// </summary>
    public event EventHandler<IResponse> OnResponse;

    /// <summary>
    /// Occurs when value is changed.
    /// </summary>
    public event EventHandler<IGdsEventForValueChanged> OnValueChanged;

    /// <summary>
    /// Occurs when configuration is changed.
    /// </summary>
    public event EventHandler<IGdsEventForConfigurationChanged> OnConfigurationChanged;

    /// <summary>
    /// Occurs when a shutdown in KNX subProcess is initiated.
    /// </summary>
    public event EventHandler<IGdsEventForShutDown> OnShutDown;

    /// <summary>
    /// Occurs on StateChanged event.
    /// </summary>
    public event EventHandler<IGdsEventForStateChanged> OnStateChanged;

    /// <summary>
    /// Occurs on ApplicationEvent event.
    /// </summary>
    public event EventHandler<IGdsApplicationEvent> OnApplicationEvent;

    /// <summary>
    /// Occurs on web socket error.
    /// </summary>
    public event EventHandler<Exception> OnWebSocketError;

    /// <summary>
    /// Gets a value indicating whether the client is connected or not.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
    /// </value>
    public bool IsConnected
    {
      get
      {
        // A missing socket, or one in any state other than Open, reports false.
        return this.webSocket?.State == WebSocket4Net.WebSocketState.Open;
      }
    }


    /// <summary>
    /// True when Connect added an authorization header, which happens only when credentials were
    /// given.
    /// </summary>
    public bool ConnectedWithAuthorizationHeader { get; private set; }

    /// <summary>
    /// Connects to the specified URI.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <param name="credentials">The credentials used for authentication.</param>
    /// <exception cref="CanNotConnectToDeviceException">
    /// </exception>
    public void Connect(string uri = "ws://localhost:8182/gds/api", ICredentials credentials = null)
    {
      // A new socket is built only when none exists or the uri is null or empty; otherwise the
      // call returns and the current socket is left as it is.
      if (this.webSocket == null || string.IsNullOrEmpty(uri))
      {
        try
        {
          this.lastConnectionUri = uri;
          var customHeaders = this.CreateCustomHeader(credentials);
          this.ConnectedWithAuthorizationHeader = customHeaders.Any();
          Log.Debug("Creating new WebSocket with uri: " + uri);
          this.webSocket = new WebSocket(uri, string.Empty, null, customHeaders, string.Empty, string.Empty, WebSocketVersion.Rfc6455, null);
          this.webSocket.Opened += new EventHandler(this.OnWebSocketOpen);
#pragma warning disable 0618
          this.webSocket.Closed += this.OnWebSocketClose;
#pragma warning restore 0618
          this.webSocket.Error += this.OnWebSocketFail;
          this.webSocket.MessageReceived += this.OnWebSocketMessage;

          // Ping settings are applied before Open so they are in place once the connection is up.
          this.CheckConnectionState();

          // The outcome of opening is reported through the handlers attached above, with Opened
          // raising OnConnected.
          this.webSocket.Open();
        }
        catch (Exception ex)
        {
          Log.Error("Open web socket failed", ex);
          // Clearing the field lets the next Connect build a fresh socket; the exception is
          // wrapped with the target uri, and a null uri becomes an empty relative Uri.
          this.webSocket = null;

          throw new CanNotConnectToDeviceException(new Uri(uri ?? string.Empty, UriKind.RelativeOrAbsolute), ex);
        }
      }
    }

    /// <summary>
    /// Disconnects this instance.
    /// </summary>
    /// <returns>A bool value that indicates  whether the disconnect was successful or not.</returns>
    public bool Disconnect()
    {
      lock (this.disconnectLock)
      {
        if (this.webSocket != null)
        {
          Log.Info("Disconnecting " + this.lastConnectionUri);

          // Handlers are detached and the socket cleared in any state; Close is called only while
          // it is open.
          {
            try
            {
              this.webSocket.Opened -= new EventHandler(this.OnWebSocketOpen);
              this.webSocket.Error -= this.OnWebSocketFail;
              this.webSocket.MessageReceived -= this.OnWebSocketMessage;
              if (this.webSocket.State == WebSocketState.Open)
              {
                this.webSocket.Close();
              }
#pragma warning disable 0618
              // Closed is detached only after Close has been called, so it is still attached
              // during that call.
              this.webSocket.Closed -= this.OnWebSocketClose;
#pragma warning restore 0618
              this.webSocket = null;
            }
            catch (Exception ex)
            {
              // After a failure here the field keeps its socket, yet the method still returns true
              // because a socket was present.
              Log.Error("Close web socket failed", ex);
            }
          }

          return true;
        }

        // False means there was no socket to disconnect.
        return false;
      }
    }

    /// <summary>
    /// Sends the specified request.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <exception cref="ExpectedException">The command {0} could not be created..</exception>
    public void SendRequest(IGdsRequest request)
    {
      // A failed serialization becomes an ExpectedException naming the request; a successful one
      // is logged and then sent.
      if (this.TrySerializeRequest(request, out XDocument xml))
      {
        Log.Debug(request);
        this.Send(xml);
      }
      else
      {
        throw new ExpectedException(string.Format("The command {0} could not be created.", request));
      }
    }

    /// <summary>
    /// Performs <br />
    /// application-defined tasks associated with freeing, releasing, or resetting <br />
    /// unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      // Dispose only disconnects, so the instance can connect again later because Connect builds a
      // new socket when the field is null.
      this.Disconnect();
    }

    private bool TrySerializeRequest(IGdsRequest request, out XDocument result)
    {
      // Single throws InvalidOperationException when no serializer, or more than one, accepts the
      // request, so exactly one must claim each request; the null check on the result covers a
      // serializer that returns null.
      IGdsRequestSerializer requestSerializer = this.requestSeralizer.Single(ser => ser.CanSerialize(request));
      result = requestSerializer?.Serialize(request);

      return result != null;
    }

    private void Send(XDocument xml)
    {
      // The XML goes out on one line without indentation; with no socket the message is dropped
      // without an error.
      this.webSocket?.Send(xml.ToString(SaveOptions.DisableFormatting));
    }

    private List<KeyValuePair<string, string>> CreateCustomHeader(ICredentials credentials)
    {
      var headers = new List<KeyValuePair<string, string>>();

      if (credentials != null)
      {
        // Only one header is added, built by the HTTP helper; null credentials give an empty list.
        headers.Add(this.httphelper.CreateAuthorizationHeader(credentials));
      }

      return headers;
    }

    private void OnWebSocketOpen(object sender, EventArgs e)
    {
      Log.Debug("OnWebSocketOpen " + this.lastConnectionUri);
      OnConnected?.Invoke(this, new EventArgs());
    }

    private void OnWebSocketClose(object sender, EventArgs e)
    {
      Log.Debug("OnWebSocketClose - " + this.lastConnectionUri);
      // A close is reported as an error, so OnWebSocketError subscribers see disconnects as well
      // as failures.
      this.OnWebSocketError?.Invoke(this, new Exception("Device disconnected."));
    }

    private void OnWebSocketFail(object sender, ErrorEventArgs e)
    {
      Log.Info(string.Format("OnWebSocketFail ex: {0} and SuperSocket.ErrorEventArgs {1}, current uri was {2}", e.Exception, e, this.lastConnectionUri));
      // Copied into a local so the null check and the call use the same delegate.
      EventHandler<Exception> exceptionHandler = this.OnWebSocketError;

      if (exceptionHandler != null)
      {
        // This exact library message is re-raised as an UnauthorizedAccessException carrying the
        // original as its inner exception; any other exception is passed on unchanged.
        if (e.Exception.Message.Equals("the server doesn't support the websocket protocol version your client was using"))
        {
          Log.Info("throwing UnauthorizedAccessException, current uri was " + this.lastConnectionUri);
          exceptionHandler(this, new UnauthorizedAccessException("Authorization failed", e.Exception));
        }
        else
        {
          exceptionHandler(this, e.Exception);
        }
      }

      // Runs even when no one is subscribed, detaching the handlers and dropping the socket so a
      // later Connect starts fresh.
      this.Disconnect();
    }

    private void CheckConnectionState()
    {
      // The library then sends a ping every 5 seconds on its own.
      this.webSocket.EnableAutoSendPing = true;
      this.webSocket.AutoSendPingInterval = 5; // seconds
    }

    private void OnWebSocketMessage(object sender, MessageReceivedEventArgs e)
    {
      try
      {
        // Text starting with "{" is ignored, and so is a null message, because null == false
        // evaluates to false; everything else is parsed as XML.
        if (e.Message?.StartsWith("{") == false)
        {
          var document = XDocument.Parse(e.Message);

          // The root name is compared as a full string, so a root in an XML namespace reads as
          // "{namespace}response" and does not match.
          if (document.Root?.Name.ToString() == XmlConstants.Response)
          {
            // The first parser in enumeration order that accepts the document wins; no parser, or
            // a null result, only logs a warning.
            var responseParser = this.responseParsers.FirstOrDefault(parser => parser.CanParse(document));
            IResponse response = responseParser?.Parse(document);

            if (response != null)
            {
              Log.Debug(response);
              OnResponse?.Invoke(this, response);
            }
            else
            {
              Log.Warn(string.Format("no parser found for response {0}", document));
            }
          }
          else if (document.Root?.Name.ToString() == XmlConstants.Event)
          {
            var eventParser = this.eventParsers.FirstOrDefault(parser => parser.CanParse(document));
            IGdsEvent gdsEvent = eventParser?.Parse(document);

            if (gdsEvent != null)
            {
              Log.Debug(gdsEvent);

              // The checks run in this order and only the first match is raised, so an event
              // implementing several interfaces goes to the earliest one; an event matching none
              // is raised on no event.
              if (gdsEvent is IGdsEventForConfigurationChanged configurationChanged)
              {
                OnConfigurationChanged?.Invoke(this, configurationChanged);
              }
              else if (gdsEvent is IGdsEventForShutDown shuttingDown)
              {
                OnShutDown?.Invoke(this, shuttingDown);
              }
              else if (gdsEvent is IGdsEventForValueChanged valueChanged)
              {
                OnValueChanged?.Invoke(this, valueChanged);
              }
              else if (gdsEvent is IGdsEventForStateChanged stateChanged)
              {
                OnStateChanged?.Invoke(this, stateChanged);
              }
              else if (gdsEvent is IGdsApplicationEvent applicationEvent)
              {
                this.OnApplicationEvent?.Invoke(this, applicationEvent);
              }
            }
            else
            {
              Log.Warn(string.Format("no parser found for event {0} ", document));
            }
          }
          else
          {
            Log.Warn(string.Format("unknown xml document received {0}", document));
          }
        }
      }
      catch (Exception ex)
      {
        // Parse failures and exceptions thrown by subscribers are logged here and are not rethrown
        // into the socket's event.
        Log.Error(nameof(this.OnWebSocketMessage), ex);
      }
    }
  }
}
