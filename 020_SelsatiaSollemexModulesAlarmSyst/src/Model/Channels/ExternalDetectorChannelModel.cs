using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using System;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    /// <summary>
    /// The external detector channel model.
    /// </summary>
    public class ExternalDetectorChannelModel : ChannelModel, IExternalDetectorChannelModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalDetectorChannelModel" /> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="channelInformation">The information of the channel.</param>
        /// <param name="parameterSetsCreator">The creator of the parameter sets.</param>
        public ExternalDetectorChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
        }

        /// <summary>
        /// Gets or sets the burglar alarm.
        /// </summary>
        public string BurglarAlarm
        {
            get
            {
                // Each alarm mapping is held as a string in the base model's property store, keyed
                // by property name.
                return Get<string>();
            }

            set
            {
                // Writes through the base model so the change is tracked like other channel
                // properties.
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the burglar alarm awaymode.
        /// </summary>
        public string BurglarAlarmAwayArmed
        {
            get
            {
                // The away-armed variant is stored separately from the plain burglar alarm value.
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the medical alarm.
        /// </summary>
        public string MedicalAlarm
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the panic alarm.
        /// </summary>
        public string PanicAlarm
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the vitality confirmation.
        /// </summary>
        public string VitalityConfirmation
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the sabotage alarm.
        /// </summary>
        public string SabotageAlarm
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the technical alarm.
        /// </summary>
        public string TechnicalAlarm
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the technical urgent alarm.
        /// </summary>
        public string TechnicalUrgentAlarm
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Gets or sets the fire alarm.
        /// </summary>
        public string FireAlarm
        {
            get
            {
                return Get<string>();
            }

            set
            {
                Set(value);
            }
        }

        /// <inheritdoc />
        public override AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            get
            {
                // External detector channels always use the ComponentAndChannel pre-separator group, whatever the
                // channel information says.
                return AddressingSchemePreSeparatorGroup.ComponentAndChannel;
            }
        }
    }
}
