/*
 * Bindable buffer for an id and an element name, each cleared on its own by its reset method.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IFocusSelectionBuffer : INotifyPropertyChanged
    {
        IIdObject Id { get; set; }
        string ElementName { get; set; }
        void ResetId();
        void ResetElementName();
    }
}
