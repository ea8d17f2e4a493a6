namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    using System;
    using ConfigurationServiceClient.Contracts;
    using Contracts.Models;
    using Core.Contracts.Channel;
    using Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

    /// <summary>
    /// The siren outdoor wireless channel model. This types of channels are used by telegram.
    /// </summary>
    public class SirenOutdoorWirelessChannelModel : AlarmComponentChannelModel, ISirenOutdoorWirelessChannelModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SirenOutdoorWirelessChannelModel"/> class.
        /// </summary>
        /// <param name="id">the id</param>
        /// <param name="channelInformation">the information of the channel</param>
        /// <param name="parameterSetsCreator">the creator of the parameter sets</param>
        public SirenOutdoorWirelessChannelModel(
            IIdObject id,
            IChannelInformation channelInformation,
            Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
            // New sirens start as not attached to an external power supply, so this value is
            // stored explicitly rather than left unset.
            AttachedToPowerSupply = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the siren is powered by an extern power supply.
        /// </summary>
        public bool AttachedToPowerSupply
        {
            get
            {
                // The value is kept in the base model's property store under this property's name,
                // not in a field.
                return Get<bool>();
            }
            set
            {
                // Stores through the base model so that changes go through its change handling.
                Set(value);
            }
        }
    }
}
