/*
 * Contract for a wireless motion detector channel that joins channel, entity, service, Gds,
 * stay-armed, two-trigger and entry-door interfaces. It has one settable integer detector profile.
 * The aliases bind IObservableServiceObject and IServiceObject to the Contracts types. Compared
 * with the camera variant, it drops the second profile and adds IEntryDoor.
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
    public interface IMotionDetectorWirelessChannelModel : IChannelModel, IChannelSimpleModel, IEntityModel, IObservableServiceObject, IServiceObject, System.ComponentModel.INotifyPropertyChanged, IGdsObject, IStayArmedAware, ITwoTriggerDevice, IEntryDoor
    {
        int DetectorProfile1 { get; set; }
    }
}
