/*
 * Tracks one device's connection state with a Mealy state machine. The constructor sets the start
 * state, which is Discovered unless another state is passed in. Callers feed InputEvents through
 * ExecuteTransitionAsync. Each state change is logged with the device id before the base class
 * applies it, and GetState reads the current state back as a ConnectionState.
 */
using System;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Statemachine;
using log4net;

namespace Selsatia.Sollemex.Core.GdsApi;

internal class GdsConnectionStateMachine : MealyStateMachineAsync
{
  private readonly string deviceId;
  private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsConnectionStateMachine));

  public GdsConnectionStateMachine(
    string deviceId, ISynchronizationEventFactory synchronizationEventFactory,
    ConnectionState initState = ConnectionState.Discovered)
    : base(synchronizationEventFactory)
  {
    Log.Debug("Creating connection state machine for " + deviceId);
    this.deviceId = deviceId;
    CurrentState = initState;
  }

  public enum InputEvents
  {
    ConnectionException,
    Discovered,
    AuthorizationException,
    Connected,
    ChangeIp,
    Timeout,
    Maintenance,
    Reboot,
    CommissioningStarted,
    SsdpBye,
    OperationCompleted,
    OperationAborted,
    NonGdsDeviceDiscovered,
    AuthorizationSucceed,
    None,
    FirmwareUpdateFailure,
    FactoryReset,
    ConfigurationReset,
    Disconnect,
    ChangeConfig,
    DatapointReady,
    DatapointNotReady,
    DeviceIsHealthy
  }

  public override Task ExecuteTransitionAsync(Enum newInputEvent)
  {
    // None is treated as a no-op: it never reaches the base machine, and the caller gets a task
    // that has already completed.
    if (!newInputEvent.Equals(InputEvents.None))
    {
      return base.ExecuteTransitionAsync(newInputEvent);
    }

    return Task.CompletedTask;
  }

  public void Stop()
  {
    StopMealyMachine();
  }

  public ConnectionState GetState() => (ConnectionState)CurrentState;

  /// <inheritdoc />
  protected override void ChangeState(IMealyTransitionAsync transition)
  {
    // This is logged before the base call, so CurrentState still shows the state being left.
    Log.Info($"TRANSITION of Device {deviceId}: EVENT {transition.Name} --> {CurrentState} --> {transition.Next}");
    base.ChangeState(transition);
  }
}
