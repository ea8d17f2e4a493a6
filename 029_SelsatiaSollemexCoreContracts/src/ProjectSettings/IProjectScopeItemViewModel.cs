/*
 * List item for one project scope entry, carrying activation state, grouping and sorting keys, and
 * a save into a given repository.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using System.Windows.Input;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IProjectScopeItemViewModel : IListItemViewModel
    {

        void SaveChanges(IRepository repository);

        ICommand SaveIsActiveCommand { get; }

        string ItemKey { get; }

        string GroupingHeader { get; }

        bool IsChangeAble { get; }

        bool IsSelectedDefault { get; }

        /// <summary>
        /// The only settable member here; every other property is read-only.
        /// </summary>
        bool IsActive { get; set; }

        bool IsAvailable { get; }

        int SortIndex { get; }

        int GroupingIndex { get; }

        void RefreshViewModelData();
    }
}
