/*
 * Motion detector component model with no members of its own beyond the alarm component base.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;

    public class MotionDetectorWirelessComponentModel: AlarmComponentModelBase
    {
        public MotionDetectorWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
