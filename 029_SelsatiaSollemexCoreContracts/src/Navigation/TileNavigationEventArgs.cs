using System;

namespace Selsatia.Sollemex.Core.Contracts.Navigation {
    public class TileNavigationEventArgs : EventArgs {
        /// <summary>
        /// Protected, so only derived argument types can be created; both values are fixed after
        /// construction.
        /// </summary>
        protected TileNavigationEventArgs(IViewModel navigationTarget,
            IViewModel parent) {
            NavigationTarget = navigationTarget;
            Parent = parent;
        }

        /// <summary>
        /// Returns null or some Sollemex destination ViewModel 
        /// </summary>
        public IViewModel NavigationTarget { get; private set; }

        /// <summary>
        /// Although only example is an EstablishmentViewModel, this is for cases where a Parent is required. 
        /// For example buildings. A building node may wish to navigate to a level with a specific ID. The only
        /// way to track this is to pass in the context as well. The LevelViewModel will test for BuildingViewModel
        /// if it is passed in, since the LevelViewModel instance does not store the BuildingViewModel instance.
        /// </summary>
        public IViewModel Parent { get; private set; }
    }
}
