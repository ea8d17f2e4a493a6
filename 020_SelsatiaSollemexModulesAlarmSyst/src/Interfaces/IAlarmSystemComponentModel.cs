/*
 * Contract for an alarm system component that joins component, entity, service, Gds and
 * change-notification interfaces and adds two settable integer detector profiles. The two aliases
 * bind IObservableServiceObject and IServiceObject to the Contracts types, whatever the other
 * imported namespaces hold.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IObservableServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IObservableServiceObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmSystemComponentModel : Selsatia.Sollemex.Core.Contracts.Components.IComponentModel, IEntityModel, IObservableServiceObject, IServiceObject, System.ComponentModel.INotifyPropertyChanged, IGdsObject
    {
        int DetectorProfile1 { get; set; }
        
        int DetectorProfile2 { get; set; }
    }
}
