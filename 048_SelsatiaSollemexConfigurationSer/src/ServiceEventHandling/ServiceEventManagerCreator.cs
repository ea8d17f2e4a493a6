/*
 * Creates the real event manager through the injected factory while the process-wide Enabled flag
 * is set, and otherwise a manager whose members do nothing. The flag is static, so it affects
 * every creator, but only calls to Create made after it changes.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceEventManagerCreator
  {
    private static bool isEnabled = true;
    private readonly Func<IServiceEventManager> createServiceEventManager;

    public ServiceEventManagerCreator(Func<IServiceEventManager> createServiceEventManager)
    {
      this.createServiceEventManager = createServiceEventManager;
    }

    public static bool Enabled
    {
      get { return isEnabled; }
      set { isEnabled = value; }
    }

    public IServiceEventManager Create()
    {
      if (Enabled)
        return createServiceEventManager.Invoke();
      return new DisconnectedServiceEventManager();
    }

    private class DisconnectedServiceEventManager : IServiceEventManager
    {
      public void Dispose()
      {
      }

      public void StartBuffering()
      {
      }

      public void StopBuffering()
      {
      }

      public void SubscribeCollection(string url, bool recursive = false)
      {
      }

      public bool RemoveSubscription(IServiceObject serviceObject)
      {
        // Reports that nothing was removed, because nothing is ever subscribed.
        return false;
      }
    }
  }
}
