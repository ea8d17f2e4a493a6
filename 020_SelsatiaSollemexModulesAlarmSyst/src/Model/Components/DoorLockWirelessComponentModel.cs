namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless door lock. It adds nothing to the shared base.
    /// </summary>
    public class DoorLockWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoorLockWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public DoorLockWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
