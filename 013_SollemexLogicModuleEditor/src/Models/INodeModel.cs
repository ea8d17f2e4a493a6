/*
 * Describes one logic node as an observable service object. It holds identity and placement fields
 * and refers to neighbouring and parent nodes by string, not by reference. It also carries a
 * runtime facade and separate designer and repository modification flags. It can copy state from
 * another node, build a NodeDescription for commissioning, and list its report inputs and outputs
 * as read-only lists.
 */
namespace Sollemex.LogicModule.Editor.Models
{
    using System.Collections.Generic;
    using System.Windows;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.LogicModule.Editor.Engine;

    public interface INodeModel : IObservableServiceObject
    {
        string FileContainerId { get; set; }

        string FullTypeName { get; set; }

        bool IsConverter { get; set; }

        Point Location { get; set; }

        string Name { get; set; }

        /// <summary>
        /// NextNode, PreviousNode and ParentNode hold strings, so following a link means looking up
        /// the node elsewhere.
        /// </summary>
        string NextNode { get; set; }

        INodeFacade NodeRuntime { get; set; }

        string ParentNode { get; set; }

        string PortName { get; set; }

        string PreviousNode { get; set; }

        string Version { get; set; }

        /// <summary>
        /// Designer changes and repository changes are tracked by two separate flags.
        /// </summary>
        bool IsDesignerModified { get; set; }

        bool IsRepositoryModified { get; set; }

        /// <summary>
        /// Use this type to manage state of node that should be defied if requires recalculation of type inference
        /// </summary>
        bool NeedsRecalculationOfTypeInference { get; set; }

        /// <summary>
        /// Copy receives the source node, a runtime factory and a preserveDatapoints flag that each
        /// caller sets per copy.
        /// </summary>
        void Copy(INodeModel duplicatedNode, IEditorNodeRuntimeFactory nodeRuntimeFactory, bool preserveDatapoints);

        global::LogicModule.Engine.Core.LogicPageModel.NodeDescription CreateNodeDescriptionForCommissioning();

        IReadOnlyList<IPortModel> GetReportInputs();

        IReadOnlyList<IPortModel> GetReportOutputs();
    }
}
