/*
 * Contract for a wireless camera motion detector channel that joins channel, entity, service, Gds,
 * stay-armed and two-trigger interfaces. It adds two settable integer detector profiles. The
 * aliases bind IObservableServiceObject and IServiceObject to the Contracts namespace. Unlike the
 * plain wireless motion detector, it has a second profile and no entry-door interface.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using IObservableServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IObservableServiceObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IMotionDetectorCamWirelessChannelModel : IChannelModel, IChannelSimpleModel, IEntityModel, IObservableServiceObject, IServiceObject, System.ComponentModel.INotifyPropertyChanged, IGdsObject, IStayArmedAware, ITwoTriggerDevice
    {
        int DetectorProfile1 { get; set; }
        
        int DetectorProfile2 { get; set; }
    }
}
