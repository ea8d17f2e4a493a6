namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;

    /// <summary>
    /// Model of a wireless IO module. It is the only component shown here that names a property
    /// store channel.
    /// </summary>
    public class IoModuleWirelessComponentModel : AlarmComponentModelBase, IComponentPropertyStoreChannelDelivery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IoModuleWirelessComponentModel"/> class.
        /// </summary>
        /// <param name="idObject">
        /// The idObject.
        /// </param>
        public IoModuleWirelessComponentModel(IIdObject idObject)
            : base(idObject)
        {
            // The channel URN is fixed in the constructor and is read only, so every IO module
            // uses the same channel.
            this.PropertyStoreChannelUrn = "de.selsatia.schema.channels.Alarm.Wireless.IOModule";
        }

        /// <summary>
        /// Gets the property store channel URN.
        /// </summary>
        public string PropertyStoreChannelUrn { get; }
    }
}
