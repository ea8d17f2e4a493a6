/*
 * Tile view model that opens the project scope view for the current project. It watches the
 * IsEnabled property of every tile passed in and recomputes IsFinished each time one of them
 * changes. IsFinished is true when any tile other than this one is enabled. The value is computed
 * once in the constructor and again on each change notice. The tile itself is always enabled and
 * has no model.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Navigation;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts.Properties;
using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class ProjectScopeTileViewModel : NotificationObject, ITileViewModel
    {
        private readonly IEnumerable<ITileViewModel> allTiles;
        private readonly ICurrentProjectProvider projectProvider;
        /// <summary>
        /// Holds the observers for the life of this view model so that the IsEnabled subscriptions
        /// stay registered.
        /// </summary>
        private readonly IList<PropertyObserver<INotifyPropertyChanged>> propertyChangedObserverList = new List<PropertyObserver<INotifyPropertyChanged>>();
        private bool isFinished;
        private INavigationRequestPerformer navigationRequestPerformer;

        public ProjectScopeTileViewModel(
            IEnumerable<ITileViewModel> projectTiles,
            IPropertyObserverFactory propertyObserverFactory,
            INavigationRequestPerformer navigationRequestPerformer,
            ICurrentProjectProvider projectProvider)
        {
            this.allTiles = projectTiles;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.projectProvider = projectProvider;

            // Adds one observer per tile, each of which recomputes the flag whenever that tile's
            // IsEnabled changes.
            foreach (ITileViewModel tile in projectTiles)
            {
                this.propertyChangedObserverList.Add(
                    propertyObserverFactory.Create<INotifyPropertyChanged>(
                        tile,
                        "IsEnabled",
                        ignore => this.SetIsFinishedFlagFromAllTiles()));
            }

            // Sets the starting value, because the observers fire only on later changes.
            this.SetIsFinishedFlagFromAllTiles();
        }

        public ICommand OpenCommand
        {
            get { return new RelayCommand(ignored => this.ShowProjectScope()); }
        }

        public bool IsFinished
        {
            get { return this.isFinished; }
        }

        /// <summary>
        /// This tile is backed by no service object.
        /// </summary>
        public IServiceObject Model
        {
            get { return null; }
        }

        public string MenuOpenString
        {
            get { return Resources.MenuOpenString; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Enumerates allTiles again on every call, so a lazily built sequence is evaluated each
        /// time. With an empty sequence, or one holding only this tile, the result is false.
        /// </summary>
        private void SetIsFinishedFlagFromAllTiles()
        {
            bool hasAvailableTiles = false;

            foreach (ITileViewModel tile in this.allTiles)
            {
                // Skips this tile, whose IsEnabled is always true and would otherwise always
                // count. For example, with [this, A disabled, B enabled] the loop stops at B and
                // the result is true.
                if (tile != this && tile.IsEnabled)
                {
                    hasAvailableTiles = true;
                    break;
                }
            }

            this.isFinished = hasAvailableTiles;

            // Raised after every recompute, even when the value is unchanged.
            this.RaisePropertyChanged(() => this.IsFinished);
        }

        private void ShowProjectScope()
        {
            // Reads the current project id when the command runs, not when the tile was built.
            this.navigationRequestPerformer.PerformNavigation(
                "ProjectScopeMain", 
                "MiddleRegion", 
                this.projectProvider.GetCurrentProjectId());
        }
    }
}
