/*
 * Quick-navigation tile for remote access. It takes the current project once, at construction, and
 * keeps IsEnabled in step with that project's IsRemoteAccessActive through a property observer
 * held in WeakEventListenerCollection. OpenCommand sends navigation to the remote access view.
 * Dispose releases the observer.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using JetBrains.Annotations;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.RemoteAccess.ViewModel
{
    /// <summary>
    /// Represents the Quick Navigation tile for the remote access.
    /// </summary>
    public class RemoteAccessTileViewModel : BindableBase, IWeakEventListenerHost, IDisposable, IRemoteAccessTileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();
        private readonly IProjectModel projectModel;

        /// <summary>
        /// Each instance looks up its position among the tiles by the "RemoteAccess" key when it is
        /// created.
        /// </summary>
        public int SortIndex { get; } = TileviewDefinition.GetSortindex("RemoteAccess");

        public RemoteAccessTileViewModel(ICurrentProjectProvider projectProvider, INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            // The project is fetched only here, so the tile keeps observing the project that was
            // open when it was created.
            projectModel = projectProvider.GetCurrentOpenedProject();
            this.OpenCommand = new RelayCommand((param) => NavigateToRemoteAccessTileView());
            // Only IsRemoteAccessActive is observed. Changes to SyriTro or to the feature toggle
            // raise no IsEnabled notification.
            PropertyObserverFactory.CreateStatic<IProjectModel>(projectModel, () => projectModel.IsRemoteAccessActive, m =>
            {
                this.RaisePropertyChanged(() => this.IsEnabled);
            }).Register(this);
        }

        public bool NavigationlessItem => false;
        public string MenuOpenString => Resources.Resources.MenuOpenString;

        #region ITileViewModel
        /// <summary>
        /// True only when remote access is active and either SyriTro is false or the
        /// "EnableSdaForGone" toggle is on. For example, SyriTro true with the toggle off gives
        /// false whatever the remote access state.
        /// </summary>
        [UsedImplicitly]
        public bool IsEnabled => (!this.projectModel.SyriTro || FeatureToggle.Instance["EnableSdaForGone"]) && this.projectModel.IsRemoteAccessActive;

        public ICommand OpenCommand { get; }

        public bool IsFinished => true;

        public string TileName => Sollemex.Resources.Resources.RemoteAccess;

        public string TileDescription { get; }

        public string Loading => Sollemex.Resources.Resources.Loading;

        public string IconResourceKey => "SelsatiaIconSDAIcon";

        public string ItemKey => "QuickNavigationRA";
        #endregion

        public void Dispose()
        {
            // Disposes and removes the registered observer, so the project no longer triggers
            // notifications on this tile.
            WeakEventListenerCollection.DisposeItemsAndClear();
        }

        private void NavigateToRemoteAccessTileView()
        {
            // The command parameter is ignored. Navigation always targets RemoteAccessView in
            // "MiddleRegion".
            navigationRequestPerformer.PerformNavigationWithParameters(ViewNames.RemoteAccessView, "MiddleRegion");
        }
    }
}
