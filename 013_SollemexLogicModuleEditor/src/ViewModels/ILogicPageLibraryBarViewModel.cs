/*
 * Describes the node library sidebar: three template collection views, a selected tab index and a
 * version filter that can be overridden for each node type.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.ComponentModel;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Models;

    public interface ILogicPageLibraryBarViewModel : INotifyPropertyChanged
    {
        ICollectionView ActionTemplates { get; }

        ILogicApplicationEntryPoint ApplicationEntryPoint { get; }

        ICollectionView BasicModuleTemplates { get; }

        ICollectionView EventTemplates { get; }

        int SelectedTabIndex { get; set; }

        /// <summary>
        /// Takes a callback instead of returning a Task.
        /// </summary>
        void ExecuteWhenControllerIsDone(System.Action action);

        void ResetManualVersionFilter(string nodeType);

        /// <summary>
        /// The manual override is keyed by a node type string; VersionFilter is the predicate
        /// applied to each node metadata model.
        /// </summary>
        void SetManualVersionFilter(string nodeType, string version);

        bool VersionFilter(INodeMetadataModel node);
    }
}
