using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    /// <summary>
    /// The camera motion detector channel carries two detector profiles, unlike the plain motion
    /// detector.
    /// </summary>
    public interface IMotionDetectorCamWirelessChannelModel : IChannelModel, IChannelSimpleModel, IEntityModel, IObservableServiceObject, IServiceObject, System.ComponentModel.INotifyPropertyChanged, IGdsObject, IGdsParameterSet, IStayArmedAware
    {
        int DetectorProfile1 { get; set; }
        
        int DetectorProfile2 { get; set; }
    }
}
