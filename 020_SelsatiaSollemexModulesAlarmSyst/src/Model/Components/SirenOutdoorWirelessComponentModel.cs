namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless outdoor siren. It adds nothing to the shared base.
    /// </summary>
    public class SirenOutdoorWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SirenOutdoorWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public SirenOutdoorWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
