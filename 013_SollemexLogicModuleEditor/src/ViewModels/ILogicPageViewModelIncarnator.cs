/*
 * Holds a view model of class type TViewModel and raises property changes; the out modifier makes
 * the interface covariant.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.ComponentModel;

    public interface ILogicPageViewModelIncarnator<out TViewModel> : INotifyPropertyChanged where TViewModel : class
    {
        TViewModel ViewModel { get; }
    }
}
