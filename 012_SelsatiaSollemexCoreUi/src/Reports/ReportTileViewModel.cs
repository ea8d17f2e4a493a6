/*
 * Backs a documentation tile whose open command navigates to the "ReportPreview" view in the
 * "MiddleRegion" region. IsEnabled is computed on each read from two sources: the IsActive flag of
 * every injected system settings service, and the remote access flag of the project that is open
 * when the tile is built. The constructor attaches a property observer to each of these flags and
 * registers it with this instance as the weak-event host. A change to any flag then raises
 * PropertyChanged for IsEnabled, so bound views read it again. Dispose clears these observers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using NotifyPropertyChangedExtensions = Selsatia.Sollemex.Universal.Mvvm.NotifyPropertyChangedExtensions;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public class ReportTileViewModel : Prism.Mvvm.BindableBase, IReportTileViewModel, IWeakEventListenerHost
    {
        private readonly IEnumerable<ISystemSettingsService> systemSettingsServices;
        private readonly IProjectModel currentProject;

        public string Loading { get; } = Resources.Resources.Loading;

        public bool IsFinished { get; } = true;

        public string TileDescription { get; } = string.Empty;

        public string MenuOpenString { get; } = Resources.Resources.MenuOpenString;

        public int SortIndex { get; } = TileviewDefinition.GetSortindex("Documentation", string.Empty);

        public ReportTileViewModel(INavigationRequestPerformer navigationRequestPerformer, IEnumerable<ISystemSettingsService> systemSettingsServices, ICurrentProjectProvider currentProjectProvider)
        {
            this.systemSettingsServices = systemSettingsServices;
            WeakEventListenerCollection = new WeakEventListenerCollection();
            // The project is read only once, here, so a project opened later is not tracked by
            // this tile.
            currentProject = currentProjectProvider.GetCurrentOpenedProject();
            OpenCommand = new RelayCommand(ignored => navigationRequestPerformer.PerformNavigation("ReportPreview", "MiddleRegion"), false);
            // With no open project there is no remote access observer, and only the system
            // settings can enable the tile.
            if (currentProject != null)
            {
                var elementObserver =
                    PropertyObserverFactory.CreateStatic(currentProject,
                        () => currentProject.IsRemoteAccessActive, m => NotifyPropertyChangedExtensions.RaisePropertyChanged(this, () => IsEnabled, RaisePropertyChanged));
                elementObserver.Register(this);
            }

            RegisterForSystemSettingsChanged();
        }

        public bool NavigationlessItem => false;

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public ICommand OpenCommand { get; }

        public string TileName => Resources.Resources.Documentation;

        public bool IsEnabled
        {
            get
            {
                // A service whose SystemSettings is null counts as inactive. For example, with two
                // services where one has active settings, the tile is enabled even when remote
                // access is off.
                if ((systemSettingsServices.Any(services => services.SystemSettings?.IsActive ?? false) || (currentProject?.IsRemoteAccessActive ?? false)))
                {
                    return true;
                }

                return false;
            }
        }

        public string IconResourceKey => "SelsatiaIconGeneralPrint";

        public string ItemKey => "QuickNavigationReport";

        public void Dispose()
        {
            // After this, changes to the flags no longer raise IsEnabled notifications.
            WeakEventListenerCollection.DisposeItemsAndClear();
        }

        private void RegisterForSystemSettingsChanged()
        {
            if (systemSettingsServices != null)
            {
                foreach (var moduleSetting in systemSettingsServices)
                {
                    // Each service gets its own observer, with that service captured in the
                    // lambda, so a change in any one settings object raises IsEnabled again.
                    var elementObserver =
                        PropertyObserverFactory.CreateStatic(moduleSetting.SystemSettings,
                            () => moduleSetting.SystemSettings.IsActive, m => { NotifyPropertyChangedExtensions.RaisePropertyChanged(this, () => IsEnabled, RaisePropertyChanged); });
                    elementObserver.Register(this);
                }
            }
        }

        private void OnSystemSettingsPropertyChanged(ISystemSettingsModel m)
        {
            NotifyPropertyChangedExtensions.RaisePropertyChanged(this, () => IsEnabled, RaisePropertyChanged);
        }
    }
}
