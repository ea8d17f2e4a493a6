/*
 * Entity model contract that adds a read/write IsActive flag to the named, observable members.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IApplicationSettingsModel : IEntityModel, IServiceObject, INotifyPropertyChanged, INamedEntity
    {
        bool IsActive { get; set; }
    }
}
