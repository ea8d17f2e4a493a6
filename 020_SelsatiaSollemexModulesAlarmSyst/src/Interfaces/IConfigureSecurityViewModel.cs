/*
 * Selectable view model that lists security area view models and tracks the selected one.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Core.Contracts.Navigation;
    using Universal.Collections;

    public interface IConfigureSecurityViewModel : ISelectable
    {
        ISecurityAreaViewModel SelectedItem { get; set; }

        IObservableCollection<ISecurityAreaViewModel> SecurityAreas { get; }
    }
}
