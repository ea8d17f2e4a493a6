/*
 * Holds the settings of an alarm input channel: its contact type, the alarm event names it
 * triggers, a contact name, and flags for entry door, chime and stay-armed behaviour. Every
 * property is read and written through the Get and Set helpers inherited from ChannelModel, so the
 * constructor's defaults take the same path as later edits.
 */
using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    public class InputChannelModel : ChannelModel, IInputChannelModel
    {
        public InputChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
            // A new input starts with one selected event, the unique name the alarm event factory
            // returns for AlarmEvent.Burglar; assigning this property replaces the whole
            // collection rather than adding to it.
            SelectedEvents = new DeferredEventingObservableCollection<string>
            {
                Provider.AlarmEventFactory.GetUniqueName(AlarmEvent.Burglar)
            };
            // New inputs default to a normally opened contact.
            InputContactType = IoContactType.NormallyOpened;
        }

        public IoContactType InputContactType { get => Get<IoContactType>(); set => Set(value); }
        public IDeferredEventingObservableCollection<string> SelectedEvents { get => Get<IDeferredEventingObservableCollection<string>>(); set => Set(value); }

        public bool EntryDoorDevice { get => Get<bool>(); set => Set(value); }

        public bool IsChimed { get => Get<bool>(); set => Set(value); }

        public bool StayArmed { get => Get<bool>(); set => Set(value); }

        public string ContactName
        {
            get => Get<string>();
            set => Set(value);
        }
    }
}
