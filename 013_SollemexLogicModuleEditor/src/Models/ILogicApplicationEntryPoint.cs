/*
 * Gathers the shared parts of a logic application in one place: the observable page collection,
 * collection URIs, the tag controller, the repository, data point and node runtime factories, and
 * the project id.
 */
namespace Sollemex.LogicModule.Editor.Models
{
    using System;
    using Sollemex.LogicModule.Editor.Controller;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Sollemex.LogicModule.Editor.Engine;
    using Selsatia.Sollemex.Universal.Collections;

    public interface ILogicApplicationEntryPoint
    {
        string ConnectionCollectionUri { get; set; }

        IObservableCollection<LogicPageModel> LogicPages { get; }

        /// <summary>
        /// The node library controller is wrapped in Lazy, so callers read Value to obtain it.
        /// </summary>
        Lazy<INodeLibraryController> NodeLibraryController { get; }

        IEditorNodeRuntimeFactory NodeRuntimeFactory { get; }

        string NodesCollectionUri { get; set; }

        ILogicPageTagController PageTagController { get; }

        IIdObject ProjectId { get; }

        IRepositoryFactory RepositoryFactory { get; }

        /// <summary>
        /// Unlike the other members, this property is typed as the concrete DataPointFactory rather
        /// than as an interface.
        /// </summary>
        DataPointFactory DataPointFactory { get; }

    }
}
