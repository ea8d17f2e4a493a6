/*
 * Describes the view model behind one logic page diagram. It wraps a Mindscape Diagram, supports
 * dragging out of the diagram and Prism navigation, raises property changes and is disposable.
 * Serialized entities are checked with CanDrop before ExecuteDrop places them at a point. Edits
 * are recorded through SaveChanges with a DiagramAction, or through SaveChangesWithoutUndo. It
 * also exposes simulation, library and settings members, converter creation and deletion, and
 * navigation commands.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Autofac;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.Models;
    using Mindscape.WpfDiagramming;
    using Prism.Regions;

    public interface ILogicDiagramViewModel : IDiagramDragSupport, INavigationAware, INotifyPropertyChanged, IDisposable
    {
        event EventHandler RefreshSelection;

        bool IsSidebarExpanded { get; }

        Diagram Diagram { get; }

        bool IsSimulationRunning { get; }

        bool IsGridLinesEnabled { get; set; }

        string Name { get; set; }

        ICommand RenameLogicPagesCommand { get; }

        ILogicSimulationViewModel SimulationViewModel { get; }

        Prism.Commands.DelegateCommand RefocusSelectedNodeCommand { get; }

        ILifetimeScope LifetimeScope { get; }

        object SelectedItem { get; set; }

        ILogicPageLibraryBarViewModel LibraryViewModel { get; }

        IViewSettingsRepository ViewSettingsRepository { get; }

        IDataPointFactory DataPointFactory { get; }

        bool IsLeftPaneExpanded { get; set; }

        ICommand NavigateToSelsatiaAppShop { get; }
        ICommand GoToLicenseManagementCommand { get; }

        /// <summary>
        /// Returns WPF DragDropEffects, so the result maps directly onto drag feedback.
        /// </summary>
        DragDropEffects CanDrop(IEnumerable<ISerializedEntity> value);

        void CreateConverter(LogicPortViewModel port, INodeMetadataModel nodeMetadataModel, ILogicNodeViewModel lastConverterElement);

        void DeleteConverter(ILogicNodeViewModel logicNodeViewModel);

        /// <summary>
        /// ExecuteDrop returns a Task, so callers should await it before relying on the dropped
        /// items.
        /// </summary>
        Task ExecuteDrop(IEnumerable<ISerializedEntity> selectionTransferObjects, Point location);

        /// <summary>
        /// localizationElement is a params array, so a call may pass zero or more elements after
        /// the action.
        /// </summary>
        void SaveChanges(DiagramAction action, params LocalizationElement[] localizationElement);

        void NavigateToDataPointView(IIdObject dataPointToSelect);

        void ShowError(string message);

        void SaveChangesWithoutUndo();
    }
}
