/*
 * Gates adding and deleting users on the commissioning state of the project's alarm devices.
 * Adding is blocked with a dialog once any alarm device is commissioned. Deleting asks for
 * confirmation when any device is tested, and on confirmation sets every alarm device back to
 * commissioned and saves it. The Boolean results tell the caller whether to proceed.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Resources;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public partial class AlarmUserManagementActor : IUserManagementActor
    {
        private const String ContinueDeleteUserId = "ContinueDeleteUser";

        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        private readonly Func<IDialogBase> messageDialogCreator;

        private IDialogBase addUserDialog;

        private IDialogBase deleteUserDialog;

        public AlarmUserManagementActor(IDevicesCollectionProvider devicesCollectionProvider,
            Func<IDialogBase> messageDialogCreator)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.messageDialogCreator = messageDialogCreator;
        }

        public Boolean RequestAddUser()
        {
            Boolean continueAdding = true;
            if (GetAlarmDeviceModels().Any(device => device.CommissioningState == CommissioningStateType.Commissioned))
            {
                ShowAddUserDialog();
                // Returning false tells the caller not to go on adding the user. With no
                // commissioned alarm device, adding proceeds unhindered.
                continueAdding = false;
            }

            return continueAdding;
        }

        public Boolean RequestDeleteUser(ConfigurationServiceClient.Contracts.IRepository repository)
        {
            var alarmDevices = GetAlarmDeviceModels();

            if (alarmDevices.Any(device => device.CommissioningState == CommissioningStateType.Tested))
            {
                // Declining the dialog cancels the deletion and leaves every device state
                // unchanged.
                if (!ShowDeleteUserDialog())
                {
                    return false;
                }

                // Every alarm device is reset, not only the tested ones, and each is saved through
                // the caller's repository.
                foreach (var alarmDevice in alarmDevices)
                {
                    alarmDevice.CommissioningState = CommissioningStateType.Commissioned;
                    repository.Update(alarmDevice);
                }
            }

            return true;
        }

        private IPhysicalDeviceModel[] GetAlarmDeviceModels()
        {
            // Materialized to an array so the state check and the reset loop work on the same
            // snapshot of devices.
            return
                devicesCollectionProvider.GetAllPhysicalDevices()
                    .Where(device => device.SystemType == SystemTypeEnum.Alarm)
                    .ToArray();
        }
    }
}
