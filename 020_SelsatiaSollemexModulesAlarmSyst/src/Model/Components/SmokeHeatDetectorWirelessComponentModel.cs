namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless smoke and heat detector. It adds nothing to the shared base.
    /// </summary>
    public class SmokeHeatDetectorWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmokeHeatDetectorWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public SmokeHeatDetectorWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
