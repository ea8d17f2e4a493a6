/*
 * Contract for a wireless glass-break detector channel that joins channel, entity, service, Gds
 * and stay-armed interfaces. It adds a single settable integer detector profile.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IGlassBreakDetectorWirelessChannelModel : IChannelModel, IChannelSimpleModel, IEntityModel, IObservableServiceObject, IServiceObject, System.ComponentModel.INotifyPropertyChanged, IGdsObject, IGdsParameterSet, IStayArmedAware
    {
        int DetectorProfile1 { get; set; }
    }
}
