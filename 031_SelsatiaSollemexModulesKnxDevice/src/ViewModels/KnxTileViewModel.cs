/*
 * Backs the KNX tile in quick navigation. IsFinished reports whether any physical device exists,
 * and it is raised again on each change of the physical device collection. IsEnabled is true while
 * at least one injected system settings service has active settings. It is raised again when the
 * IsActive value of any of those services changes. OpenCommand hands off to the navigator, and
 * Dispose releases the listeners held in WeakEventListenerCollection.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    internal class KnxTileViewModel : BindableBase, IKnxTileViewModel
    {
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IEnumerable<ISystemSettingsService> systemSettingsServices;
        private readonly IKnxTileNavigator navigator;

        public KnxTileViewModel(IDevicesCollectionProvider allDevicesCollectionProvider, 
                                IEnumerable<ISystemSettingsService> systemSettingsServices, 
                                IKnxTileNavigator navigator)
        {
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.systemSettingsServices = systemSettingsServices;

            this.navigator = navigator;

            // This only raises change notification; the IsFinished getter recomputes its value on
            // each read.
            new CollectionObserverFactory()
                .Observe(this.allDevicesCollectionProvider.GetAllPhysicalDevices())
                .OnChangeDo(_ =>
                {
                    RaisePropertyChanged(nameof(IsFinished));
                })
                .Register(this);

            OpenCommand = new RelayCommand(_ => { NavigateToKnxTileView(); }, false);

            RegisterForSystemSettingsChanged();
        }

        public bool NavigationlessItem => false;
        /// <summary>
        /// A service whose SystemSettings is null counts as inactive; with no services at all, the
        /// tile is disabled.
        /// </summary>
        public bool IsEnabled => systemSettingsServices.Any(service => service.SystemSettings?.IsActive ?? false);
        public ICommand OpenCommand { get; }
        public bool IsFinished
        {
            get
            {
                return ThereAreDevices();
            }
        }
        public string TileName
        {
            get { return Selsatia.Sollemex.Resources.Resources.KnxDevicesTileName; }
        }
        public string IconResourceKey
        {
            get
            {
                return "SelsatiaIconDeviceGeneralDevice";
            }
        }
        /// <summary>
        /// Resource strings are read once at construction, not on each access.
        /// </summary>
        public string Loading { get; } = Selsatia.Sollemex.Resources.Resources.Loading;
        public string MenuOpenString { get; } = Selsatia.Sollemex.Resources.Resources.MenuOpenString;
        public string ItemKey
        {
            get { return "QuickNavigationKnx"; }
        }
        public string TileDescription { get; } = string.Empty;
        /// <summary>
        /// Looked up once, when the tile is created.
        /// </summary>
        public int SortIndex { get; } = TileviewDefinition.GetSortindex("BuildingStructure", "");
        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public void Dispose()
        {
            // Disposes and removes every listener held in the collection.
            WeakEventListenerCollection.DisposeItemsAndClear();
        }

        private void NavigateToKnxTileView()
        {
            navigator.Navigate();
        }

        private void RegisterForSystemSettingsChanged()
        {
            foreach (var moduleSetting in systemSettingsServices)
            {
                // Creates one observer per service, watching the SystemSettings object read at
                // this moment.
                PropertyObserverFactory.CreateStatic(moduleSetting.SystemSettings, () => moduleSetting.SystemSettings.IsActive, _ => this.RaisePropertyChanged(() => IsEnabled))
                                       .Register(this);
            }
        }

        private bool ThereAreDevices()
        {
            // True as soon as the physical device collection has an entry: 0 devices gives false,
            // and 1 or more gives true.
            return allDevicesCollectionProvider.GetAllPhysicalDevices().Any();
        }
    }
}
