/*
 * Keeps a change subscription open by posting the subscription XML and, whenever a request
 * completes, disposing that client and posting again. A successful response goes to ResponseHandle
 * and its recenttimestamp is saved, so the next post asks for events from that point through
 * starttimestamp. After an error it waits before posting again; after a cancellation it posts
 * again at once unless the current client was cleared. The lock guards the current client, so only
 * the request that is still current starts a new one. Clearing that client through Dispose or a
 * project close ends the cycle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling.Exceptions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceEventClient : IServiceEventClient
  {
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ServiceEventClient));
    /// <summary>
    /// Wait before reconnecting after a failed request, the same as ServiceConnector waits between
    /// its tries.
    /// </summary>
    private const int ReconnectDelayMilliseconds = 1000;
    /// <summary>
    /// Yields a fresh web client for each request, since completed clients are disposed.
    /// </summary>
    private readonly Func<IWebClient> createWebClient;
    private readonly object locking = new object();
    private readonly Uri relativeChangesEventUri = new Uri("changes/event", UriKind.Relative);
    private readonly ICurrentSelectedServiceProvider serviceProvider;
    /// <summary>
    /// The last subscription XML sent; it is reused and gets starttimestamp on every reconnect.
    /// </summary>
    private XElement currentSubsribeXml;
    /// <summary>
    /// Only a completion from this client posts again; null means no reconnect should happen.
    /// </summary>
    private IWebClient currentWebClient;
    /// <summary>
    /// The recenttimestamp of the last handled response, null until one arrives.
    /// </summary>
    private DateTime? lastSucceeded;

    public ServiceEventClient(ICurrentSelectedServiceProvider serviceProvider,
      Func<IWebClient> createWebClient,
      IEventAggregator aggregator)
    {
      this.createWebClient = createWebClient;
      this.serviceProvider = serviceProvider;
      // The null-conditional operators let the client run without an aggregator, but then a
      // project close is not observed.
      aggregator?.GetEvent<ClosedProjectEvent>()?.Subscribe(OnProjectClosed);
    }

    public Action<XElement> ResponseHandle { get; set; }

    public void Dispose()
    {
      lock (locking)
      {
        // Cancels without unsubscribing, so the completion callback runs, finds a null current
        // client and disposes it.
        Cancel();
        currentWebClient = null;
      }
    }

    public void Subscribe(XElement subscribeXml)
    {
      lock (locking)
      {
        currentSubsribeXml = subscribeXml;
        // The old client stays subscribed; its cancelled callback finds a different current
        // client, so Reconnect only disposes it.
        Cancel();
        currentWebClient = CreateWebClient(serviceProvider);
        currentWebClient.UploadDataAsync(CreateUri(), "POST", Encoding.UTF8.GetBytes(currentSubsribeXml.ToString()));
      }
    }

    public void Cancel()
    {
      lock (locking)
      {
        currentWebClient?.CancelAsync();
      }
    }

    private static string CreateBasicAuthorizationHeaderValue(ICurrentSelectedServiceProvider serviceProvider)
    {
      // For user a and password b this gives "Basic YTpi".
      return "Basic " +
             Convert.ToBase64String(Encoding.ASCII.GetBytes(serviceProvider.User + ":" + serviceProvider.Password));
    }

    private Uri CreateUri()
    {
      // Combining keeps the base's last segment only when the base ends with a slash; otherwise
      // changes/event replaces that segment.
      if (serviceProvider.BaseUri != null && relativeChangesEventUri != null)
        return new Uri(serviceProvider.BaseUri, relativeChangesEventUri);
      return null;
    }

    private void OnProjectClosed(SelsatiaEventArgs obj)
    {
      // This unsubscribes the handler before cancelling, so no completion callback runs, and
      // clearing currentWebClient stops a reconnect that is still waiting after an error.
      DisposeClient(currentWebClient);
      lock (locking)
      {
        currentWebClient = null;
      }
    }

    private IWebClient CreateWebClient(ICurrentSelectedServiceProvider serviceProvider)
    {
      IWebClient webClient = createWebClient();
      webClient.Headers?.Add(HttpRequestHeader.ContentType, "application/xml");
      webClient.Headers?.Add(HttpRequestHeader.Authorization, CreateBasicAuthorizationHeaderValue(serviceProvider));
      webClient.UploadDataCompleted += OnCurrentWebClientOnUploadDataCompleted;
      return webClient;
    }

    private void DisposeClient(IWebClient client)
    {
      if (client != null)
      {
        client.UploadDataCompleted -= OnCurrentWebClientOnUploadDataCompleted;
        client.CancelAsync();
        client.Dispose();
      }
    }

    private void ExtractRecentTimeStamp(XElement responseXml)
    {
      if (responseXml != null && responseXml.Attribute("recenttimestamp") != null)
        lastSucceeded = XmlConvert.ToDateTime(responseXml.Attribute("recenttimestamp").Value, XmlDateTimeSerializationMode.RoundtripKind);
    }

    private async void OnCurrentWebClientOnUploadDataCompleted(object sender, UploadDataCompletedEventArgs eventArgs)
    {
      IWebClient client = (IWebClient)sender;
      // A cancellation comes either from Dispose or a project close, where the current client is
      // null and this client is only disposed, or from a newer Subscribe, where Reconnect disposes
      // it and returns.
      if (eventArgs.Cancelled)
      {
        if (currentWebClient == null)
        {
          DisposeClient(client);
          return;
        }
        Reconnect(client);
      }
      else if (eventArgs.Error != null)
      {
        Log.Warn("service eventing error: '" + eventArgs.Error.Message + "' - trying to reconnect...");
        // Waits without blocking; a Dispose, project close or newer Subscribe meanwhile makes
        // Reconnect only dispose the client.
        await Task.Delay(ReconnectDelayMilliseconds);
        Reconnect(client);
      }
      else
      {
        try
        {
          using (MemoryStream memoryStream = new MemoryStream(eventArgs.Result))
          {
            // Events are handled before the timestamp advances. If handling throws, lastSucceeded
            // stays put and the request is still renewed.
            XElement responseXml = XElement.Load(memoryStream);
            ProcessServiceChangeEvents(responseXml);
            ExtractRecentTimeStamp(responseXml);
          }
        }
        catch (Exception ex)
        {
          Log.Warn("service eventing response could not be handled - trying to reconnect...", ex);
        }
        Reconnect(client);
      }
    }

    private void ProcessServiceChangeEvents(XElement responseXml)
    {
      try
      {
        ResponseHandle?.Invoke(responseXml);
      }
      catch (Exception ex)
      {
        // The wrapped exception skips the timestamp update; the completion handler logs it and
        // reconnects.
        throw new ServiceEventManagerException("Error while processing service change events.", ex);
      }
    }

    private void Reconnect(IWebClient completedClient)
    {
      DisposeClient(completedClient);
      lock (locking)
      {
        // Keeps a stale client that completes after a newer Subscribe from starting a second
        // request loop.
        if (completedClient != currentWebClient)
          return;
        currentWebClient = null;
        // With no successful response yet, the attribute is removed, so the post carries no start
        // time.
        SetStartTimestamp(currentSubsribeXml, lastSucceeded);
        // Monitor locks are re-entrant, so the lock that Subscribe takes on the same object does
        // not block here.
        Subscribe(currentSubsribeXml);
      }
    }

    private void SetStartTimestamp(XElement subscribeXml, DateTime? startTimestamp)
    {
      if (startTimestamp.HasValue)
        subscribeXml.SetAttributeValue("starttimestamp", startTimestamp);
      else
        subscribeXml.Attribute("starttimestamp")?.Remove();
    }
  }
}
