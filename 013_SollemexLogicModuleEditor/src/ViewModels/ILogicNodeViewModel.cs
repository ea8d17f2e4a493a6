/*
 * Describes the view model of one node on a diagram. It links its INodeModel, its metadata view
 * model and its owning diagram view model, and it presents ports as four collection views. It
 * tracks selection, dirtiness, licensing and visual state. Connection dragging starts from a port
 * with a CancellationToken and can be cancelled. Size and visibility are recomputed either for one
 * port or for the whole node.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using Sollemex.LogicModule.Editor.Models;
    using Mindscape.WpfDiagramming;
    using Mindscape.WpfDiagramming.Foundation;
    using Sollemex.LogicModule.Editor.Contracts.Internal;
    using Prism.Commands;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Engine;

    public interface ILogicNodeViewModel : ILogicNode, IDisposable, INotifyPropertyChanged, IDiagramNode
    {
        ILogicDiagramViewModel Diagram { get; set; }

        string LicenseHint { get; set; }

        string MedalIconSelsatiaColorName { get; set; }

        bool IsLicensed { get; set; }

        bool IsMedalIconVisible { get; }

        bool IgnoreUpdates { get; set; }

        bool IsDirty { get; set; }

        bool IsExecutedNext { get; set; }

        bool IsNameFocused { get; set; }

        bool IsSelected { get; set; }

        ILogicApplicationEntryPoint LogicApplicationEntryPoint { get; }

        INodeModel Model { get; set; }

        System.ComponentModel.ICollectionView NodeInputs { get; }

        System.ComponentModel.ICollectionView NodeOutputs { get; }

        INodeMetadataViewModel NodeMetadata { get; set; }

        string PortName { get; set; }

        System.ComponentModel.ICollectionView PropertyInputs { get; }

        System.ComponentModel.ICollectionView PropertyOutputs { get; }

        DelegateCommand RenameCommand { get; }

        /// <summary>
        /// SimulationNodeFacade is a settable INodeFacade kept on the view model, separate from the
        /// model's NodeRuntime.
        /// </summary>
        INodeFacade SimulationNodeFacade { get; set; }

        ElementState State { get; set; }

        string LicenseType { get; }

        /// <summary>
        /// Besides CancelDragConnection, the token lets the caller end a drag from outside.
        /// </summary>
        void StartDragConnection(LogicPortViewModel startPort, CancellationToken ct);

        void CancelDragConnection();

        void UpdateSize(LogicPortViewModel port);

        void UpdateSize();

        void UpdateVisibility(LogicPortViewModel logicPortViewModel);
    }
}
