/*
 * Contract for an input channel that can host alarm events, so it can be passed as the parent to
 * IAlarmEvents.Create. It adds a settable contact type.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IInputChannelModel : IChannelModel, IChannelSimpleModel, IEntityModel, IObservableServiceObject, IServiceObject, IGdsObject, IGdsParameterSet, IAlarmEventHostModel, System.ComponentModel.INotifyPropertyChanged
    {
        IoContactType InputContactType { get; set; }
    }
}
