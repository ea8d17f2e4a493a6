namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless technical contact. It adds nothing to the shared base.
    /// </summary>
    public class TechnicalContactWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TechnicalContactWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public TechnicalContactWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
