using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;
using IQuickNavigationItemViewModel = Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels.IQuickNavigationItemViewModel;
using MenuStringResources = Selsatia.Sollemex.Resources.Resources;
  
namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Trades 
{
    public class TradeTileViewModel : BindableBase, ITradeTileViewModel, IQuickNavigationItemViewModel, IWeakEventListenerHost
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IApplicationSettingsModel model;

        /// <summary>Gets the tile description.</summary>
        /// <value>The tile description.</value>
        public string TileDescription { get; } = string.Empty;

        /// <summary>Gets the index of the sort.</summary>
        /// <value>The index of the sort.</value>
        public int SortIndex { get; } = TileviewDefinition.GetSortindex(tileType: "Trades");

        /// <summary>Initializes a new instance of the <see cref="TradeTileViewModel" /> class.</summary>
        /// <param name="navigationRequestPerformer">The navigation request performer.</param>
        /// <param name="applicationSettingsRepository">The application settings repository.</param>
        /// <param name="currentProjectProvider">The current project provider.</param>
        public TradeTileViewModel(INavigationRequestPerformer navigationRequestPerformer, IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository, ICurrentProjectProvider currentProjectProvider)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.currentProjectProvider = currentProjectProvider;
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            // The command is created with false as its second argument.
            this.OpenCommand = new RelayCommand(_ =>
                {
                    this.NavigateToTradeTileView();
                },
                false);

            // Settings are looked up by the key "VisualizationSettings"; a null result skips the
            // observer below.
            this.model = applicationSettingsRepository.GetApplicationSetting("VisualizationSettings");

            if (this.model != null)
            {
                // Whenever IsActive changes, IsEnabled is re-raised so bindings re-read it; the
                // registration is released in Dispose.
                PropertyObserverFactory.CreateStatic(this.model, () => this.model.IsActive, _ => this.RaisePropertyChanged(() => this.IsEnabled))
                       .Register(this);
            }
        }

        /// <summary>Gets value, whether this instance is a navigationless tile.</summary>
        /// <value>
        ///   <c>true</c> if this instance is a navigationless tile; otherwise, <c>false</c>.</value>
        public bool NavigationlessItem => false;

        /// <summary>Gets the menu open string.</summary>
        /// <value>The menu open string.</value>
        public string MenuOpenString => MenuStringResources.MenuOpenString;

        /// <summary>Gets the loading.</summary>
        /// <value>The loading.</value>
        public string Loading => MenuStringResources.Loading;

        /// <summary>Gets a value indicating whether this instance is enabled.</summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get
            {
                // model may be null when no setting is stored; the tile is then disabled.
                if (this.model != null && this.model.IsActive)
                {
                    // With no open project the null check below gives false, so the tile is
                    // enabled whenever visualization is active.
                    var openedProject = this.currentProjectProvider.GetCurrentOpenedProject();

                    // An open project with SyriTro set disables the tile even when
                    // visualization is active.
                    return !(openedProject?.SyriTro ?? false);
                }

                return false;
            }
        }

        /// <summary>Gets the open command.</summary>
        /// <value>The open command.</value>
        public ICommand OpenCommand { get; }

        public bool IsFinished => true;

        /// <summary>Gets the name of the tile.</summary>
        /// <value>The name of the tile.</value>
        public string TileName => Selsatia.Sollemex.Resources.Resources.TradeListView;

        /// <summary>Gets the icon resource key.</summary>
        /// <value>The icon resource key.</value>
        public string IconResourceKey => "SelsatiaIconBuildingStructureCraft";

        /// <summary>Gets the item key.</summary>
        /// <value>The item key.</value>
        public string ItemKey => "QuickNavigationTrades";

        /// <summary>Gets or sets the weak event listener collection.</summary>
        /// <value>The weak event listener collection.</value>
        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            // Releases the IsActive observer so the settings model no longer notifies this tile.
            this.WeakEventListenerCollection.DisposeItemsAndClear();
        }

        /// <summary>Navigates to trade tile view.</summary>
        private void NavigateToTradeTileView()
        {
            // Opens TradeListView in MiddleRegion with null and false for the remaining arguments.
            this.navigationRequestPerformer.PerformNavigationWithParameters("TradeListView", "MiddleRegion", null, false, null);
        }
    }
}
