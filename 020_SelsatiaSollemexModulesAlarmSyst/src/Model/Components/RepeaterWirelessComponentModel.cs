namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless repeater. It adds nothing to the shared base.
    /// </summary>
    public class RepeaterWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RepeaterWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public RepeaterWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
