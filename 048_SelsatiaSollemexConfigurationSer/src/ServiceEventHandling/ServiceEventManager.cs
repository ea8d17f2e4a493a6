/*
 * Tracks which collection uris are subscribed and sends the full set to the event client as one
 * Subscribe document whenever a new uri is added. The factory turns the client's responses into
 * events, and they go to the object cache, which is resolved on the first response. Between
 * StartBuffering and StopBuffering new uris are only recorded, and one combined subscription is
 * sent when buffering stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceEventManager : IServiceEventManager
  {
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ServiceEventManager));
    private readonly IServiceEventClient serviceEventClient;
    /// <summary>
    /// Maps each uri to its recursive flag; a key appears once, and its flag is the one given on
    /// the first subscription.
    /// </summary>
    private readonly IDictionary<string, bool> subscribedCollections = new Dictionary<string, bool>();
    private bool buffering;
    private bool pendingSubscription;

    public ServiceEventManager(IServiceEventClient serviceEventClient,
                               Lazy<IObjectCache> objectCache,
                               IServiceChangeEventFactory serviceChangeEventFactory)
    {
      this.serviceEventClient = serviceEventClient;
      // An exception from the factory or the cache propagates back into the client's response
      // handling.
      this.serviceEventClient.ResponseHandle = xml => objectCache.Value.HandleServiceChangeEvent(serviceChangeEventFactory.Create(xml));
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public void SubscribeCollection(string url, bool recursice = false)
    {
      // A repeat call for the same uri, even with a different recursive flag, changes nothing.
      if (subscribedCollections.ContainsKey(url))
        return;
      try
      {
        subscribedCollections.Add(url, recursice);
        if (!buffering)
          ClientSubscribeCurrentCollection();
        else
          pendingSubscription = true;
      }
      catch (Exception)
      {
        // Undoing the add means a failed subscribe does not block a later retry of the same uri.
        subscribedCollections.Remove(url);
        throw;
      }
    }

    public bool RemoveSubscription(IServiceObject serviceObject)
    {
      // Only removes the uri from the set; nothing is sent now, and the uri is left out of the
      // next Subscribe document.
      return subscribedCollections.Remove(serviceObject.Id.UriString);
    }

    public void StartBuffering()
    {
      buffering = true;
    }

    public void StopBuffering()
    {
      try
      {
        // Nothing is sent when no uri was added during buffering or when the set is empty.
        if (!buffering || !pendingSubscription || !subscribedCollections.Any())
          return;
        ClientSubscribeCurrentCollection();
      }
      finally
      {
        // Runs even if subscribing throws, so a failure never leaves the manager stuck in
        // buffering.
        buffering = false;
      }
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!disposing)
        return;
      Log.Debug("Disposing ServiceEventManager.");
      serviceEventClient.Dispose();
    }

    private void ClientSubscribeCurrentCollection()
    {
      pendingSubscription = false;
      serviceEventClient.Subscribe(CreateSubscribeXml());
    }

    private System.Xml.Linq.XElement CreateSubscribeXml()
    {
      // Each flag is written as "true" or "false", and taking Root leaves the declaration out of
      // the text that is posted.
      return new System.Xml.Linq.XDocument(new System.Xml.Linq.XDeclaration("1.0", "UTF-8", "yes"),
                                           new System.Xml.Linq.XElement(XmlNamespace.Configuration + "Subscribe",
                                                                        subscribedCollections.Select(
                                                                          collection =>
                                                                            new System.Xml.Linq.XElement(XmlNamespace.Configuration + "EventTrigger",
                                                                              new System.Xml.Linq.XAttribute("uri",
                                                                                                             collection
                                                                                                               .Key),
                                                                              new System.Xml.Linq.XAttribute(
                                                                                "recursive", collection.Value))))).Root;
    }
  }
}
