/*
 * Gives the view the updates list, a new-updates flag and three commands. The list is the
 * service's own collection, and the flag mirrors the release file provider. The commands hand
 * their work to the view controller or the provider. Showing the available updates resets the
 * provider and is guarded by IsUpdateWindowOpen, so the window is not opened again while that flag
 * is set.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Ui.Releases
{
    public class ReleasedUpdatesViewModel : BindableBase, IReleasedUpdatesViewModel, IWeakEventListenerHost
    {
        private readonly IReleasedUpdatesService releasedUpdatesService;
        private readonly IViewController viewController;
        private readonly IOnlineReleaseFileProvider onlineReleaseFileProvider;
        private bool isUpdateWindowOpen;

        #region implementation of IWeakEventListenerHost

        public WeakEventListenerCollection WeakEventListenerCollection { get; }
        #endregion

        #region Constructors
        public ReleasedUpdatesViewModel(IReleasedUpdatesService releasedUpdatesService,
                                        IViewController viewController,
                                        IOnlineReleaseFileProvider onlineReleaseFileProvider)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.releasedUpdatesService = releasedUpdatesService;
            this.viewController = viewController;
            this.onlineReleaseFileProvider = onlineReleaseFileProvider;

            this.ShowReleasedUpdatesCommand = new RelayCommand(o => this.DispatchShowAvailableUpdates());
            this.SearchForUpdatesCommand = new RelayCommand(o => this.SearchForUpdates());
            this.NavigateToActionCenterCommand = new RelayCommand(o => this.NavigateToActionCenter());
            // HasNewUpdates has no backing field, so this observer raises its change notification
            // whenever the provider's NewReleasesAvailable changes.
            PropertyObserverFactory
                .CreateStatic(this.onlineReleaseFileProvider,
                    () => this.onlineReleaseFileProvider.NewReleasesAvailable,
                    provider => this.RaisePropertyChanged(() => this.HasNewUpdates, this.RaisePropertyChanged)).Register(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the service's collection itself, so the view sees entries as soon as the service
        /// adds or removes them.
        /// </summary>
        public IObservableCollection<IReleasedUpdateItemViewModel> Updates => this.releasedUpdatesService.Updates;

        public RelayCommand ShowReleasedUpdatesCommand { get; }
        public RelayCommand SearchForUpdatesCommand { get; }

        public RelayCommand NavigateToActionCenterCommand { get; }

        public bool HasNewUpdates => this.onlineReleaseFileProvider.NewReleasesAvailable;

        public bool IsUpdateWindowOpen
        {
            get { return this.isUpdateWindowOpen; }
            set
            {
                this.isUpdateWindowOpen = value;
                this.RaisePropertyChanged(nameof(IsUpdateWindowOpen));
            }
        }

        public string Title => Resources.Resources.AvailableUpdates;

        #endregion

        #region Methods

        #region Commands

        private void NavigateToActionCenter()
        {
            this.viewController.ShowFirmwareUpdate();
        }

        private void DispatchShowAvailableUpdates()
        {
            // Once the flag is true this command does nothing. Only the setter of
            // IsUpdateWindowOpen can clear it.
            if (!this.IsUpdateWindowOpen)
            {
                onlineReleaseFileProvider.Reset();
                this.RaisePropertyChanged(() => this.IsUpdateWindowOpen, this.RaisePropertyChanged);
                // The window opens later through the dispatcher, but the flag is set right after
                // queuing. A second click before the dispatcher runs is therefore already ignored.
                Dispatch.Action(() => this.viewController.ShowAvailableUpdates(), DispatcherPriority.Normal);
                this.IsUpdateWindowOpen = true;
            }
        }

        private void SearchForUpdates()
        {
            // Any change to NewReleasesAvailable that follows reaches the view through the
            // observer set up in the constructor.
            this.onlineReleaseFileProvider.UpdateAsync();
        }
        #endregion
        #endregion
    }
}
