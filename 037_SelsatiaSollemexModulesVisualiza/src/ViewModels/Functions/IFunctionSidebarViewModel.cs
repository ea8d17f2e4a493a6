using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Ui.User.Visualization;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    /// <summary>
    /// This model represents the sidebar which is shown beside the editing window when a function tile is selected. It enables the editor to rename the function etc.
    /// </summary>
    public interface IFunctionSidebarViewModel : IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets/Sets the name of the function.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets/Sets the logical name of the function.
        /// </summary>
        string LogicalName { get; set; }

        /// <summary>
        /// Gets/sets the currently selected visualization type of the function (main control)
        /// </summary>
        IVisualizationElement SelectedVisualizationElement { get; set; }

        /// <summary>
        /// Gets the type name of the visualization element.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets all possible visualization elements for the current function.
        /// </summary>
        ICollection<IVisualizationElement> VisualizationElements { get; }

        /// <summary>
        /// Gets the command to save the name change.
        /// </summary>
        ICommand SaveNameCommand { get; }

        /// <summary>
        /// Gets the command to save the logical name change.
        /// </summary>
        ICommand SaveLogicalNameCommand { get; }

        /// <summary>
        /// Gets the command to save the visualization type change.
        /// </summary>
        ICommand SaveVisualizationTypeCommand { get; }

        ICommand SaveTradeCommand { get; }

        /// <summary>
        /// Gets the command to switch to the user management module.
        /// </summary>
        ICommand GoToUserManagementCommand { get; }


        /// <summary>
        /// The function being edited; the name, trade and channel settings in this sidebar refer to
        /// it.
        /// </summary>
        IFunctionModel Model { get; }

        /// <summary>
        /// Gets/sets the currently selected trade for the function.
        /// </summary>
        ITradeDisplayViewModel SelectedTrade { get; set; }

        /// <summary>
        /// Gets all possible trades for the current function.
        /// </summary>
        IEnumerable<ITradeDisplayViewModel> AvailableTrades { get; }                                              
        
        /// <summary>
        /// Gets the dictionary of dataPointViews, containing their name and a viewmodel.
        /// </summary>
        IDictionary<int, IDatapointviewViewModel> DatapointViewCollection { get; }

        /// <summary>
        /// Gets/sets the category of the function.
        /// </summary>
        string Category { get; set; }

        /// <summary>
        /// Gets the command to select and assigne a different channel to this function.
        /// </summary>
        ICommand ChangeChannelCommand { get; }

        /// <summary>
        /// The header for the part of the UI where the assigned channel is displayed.
        /// </summary>
        string ChannelAssignmentHeader { get; }

        /// <summary>
        /// Gets/sets the selected channel assignment.
        /// This is a dummy method as real channel assignment is done via a command.
        /// </summary>
        IChannelAssignmentViewModel SelectedChannel { get; set; }

        /// <summary>
        /// Gets all channels which can be assigned via the editing window.
        /// </summary>
        IObservableCollection<IChannelAssignmentViewModel> Channels { get; }

        /// <summary>
        /// Gets if the current function can be manually assigned, thus has a datapoint.
        /// </summary>
        bool IsDataPointAssignment { get; }

        /// <summary>
        /// Gets if manual assignment of a channel is enabled.
        /// </summary>
        bool IsChannelAssignment { get; }

        /// <summary>
        /// Gets if the current functon is assigned in NOT Auto mode.
        /// </summary>
        bool IsNotAutoAssignment { get; }

        /// <summary>
        /// Gets a view model used to switch visibility for functions.
        /// </summary>
        IFunctionUsersListViewModel VisibilityViewModel { get; }


        /// <summary>
        /// Identifies functions of the security kind.
        /// </summary>
        bool IsSecurityFunction { get; }

		/// <summary>
		/// These flags decide which sections of the sidebar are shown or filtered.
		/// </summary>
		bool ShowParameters { get; }
		bool FilterSyriTroDataAssignment { get; }
		bool FilterSyriTroProperties { get; }

        string SideBarHelpPath { get; }
        /// <summary>
        /// Tells whether SideBarHelpPath has help to show.
        /// </summary>
        bool HasSideBarHelp { get; }
    }
}
