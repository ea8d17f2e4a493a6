namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless indoor siren. It adds nothing to the shared base.
    /// </summary>
    public class SirenIndoorWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SirenIndoorWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public SirenIndoorWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
