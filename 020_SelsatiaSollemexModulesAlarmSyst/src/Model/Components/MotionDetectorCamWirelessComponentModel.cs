namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless motion detector with camera. It adds nothing to the shared base.
    /// </summary>
    public class MotionDetectorCamWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotionDetectorCamWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public MotionDetectorCamWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
