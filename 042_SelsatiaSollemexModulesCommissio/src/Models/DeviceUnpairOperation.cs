/*
 * Resets a paired device and removes its commissioning item from the repository. DeviceUnpair runs
 * Reset on a thread-pool thread. Reset clears the Project and DeviceName settings and the app and
 * project data over one pooled connection, moving Value from 33 to 85. It then deletes the item
 * and saves the change with a change-log entry. Any failure is logged and rethrown, so the
 * returned task faults; in every case the operation ends with IsRunning false and Value 100.
 */
using System;
using System.Threading.Tasks;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
  public class DeviceUnpairOperation : Progress, IDeviceUnpairOperation
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceUnpairOperation));

    private readonly ICommissioningItemModel model;
    private readonly IStatefulConnectionPool connectionPool;
    private readonly IRepositoryFactory repositoryFactory;

    public DeviceUnpairOperation(ICommissioningItemModel model, IStatefulConnectionPool connectionPool, IRepositoryFactory repositoryFactory)
    {
      this.model = model;
      this.connectionPool = connectionPool;
      this.repositoryFactory = repositoryFactory;
    }

    public Task<HttpClientResult> DeviceUnpair()
    {
      // Errors from Reset surface as a faulted task, not as an error result.
      return Task.Run(() => this.Reset());
    }

    protected HttpClientResult Reset()
    {
      try
      {
        this.IsRunning = true;

        // Get the connection once, so that multiple calls so SetDeviceConfig will not trigger the connection pool to dispose and create a new connection for each call. (#30471, #30482)
        var connection = this.connectionPool.GetConnection(this.model.Device.DeviceId);
        this.Value = 33;
        // Both settings are overwritten with an empty string on the device.
        connection.SetDeviceConfig("Project", string.Empty, 20);

        this.Value = 44;
        connection.SetDeviceConfig("DeviceName", string.Empty, 20);

        this.Value = 50;
        connection.ClearAppData();

        this.Value = 70;
        connection.ClearProjectData();

        this.Value = 85;

        // The repository is disposed right after saving, even if Delete or SaveChanges throws.
        using (IRepository repository = this.repositoryFactory.CreateRepository())
        {
          repository.Delete<ICommissioningItemModel>(this.model);
          // The device's entity name is passed as the one localization element for the
          // ChangeLogFactoryReset log entry.
          repository.SaveChanges("ChangeLogFactoryReset", false, new[] { new LocalizationElement(((IDeviceBase)this.model.Device).EntityName, false) });
        }

        LogSuccess("Unpair successful", this.model);
      }
      catch(Exception e)
      {
        LogException(this.model, e);
        throw;
      }
      finally
      {
        // Runs on failure too, so a failed unpair still shows Value 100.
        this.IsRunning = false;
        this.Value = 100;
      }

      // Reached only on success; the result is a default HttpClientResult.
      return new HttpClientResult();
    }

    private static void LogSuccess(string text, ICommissioningItemModel model)
    {
      Log.InfoFormat("{0} [{1},{2}]", text, model.Device.MacAddress, model.Device.DeviceId);
    }

    private static void LogException(ICommissioningItemModel model, Exception exception)
    {
      Log.Info($"[{model.Device.MacAddress},{model.Device.DeviceId}]", exception);
    }
  }
}
