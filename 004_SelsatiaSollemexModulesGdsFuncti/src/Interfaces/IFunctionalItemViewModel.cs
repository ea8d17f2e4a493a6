/*
 * Describes one node of a tree of functional items for the UI: a name and display name, add and
 * delete commands, the text for the add command, a focus and selection buffer, a selection flag
 * and a call that refreshes the detail view.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using System.Windows.Input;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChannelFactory;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DeviceFactory;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces;

    public interface IFunctionalItemViewModel
    {
        ICommandMessageDecorator AddCommand { get; }

        /// <summary>
        /// Children are of the same interface, so items nest to any depth.
        /// </summary>
        IObservableCollection<IFunctionalItemViewModel> Children { get; }

        string Name { get; }

        string DisplayName { get; }

        ICommand DeleteCommand { get; }

        IFocusSelectionBuffer FocusAndSelectionTrigger { get; }
		
        string AddCommandString { get; }

        /// <summary>
        /// This is the only settable member, so selection can be written from outside the item.
        /// </summary>
        bool IsTreeItemSelected { get; set; }

        void UpdateDetailView();
    }
}
