/*
 * Door lock component model that adds nothing to the alarm component base beyond its own type.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;

    public class DoorLockWirelessComponentModel: AlarmComponentModelBase
    {
        public DoorLockWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
