/*
 * Camera motion detector component model with no members of its own beyond the alarm component
 * base.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts;

    public class MotionDetectorCamWirelessComponentModel: AlarmComponentModelBase
    {
        public MotionDetectorCamWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
