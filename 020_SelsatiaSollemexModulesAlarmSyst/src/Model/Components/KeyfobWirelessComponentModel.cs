namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless keyfob. It adds nothing to the shared base.
    /// </summary>
    public class KeyfobWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyfobWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public KeyfobWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
