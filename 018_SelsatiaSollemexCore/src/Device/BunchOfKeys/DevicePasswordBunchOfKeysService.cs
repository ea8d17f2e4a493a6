/*
 * Once Start has subscribed, forwards every wrong-password event from the aggregator to the
 * connector as a new connection request for the device the event names.
 */
using Autofac;
using Selsatia.Sollemex.Core.GdsApi;
using Selsatia.Sollemex.Core.Security;
using Selsatia.Sollemex.Universal.Collections;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Device.BunchOfKeys
{
  internal class DevicePasswordBunchOfKeysService : IStartable, IWeakEventListenerHost
  {
    private readonly IEventAggregator eventAggregator;
    private readonly IDeviceConnector connector;

    /// <inheritdoc />
    public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

    public DevicePasswordBunchOfKeysService(IEventAggregator eventAggregator, IDeviceConnector connector)
    {
      this.eventAggregator = eventAggregator;
      this.connector = connector;
    }

    public void Start() =>
      eventAggregator.GetEvent<PasswordWrongEvent>().Subscribe(OnPasswordWrong);

    private void OnPasswordWrong(PasswordWrongEvent.EventArgs obj)
    {
      // The task isn't awaited, so the handler returns as soon as the request is handed on.
      connector.ConnectAsync(obj.DeviceId);
    }
  }
}
