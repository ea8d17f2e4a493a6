/*
 * Sets a device's password to the currently opened project's cached password and reports progress
 * as 0 while running and 100 when finished. The old password comes from the device password
 * service under its default user name. The remote change goes through the device's stateful
 * connection, and the local store is updated only once that change completes.
 */
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
  /// <summary>
  /// Changes the device's password.
  /// </summary>
  public class ChangeDevicePasswordOperation : Progress, IChangeDevicePasswordOperation
  {
    private readonly IDevicePasswordService devicePasswordService;
    private readonly IStatefulConnectionPool connectionPool;
    private readonly IProjectPasswordService projectPasswordService;

    /// <summary>
    /// Initializes a new instance of the <see cref="ChangeDevicePasswordOperation" /> class.
    /// </summary>
    /// <param name="devicePasswordService">Used to access the password.</param>
    /// <param name="connectionPool">The statefuls connection pool.</param>
    /// <param name="projectPasswordService">Holds the opened project's password, which the device gets.</param>
    public ChangeDevicePasswordOperation(IDevicePasswordService devicePasswordService, IStatefulConnectionPool connectionPool, IProjectPasswordService projectPasswordService)
    {
      this.projectPasswordService = projectPasswordService;
      this.devicePasswordService = devicePasswordService;
      this.connectionPool = connectionPool;
    }

    /// <inheritdoc />
    public async Task ExecuteAsync(IDeviceModel deviceModel, CancellationToken cancellationToken)
    {
      this.Value = 0;
      this.IsRunning = true;

      var userName = this.devicePasswordService.DefaultUserName;
      var oldPassword = this.devicePasswordService.GetPassword(deviceModel.DeviceId);
      var newPassword = this.projectPasswordService.GetCachedPassword();

      // Equal passwords skip the remote call completely, and the operation finishes at once with
      // Value 100.
      if (oldPassword.StringEquals(newPassword, System.StringComparison.InvariantCulture))
      {
        this.SetFinalCondition();
        return;
      }

      // Cancellation is checked only here; once the remote change has started, the token is passed
      // only to StartNew.
      cancellationToken.ThrowIfCancellationRequested();

      // ChangePassword returns a task, so StartNew yields a task of a task; Unwrap makes the await
      // wait for the password change itself, not just for it to start.
      await Task.Factory.StartNew(() => this.connectionPool.GetConnection(deviceModel.DeviceId).ChangePassword(userName, oldPassword, newPassword), cancellationToken).Unwrap();

      // If the remote change throws, this update and SetFinalCondition are both skipped, so the
      // stored password stays the old one.
      this.devicePasswordService.UpdatePassword(deviceModel.DeviceId, newPassword);

      this.SetFinalCondition();
    }

    private void SetFinalCondition()
    {
      this.Value = 100;
      this.IsRunning = false;
    }
  }
}
