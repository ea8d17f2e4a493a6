namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless glass break detector. It adds nothing to the shared base.
    /// </summary>
    public class GlassBreakDetectorWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlassBreakDetectorWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public GlassBreakDetectorWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
