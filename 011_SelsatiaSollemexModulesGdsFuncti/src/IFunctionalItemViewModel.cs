/*
 * Contract for a node in a functional item tree. Children holds nodes of this same type, so trees
 * nest to any depth, and each node has add and delete commands, selection state and naming.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts
{
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;

    public interface IFunctionalItemViewModel
    {
        ICommandMessageDecorator AddCommand { get; }

        IObservableCollection<IFunctionalItemViewModel> Children { get; }

        IFocusSelectionBuffer FocusAndSelectionTrigger { get; }

        bool IsTreeItemSelected { get; set; }

        string Name { get; }

        string DisplayName { get; set; }

        ICommand DeleteCommand { get; }

        string AddCommandString { get; }

        bool CanAdd { get; }

        string AutomationId { get; }

        void UpdateDetailView();
    }
}
