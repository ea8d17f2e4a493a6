/*
 * Registers service objects and single collections with the event manager, which is resolved
 * lazily on first use. Recursive registrations are tracked by project id, so a second object from
 * a project that is already registered is ignored.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceObjectRegistration : IServiceObjectRegistration
  {
    private readonly IDictionary<string, IServiceObject> subscribedProjects;
    private readonly Lazy<IServiceEventManager> serviceEventManager;

    public ServiceObjectRegistration(Lazy<IServiceEventManager> serviceEventManager1)
    {
      serviceEventManager = serviceEventManager1;
      subscribedProjects = new Dictionary<string, IServiceObject>();
    }

    public void RegisterProjectRecursive(IServiceObject serviceObject)
    {
      if (subscribedProjects.ContainsKey(serviceObject.Id.GetProjectId()))
        return;
      subscribedProjects.Add(serviceObject.Id.GetProjectId(), serviceObject);
      serviceEventManager.Value.SubscribeCollection(serviceObject.Id.UriString, true);
    }

    public void RegisterSingleCollection(string collectionUri)
    {
      // This subscription is non-recursive and not tracked here; the manager ignores uris it
      // already has.
      serviceEventManager.Value.SubscribeCollection(collectionUri);
    }

    public void RemoveRegistration(IServiceObject serviceObject)
    {
      string projectId = serviceObject.Id.GetProjectId();
      // Removing the project key first lets the project be registered again after the manager
      // drops the uri.
      subscribedProjects.Remove(projectId);
      serviceEventManager.Value.RemoveSubscription(serviceObject);
    }
  }
}
