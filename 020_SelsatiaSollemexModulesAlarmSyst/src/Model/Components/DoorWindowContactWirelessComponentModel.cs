namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless door or window contact. It adds nothing to the shared base.
    /// </summary>
    public class DoorWindowContactWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoorWindowContactWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public DoorWindowContactWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
