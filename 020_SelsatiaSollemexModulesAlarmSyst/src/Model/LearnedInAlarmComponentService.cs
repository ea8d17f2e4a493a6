/*
 * Reads from a device the hardware ids of the alarm components learned into it, through a stateful
 * connection taken from the shared pool by device id. When the connection is not readable or the
 * fetched configuration has no learned-component list, an empty array is returned instead of null.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    internal class LearnedInAlarmComponentService : ILearnedInAlarmComponentsService
    {
        private readonly IStatefulConnectionPool statefulConnectionPool;

        public LearnedInAlarmComponentService(IStatefulConnectionPool connectionPool)
        {
            statefulConnectionPool = connectionPool;
        }

        public async Task<string[]> GetHardwareIds(string deviceId)
        {
            var statefulDeviceConnection = statefulConnectionPool.GetConnection(deviceId);

            if (!statefulDeviceConnection.IsReadable)
            {
                return new string[] { };
            }

            // Both boolean arguments are passed as given; ConfigureAwait(false) lets the
            // continuation run without the caller's synchronization context.
            var configurationResult = await statefulDeviceConnection.GetConfigurationFromDevice(true, false).ConfigureAwait(false);

            if (configurationResult?.Result?.AlarmLearnedComponents == null)
            {
                return new string[] { };
            }

            return configurationResult?.Result?.AlarmLearnedComponents?.ToArray();
        }
    }
}
