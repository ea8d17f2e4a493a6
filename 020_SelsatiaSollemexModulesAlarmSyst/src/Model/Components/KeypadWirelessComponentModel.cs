namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model of a wireless keypad. It adds nothing to the shared base.
    /// </summary>
    public class KeypadWirelessComponentModel : AlarmComponentModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeypadWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public KeypadWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
