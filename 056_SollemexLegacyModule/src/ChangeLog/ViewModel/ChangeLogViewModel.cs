namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Interfaces.ViewModel;
    using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>
    ///     Represents a ViewModel for the changelog listview of the current project.
    /// </summary>
    public class ChangeLogViewModel : IChangeLogViewModel
    {
        /// <summary>
        /// The change logs
        /// </summary>
        private readonly IEnumerable<IViewModel> changeLogs;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLogViewModel"/> class.
        /// </summary>
        /// <param name="changeLogModelCollectionProvider">The provider for the current changelog items.</param>
        /// <param name="changeLogItemViewModelCollectionFactory">The changeLog item view model collection factory.</param>
        public ChangeLogViewModel(IChangeLogModelCollectionProvider changeLogModelCollectionProvider, IChangeLogItemViewModelCollectionFactory changeLogItemViewModelCollectionFactory)
        {
            // The collection is built once here. Later changes reach it through the observer the
            // factory attaches, not by building it again.
            this.changeLogs = changeLogItemViewModelCollectionFactory.Create(changeLogModelCollectionProvider.GetChangeLogCollection());

            this.View = CreateChangeLogFilterAndGrouping();
        }

        /// <summary>
        ///     Gets the collection view of the changelog items.
        /// </summary>
        public ICollectionView View { get; private set; }

        /// <summary>
        /// Gets the help chapter.
        /// </summary>
        public string HelpChapter
        {
            get
            {
                return @"main/Projects/ProjectMainview.htm#ChangeLogMain";
            }
        }
        
        /// <summary>
        ///     Gets the changelog items.
        /// </summary>
        public IEnumerable<IViewModel> ChangeLogs
        {
            get
            {
                return this.changeLogs;
            }
        }
        
        /// <summary>
        ///     Gets the ListCollectionView of item changes.
        /// </summary>
        /// <returns>The ListCollectionView of item changes.</returns>
        private ListCollectionView GetListCollectionViewChangelog()
        {
            // The cast assumes the default view is a ListCollectionView, which WPF supplies for
            // IList sources, and any other view type throws InvalidCastException. GetDefaultView
            // returns the view shared by every binding to this same collection, so the grouping
            // and sorting set below also apply to those bindings.
            return (ListCollectionView)CollectionViewSource.GetDefaultView(this.changeLogs);
        }
        
        /// <summary>
        ///     Creates the change log filter and grouping.
        /// </summary>
        /// <returns>A listCollectionView</returns>
        private ICollectionView CreateChangeLogFilterAndGrouping()
        
        {
            var changelogView = this.GetListCollectionViewChangelog();
            
            if (changelogView.GroupDescriptions == null || changelogView.SortDescriptions == null)
            {
                throw new System.Exception("ChangeLogs view does not support GroupDescription or SortDescription!");
            }

            //// Grouping
            changelogView.GroupDescriptions.Clear();
            // Items are grouped by equal ChangeLogTimestamp values. The property is named by
            // string, so renaming it on the item view models breaks the grouping without any
            // error.
            changelogView.GroupDescriptions.Add(new PropertyGroupDescription("ChangeLogTimestamp"));
            // The shared view is cleared before sorting is set, so descriptions do not pile up if
            // it is configured again. Items are sorted ascending by ChangeLogOrder, which is also
            // bound by name.
            changelogView.SortDescriptions.Clear();
            changelogView.SortDescriptions.Add(new SortDescription("ChangeLogOrder", ListSortDirection.Ascending));

            return changelogView;
        }
    }
}
