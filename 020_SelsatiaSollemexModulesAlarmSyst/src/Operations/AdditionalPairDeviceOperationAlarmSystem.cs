/*
 * Completes pairing for an alarm sub device by reading the device configuration over the pooled
 * connection for the given uid and storing the reported alarm hardware id on the sub device model
 * through the repository. If the model is null, has another system type or does not implement the
 * alarm sub device interface, the parameterless result is returned, the same one that follows a
 * successful read. A failed read returns an error message picked from the connection state.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public class AdditionalPairDeviceOperationAlarmSystem : IAdditionalPairDeviceOperation
    {
        /// <summary>
        /// Supplies the connection for each device uid; this operation only looks connections up
        /// and neither creates nor disposes them.
        /// </summary>
        private readonly IStatefulConnectionPool statefulConnectionPool;

        public AdditionalPairDeviceOperationAlarmSystem(IStatefulConnectionPool statefulConnectionPool)
        {
            this.statefulConnectionPool = statefulConnectionPool;
        }

        public async Task<IDeviceOperationResult> Execute(IRepository repository, string uid, ISubDeviceModel subDeviceModel)
        {
            if (subDeviceModel?.SystemType == SystemTypeEnum.Alarm)
            {
                if (subDeviceModel is IAlarmSystemSubDeviceModel alarmSystemSubDeviceModel)
                {
                    var connection = this.statefulConnectionPool.GetConnection(uid);

                    var readConfigurationFromDeviceResult = await connection.GetConfigurationFromDevice().ConfigureAwait(false);
                    if (readConfigurationFromDeviceResult.Success)
                    {
                        alarmSystemSubDeviceModel.HardwareId = readConfigurationFromDeviceResult.Result.AlarmHardwareId;
                        repository.Update(alarmSystemSubDeviceModel);

                        return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
                    }

                    // This is checked only after a failed read: an offline connection reports that
                    // the connection was not established, and any other failure reports that no
                    // hardware id was received.
                    if (connection.IsOffline)
                    {
                        return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(
                            Resources.DevicePairErrorDeviceConnectionNotEstablished);
                    }

                    return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(
                        Resources.DevicePairErrorHardwareIdNotReceived);
                }
            }

            return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
        }
    }
}
