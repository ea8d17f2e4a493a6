/*
 * Quick-navigation tile that opens the project settings for the project currently open. Apart from
 * OpenCommand, every member returns a fixed value or a resource string.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class ProjectSettingsTileViewModel : BindableBase, IProjectSettingsTileViewModel
    {
        public ProjectSettingsTileViewModel(INavigationRequestPerformer navigationRequestPerformer,
                                            ICurrentProjectProvider currentProjectProvider,
                                            IProjectSettingsVisibilityProvider projectSettingsVisibilityService,
                                            INavigationHistory navigationHistory)
        {
            // Chosen once, at construction: tab 0 when the project scope tab is shown, otherwise
            // tab 1. Later changes to visibility are not picked up.
            var selectedTab = projectSettingsVisibilityService.ShowProjectScopeTab ? 0 : 1;
            OpenCommand = new RelayCommand(param =>
            {
                // The project id is read each time the command runs, so the tile always targets
                // the project that is open when it is clicked.
                ProjectNavigationHelper.PerformNavigationToProjectSettings(
                    navigationRequestPerformer,
                    navigationHistory,
                    currentProjectProvider.GetCurrentProjectId(),
                    selectedTab);
            });
        }

        public bool NavigationlessItem => false;

        public string MenuOpenString => Resources.Resources.MenuOpenString;

        public string Loading => Resources.Resources.Loading;

        public bool IsEnabled => true;

        public ICommand OpenCommand { get; }

        public bool IsFinished => true;

        public string TileName => Resources.Resources.ProjectSetting;

        public string TileDescription => Resources.Resources.ProjectSettingTileDescription;

        /// <summary>
        /// The position comes from the shared tile definition under the "ProjectSettings" key, not
        /// from a local number.
        /// </summary>
        public int SortIndex => TileviewDefinition.GetSortindex("ProjectSettings");

        public string IconResourceKey => "SelsatiaIconGeneralSettings";

        public string ItemKey => "QuickNavigationProjectSettings";
    }
}
