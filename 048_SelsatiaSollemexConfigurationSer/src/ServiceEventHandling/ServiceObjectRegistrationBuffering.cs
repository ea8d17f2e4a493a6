/*
 * Starts buffering in the manager on construction and stops it on Dispose, so subscriptions made
 * inside a using block go out as a single request.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceObjectRegistrationBuffering : IServiceObjectRegistrationBuffering
  {
    private readonly IServiceEventManager serviceEventManager;

    public ServiceObjectRegistrationBuffering(IServiceEventManager serviceEventManager)
    {
      serviceEventManager.StartBuffering();
      this.serviceEventManager = serviceEventManager;
    }

    public void Dispose()
    {
      serviceEventManager.StopBuffering();
    }
  }
}
