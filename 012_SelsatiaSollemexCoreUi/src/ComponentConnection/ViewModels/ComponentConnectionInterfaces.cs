/*
 * Contracts for the dialog that connects source items to destination items. A context holds the
 * entry point and a pre-selected item, set by separate calls. The container view model exposes
 * source and destination trees with their selections, a detail view model for editing names and
 * parameters, and a rename command. A factory builds source items from a model and tree level, and
 * destination items also from the selected source model.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Items;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public interface IComponentConnectionContext
    {
        IServiceObject EntryPointModel { get; }

        IServiceObject PreSelection { get; }

        /// <summary>
        /// SetContext and SetPreSelection are separate, so the entry point and the pre-selection
        /// can be changed independently.
        /// </summary>
        void SetContext(IServiceObject entryPoint);

        void SetPreSelection(IServiceObject selectItem);
    }

    public interface IConnectionContainerViewModel
    {
        SelsatiaObservableCollection<IConnectionItemViewModel> SourceItems { get; }

        IConnectionSourceItemViewModel SelectedSource { get; set; }

        SelsatiaObservableCollection<IConnectionItemViewModel> DestinationItems { get; }

        IConnectionDestinationItemViewModel SelectedDestination { get; set; }

        IConnectionDetailViewModel DetailsViewModel { get; }

        bool DestinationHintVisibility { get; }

        ICommand RenameCommand { get; }
    }

    public interface IConnectionDestinationItemViewModel : IConnectionItemViewModel, INotifyPropertyChanged
    {
        SelsatiaObservableCollection<IConnectionDestinationItemViewModel> ChildItems { get; }

        bool IsCheckable { get; }

        bool IsChecked { get; set; }
    }

    /// <summary>
    /// A destination item standing for a component.
    /// </summary>
    public interface IConnectionDestinationComponentViewModel : IConnectionDestinationItemViewModel
    {
    }

    /// <summary>
    /// A destination item standing for a subcomponent.
    /// </summary>
    public interface IConnectionDestinationSubComponentViewModel : IConnectionDestinationItemViewModel
    {
    }

    /// <summary>
    /// A destination item standing for a channel.
    /// </summary>
    public interface IConnectionDestinationChannelViewModel : IConnectionDestinationItemViewModel
    {
    }

    public interface IConnectionDetailViewModel
    {
        IParameterHostBaseModel Model { get; }

        /// <summary>
        /// Entity name and logical name each have their own save command alongside their settable
        /// text.
        /// </summary>
        ICommand SaveEntityNameCommand { get; }

        ICommand SaveLogicalNameCommand { get; }

        string EntityName { get; set; }

        string LogicalName { get; set; }

        IEnumerable<IParameterViewModel> ParameterList { get; }
    }

    /// <summary>
    /// Shared by source and destination items, and both item trees hold their children in a
    /// SelsatiaObservableCollection of their own item type.
    /// </summary>
    public interface IConnectionItemViewModel : ITreeViewItem
    {
        string DisplayName { get; }

        string ProductName { get; }

        DrawingBrush Icon { get; }

        bool ExpanderVisibility { get; }

        bool BusAddressVisibility { get; }

        int TreeLevel { get; }

        string DescriptionProductName { get; }

        string DescriptionLocation { get; }

        IServiceObject Model { get; }

        IEnumerable<string> LocationNames { get; }

        string ComponentLocation { get; }

        string BusAddressInfo { get; }

        string SortValue { get; }

        bool IsNameEditable { get; }

        ICommand RenameCommand { get; }

        /// <summary>
        /// The level parameter defaults to Error, so a call with only a message reports it at that
        /// level.
        /// </summary>
        void SetTopMessage(string message, InfoMessageEventLevel errorAvailable = InfoMessageEventLevel.Error);
    }

    public interface IConnectionItemViewModelFactory
    {
        IConnectionSourceItemViewModel CreateSource(IServiceObject model, int treeLevel);

        /// <summary>
        /// Destination items are built relative to the selected source, whose model is passed
        /// along.
        /// </summary>
        IConnectionDestinationItemViewModel CreateDestination(IServiceObject model, IServiceObject selectedSourceModel, int treeLevel);
    }

    public interface IConnectionSourceItemViewModel : IConnectionItemViewModel
    {
        SelsatiaObservableCollection<IConnectionSourceItemViewModel> ChildItems { get; }

        /// <summary>
        /// Only source items expose ConnectionCount, while destination items carry IsCheckable and
        /// IsChecked instead.
        /// </summary>
        int ConnectionCount { get; }
    }
}
