/*
 * Holds the settings of an alarm output channel: its contact type, an optional duration, a contact
 * name and four separate lists of event names, one general list plus lists for arm away, arm to
 * stay and disarm. Properties are stored through the inherited Get and Set helpers, and the
 * constructor gives each list and the contact type a starting value. It also overrides the
 * addressing scheme group and reports ComponentAndChannel.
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
    public class OutputChannelModel : ChannelModel, IOutputChannelModel
    {
        public OutputChannelModel(IIdObject id, IChannelInformation channelInformation, Func<IParameterSetsModel> parameterSetsCreator)
            : base(id, channelInformation, parameterSetsCreator)
        {
            // Outputs default to a normally closed contact, the opposite of the normally opened
            // default that inputs use.
            OutputContactType = IoContactType.NormallyClosed;
            // Duration starts at 2, but UseDuration is not set here, so whether the duration
            // applies depends on that flag's stored value.
            Duration = 2;
            // Each event list gets its own empty collection, so the four lists start as separate
            // instances and callers can add names right after construction without a null check.
            SelectedEvents = new DeferredEventingObservableCollection<string>();
            ArmAwayEvents = new DeferredEventingObservableCollection<string>();
            ArmToStayEvents = new DeferredEventingObservableCollection<string>();
            DisarmEvents = new DeferredEventingObservableCollection<string>();
        }

        public IoContactType OutputContactType { get => Get<IoContactType>(); set => Set(value); }
        public bool UseDuration { get => Get<bool>(); set => Set(value); }
        public int Duration { get => Get<int>(); set => Set(value); }
        public IDeferredEventingObservableCollection<string> SelectedEvents { get => Get<IDeferredEventingObservableCollection<string>>(); set => Set(value); }
        public IDeferredEventingObservableCollection<string> ArmAwayEvents { get => Get<IDeferredEventingObservableCollection<string>>(); set => Set(value); }
        public IDeferredEventingObservableCollection<string> ArmToStayEvents { get => Get<IDeferredEventingObservableCollection<string>>(); set => Set(value); }
        public IDeferredEventingObservableCollection<string> DisarmEvents { get => Get<IDeferredEventingObservableCollection<string>>(); set => Set(value); }

        public string ContactName { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Outputs report the ComponentAndChannel group for the addressing scheme, the same group
        /// as the base class's.
        /// </summary>
        public override AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.ComponentAndChannel;
    }
}
