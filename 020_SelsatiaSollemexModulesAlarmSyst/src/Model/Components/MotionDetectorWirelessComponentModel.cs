namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless motion detector. It adds nothing to the shared base.
    /// </summary>
    public class MotionDetectorWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotionDetectorWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public MotionDetectorWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
