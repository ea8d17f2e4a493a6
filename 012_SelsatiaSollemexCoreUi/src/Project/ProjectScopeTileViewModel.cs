/*
 * View model for the project scope tile. It marks itself finished as soon as any other tile in the
 * given set is enabled. It observes each tile's IsEnabled property and recomputes that flag on
 * every change. Its open command navigates the "MiddleRegion" to "ProjectScopeMain" for the
 * current project. Several display members return fixed values: empty text, a null brush, a null
 * model, and IsEnabled true.
 */
namespace Selsatia.Sollemex.Core.Ui.Project
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Media;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Prism.Mvvm;
    using Resources;

    /// <summary>
    /// View model fo one tile on full screen view
    /// </summary>
    public class ProjectScopeTileViewModel : BindableBase, ITileViewModel
    {
        /// <summary>
        /// Snapshot of the tiles passed in; tiles added to the source later are neither observed
        /// nor counted.
        /// </summary>
        private readonly IEnumerable<ITileViewModel> allTiles;
        private readonly ICurrentProjectProvider projectProvider;
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        /// <summary>
        /// Holds the observers created in the constructor so they stay referenced for the tile's
        /// lifetime.
        /// </summary>
        private readonly IList<PropertyObserver<INotifyPropertyChanged>>
          propertyChangedObserverList = new List<PropertyObserver<INotifyPropertyChanged>>();


        public ProjectScopeTileViewModel(
            IEnumerable<ITileViewModel> projectTiles,
            IPropertyObserverFactory propertyObserverFactory,
            INavigationRequestPerformer navigationRequestPerformer,
            ICurrentProjectProvider projectProvider)
        {
            // ToArray enumerates the source once, so both the observer loop and every later
            // recomputation use the same tiles.
            this.allTiles = projectTiles.ToArray();

            this.navigationRequestPerformer = navigationRequestPerformer;

            this.projectProvider = projectProvider;

            // set open command
            this.OpenCommand = new RelayCommand(ignored => this.ShowProjectScope(), true);

            foreach (var projectTile in this.allTiles)
            {
                // This tile is observed too if it is in the set, but its own state is skipped when
                // the flag is computed.
                this.propertyChangedObserverList.Add(propertyObserverFactory.Create<INotifyPropertyChanged>(projectTile, "IsEnabled", ignore => this.SetIsFinishedFlagFromAllTiles()));
            }

            // set IsFinish init value
            this.SetIsFinishedFlagFromAllTiles();
        }

        public ICommand OpenCommand { get; }

        public string Loading { get; } = Resources.Loading;

        public string TileName { get; } = string.Empty;

        public bool IsFinished { get; private set; }

        public string TileDescription => string.Empty;

        public Brush TileImageBrush => null;

        public IApplicationSettingsModel Model => null;

        /// <inheritdoc />
        public string MenuOpenString => Resources.MenuOpenString;

        /// <inheritdoc />
        public bool IsEnabled => true;

        /// <summary>
        /// The position among the tiles comes from the shared tile definition under the
        /// "ProjectScope" key.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("ProjectScope");

        public string IconResourceKey => "SelsatiaIconGeneralProjectScope";

        /// <summary>
        /// Set result of predicate to IsFinished from all tiles excluding this
        /// </summary>
        private void SetIsFinishedFlagFromAllTiles()
        {
            // For the tiles [this, A disabled, B enabled] the loop stops at B and the result is
            // true; if only this tile is present, the result is false. This tile's own IsEnabled
            // is always true, so counting it would always finish the tile.
            var isFinished = false;

            foreach (var tile in this.allTiles)
            {
                if (tile != this && tile.IsEnabled)
                {
                    isFinished = true;
                    break;
                }
            }

            this.IsFinished = isFinished;
            // Notifies on every recomputation, even when the value has not changed.
            this.RaisePropertyChanged(() => this.IsFinished, this.RaisePropertyChanged);
        }

        /// <summary>
        /// show project scope view
        /// </summary>
        private void ShowProjectScope()
        {
            // The project id is read at click time, so navigation targets whichever project is
            // current then.
            this.navigationRequestPerformer.PerformNavigation(
                "ProjectScopeMain",
                "MiddleRegion",
                this.projectProvider.GetCurrentProjectId(),
                false);
        }
    }
}
