/*
 * Backs the user tile: it supplies the tile texts, icon key and sort index, plus an open command
 * that navigates to the user tile view. The tile counts as enabled while a visualization or alarm
 * system module setting is active. The constructor loads the application settings once and
 * registers a property observer on each setting's IsActive, so any change raises PropertyChanged
 * for IsEnabled. The observers are kept in WeakEventListenerCollection, which Dispose empties
 * together with the settings reference.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Microsoft.Practices.ServiceLocation;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Ui.User
{
    public class UserTileViewModel : BindableBase, IUserTileViewModel, IWeakEventListenerHost
    {
        private IEnumerable<IApplicationSettingsModel> moduleSettings;
        public UserTileViewModel(IProjectNavigation projectNavigation, IApplicationSettingsRepository<IApplicationSettingsModel> applicationSettingsRepository)
        {
            Loading = Resources.Resources.Loading;
            WeakEventListenerCollection = new WeakEventListenerCollection();
            moduleSettings = applicationSettingsRepository.GetApplicationsSettings();
            OpenCommand = new RelayCommand(param => { projectNavigation.ToUserTileView(); });

            #region CheckForActiveSettings

            // Without settings no observers are registered.
            if (moduleSettings != null)
            {
                foreach (IApplicationSettingsModel moduleSetting in moduleSettings)
                {
                    // A C# foreach variable is a fresh capture per iteration, so each observer
                    // watches its own setting.
                    PropertyObserverFactory.CreateStatic(moduleSetting, () => moduleSetting.IsActive, m => this.RaisePropertyChanged(() => IsEnabled, RaisePropertyChanged)).Register(this);
                }
            }

            #endregion
        }

        public bool NavigationlessItem => false;
        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public ICommand OpenCommand { get; }

        public bool IsFinished => true;

        public string TileName => Resources.Resources.UserTileName;

        public string TileDescription => Resources.Resources.UserTileDescription;

        public string Loading { get; }

        public bool IsEnabled
        {
            get
            {
                // Example: VisualizationSettings inactive and AlarmSystemSettings active gives
                // true; a setting with any other entity name never counts, whatever its state.
                if (moduleSettings.Any(s =>
                    (s.EntityName.Equals("VisualizationSettings")
                    || s.EntityName.Equals("AlarmSystemSettings")) && s.IsActive)) return true;

                return false;
            }
        }

        public string MenuOpenString => Resources.Resources.MenuOpenString;

        /// <summary>
        /// Looked up by the key "Users" on every read.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("Users");

        public string IconResourceKey => "SelsatiaIconUserGroup";

        public string ItemKey => "QuickNavigationUser";

        public void Dispose()
        {
            moduleSettings = null;
            WeakEventListenerCollection.DisposeItemsAndClear();
        }
    }
}
