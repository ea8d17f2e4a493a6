/*
 * Door/window contact component model with no members of its own beyond the alarm component base.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;

    public class DoorWindowContactWirelessComponentModel: AlarmComponentModelBase
    {
        public DoorWindowContactWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
