/*
 * Entity model contract that adds a read/write SmartIndex used for ordering.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IOrderedModel : IEntityModel, IServiceObject, INotifyPropertyChanged, INamedEntity
    {
        string SmartIndex { get; set; }
    }
}
