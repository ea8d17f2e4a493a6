/*
 * A base view model contract with a settable name and navigation step id, plus property change
 * notification.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
    public interface IViewModelBase : INotifyPropertyChanged
    {
        string Name { get; set; }
        string NavigationStepId { get; set; }
    }
}
