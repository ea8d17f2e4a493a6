/*
 * Pairs a check on a sub device with an execution that uses a repository and a system settings
 * model for that sub device.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IAlarmSystemDeviceCopyInformationOperation
   {
      bool CanExecute(ISubDeviceModel subDeviceModel);

      void Execute(IRepository repository, ISystemSettingsModel systemSettingsModel, ISubDeviceModel subDeviceModel);
   }
}
