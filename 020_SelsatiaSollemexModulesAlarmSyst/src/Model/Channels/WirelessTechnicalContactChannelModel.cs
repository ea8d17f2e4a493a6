/*
 * Input channel model for a wireless technical contact. After the base input channel setup, it
 * starts with the technical alarm as its only selected event and a normally open contact.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels
{
    using System;
    using ConfigurationServiceClient.Contracts;
    using ConfigurationServiceClient.Contracts.DeferredEventing;
    using Contracts.Models;
    using Contracts.Types;
    using Core.Contracts.Channel;
    using Core.Contracts.Parameter;
    using Provider;
    using Universal.Annotations;

    public class WirelessTechnicalContactChannelModel : InputChannelModel, IWirelessTechnicalContactChannelModel
    {
        public WirelessTechnicalContactChannelModel(IIdObject id, [NotNull] IChannelInformation channelInformation, [NotNull] Func<IParameterSetsModel> parameterSetsCreator) :
            base(id, channelInformation, parameterSetsCreator)
        {
            // Assigning a new collection overrides any event selection made earlier in
            // construction. The event is stored by its unique name from AlarmEventFactory, not as
            // the enum value.
            SelectedEvents = new DeferredEventingObservableCollection<string> { AlarmEventFactory.GetUniqueName(AlarmEvent.TechnicalAlarm) };
            InputContactType = IoContactType.NormallyOpened;
        }
    }
}
