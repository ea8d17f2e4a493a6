/*
 * Performs a factory reset of one commissioned device and removes its model from the configuration
 * repository. Value reports progress in three steps: 33 before the device call, 66 before the
 * repository work, and 100 at the end. IsRunning is true for the whole run. Reset has no catch, so
 * a failure stops the remaining steps and faults the task from ResetAsync. The finally block still
 * sets Value to 100 and clears IsRunning.
 */
namespace Selsatia.Sollemex.Modules.Commissioning.Models
{
    using System.Threading.Tasks;
    using ConfigurationServiceClient.Repository;
    using Contracts;
    using Core.Contracts;
    using Core.Contracts.GdsApi;
    using log4net;
    using Universal.Http;
    using Universal.Logging;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public class FactoryResetOperation : Core.Progress.Progress, Interfaces.IFactoryResetOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FactoryResetOperation));

        private readonly ICommissioningItemModel model;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IRepositoryFactory repositoryFactory;

        public FactoryResetOperation(ICommissioningItemModel model, IStatefulConnectionPool connectionPool, IRepositoryFactory repositoryFactory)
        {
            this.model = model;
            this.repositoryFactory = repositoryFactory;
            this.connectionPool = connectionPool;
        }

        /// <summary>
        /// Runs Reset on the thread pool and returns an empty HttpClientResult on success; an
        /// exception from Reset faults the returned task.
        /// </summary>
        public Task<HttpClientResult> ResetAsync()
        {
            return Task.Run(() =>
            {
                Reset();
                return new HttpClientResult();
            });
        }

        protected void Reset()
        {
            IsRunning = true;
            try
            {
                Log.DebugFormat("Executing factory reset [{0}]", model.Device.DeviceId);

                Value = 33;

                // The device is reset before the model is deleted, so a failing device call leaves
                // the repository untouched.
                connectionPool.GetConnection(model.Device.DeviceId).FactoryReset();

                Value = 66;

                // Deletion and save share one repository, which is disposed when the block ends
                // even if SaveChanges throws.
                using (var repository = repositoryFactory.CreateRepository())
                {
                    repository.Delete(model);
                    repository.SaveChanges("ChangeLogFactoryReset",
                        false,
                        new LocalizationElement(((Selsatia.Sollemex.Core.Contracts.Device.IDeviceBase)model.Device).EntityName, false));
                }

                Log.DebugFormat("Factory reset executed [{0}]", model.Device.DeviceId);
            }
            finally
            {
                Value = 100;
                IsRunning = false;
            }
        }
    }
}
