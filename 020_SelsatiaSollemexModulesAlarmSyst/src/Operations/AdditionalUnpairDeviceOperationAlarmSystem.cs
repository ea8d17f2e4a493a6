/*
 * Undoes pairing for an alarm sub device by setting its hardware id to an empty string, not null,
 * and saving the model. Null models, other system types and models without the alarm interface are
 * left untouched.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public class AdditionalUnpairDeviceOperationAlarmSystem : IAdditionalUnpairDeviceOperation
    {
        public void Execute(IRepository repository, ISubDeviceModel subDeviceModel)
        {
            if (subDeviceModel?.SystemType == SystemTypeEnum.Alarm)
            {
                if (subDeviceModel is IAlarmSystemSubDeviceModel alarmSubDeviceModel)
                {
                    alarmSubDeviceModel.HardwareId = string.Empty;
                    repository.Update(alarmSubDeviceModel);
                }
            }
        }
    }
}
