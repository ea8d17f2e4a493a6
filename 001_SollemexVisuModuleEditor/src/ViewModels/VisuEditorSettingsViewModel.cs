/*
 * Provides the visu editor's tab in the project settings view, bound to a settings model that is
 * read once from the module settings repository during construction. The constructor rejects a
 * null repository and a repository that returns no model, so Model is never null once an instance
 * exists. SaveCommand and SaveChanges both write that same model back through the repository's
 * Update. The remaining members return fixed values that describe and place the tab.
 */
using System;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using IProjectScopeTabViewModel = Selsatia.Sollemex.Core.Contracts.ProjectSettings.IProjectScopeTabViewModel;

using Sollemex.VisuModule.Editor.Contracts.Public;

using Microsoft.Practices.Prism.Mvvm;
using Resources = Sollemex.VisuModule.Editor.Properties.Resources;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// Tabpage of the settings view
    /// </summary>
    public class VisuEditorSettingsViewModel : BindableBase, IProjectScopeTabViewModel
    {
        private readonly IVisuEditorSettingsModel model;
        private readonly IModuleSettingsRepository<IVisuEditorSettingsModel> settingsRepository;
        private readonly string headerIcon = "SelsatiaIconMarkerToDoLarge";

        public VisuEditorSettingsViewModel(IModuleSettingsRepository<IVisuEditorSettingsModel> settingsRepository)
        {
            this.settingsRepository = settingsRepository;
            if (settingsRepository == null)
            {
                throw new ArgumentNullException(
                    "modelProvider",
                    "The modelProvider is null. Failed to created VisuEditorSettingsViewModel");
            }

            // The returned instance is kept as the single model that the view binds to and that
            // both save paths pass to Update.
            this.model = settingsRepository.Get();

            if (this.model == null)
            {
                throw new InvalidOperationException(
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unable to get the logic editor settings model from provider."));
            }
        }
        #region ITabPageViewModel
        public IVisuEditorSettingsModel Model
        {
            get
            {
                return this.model;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // A new command is built each time this property is read; its parameter is ignored
                // and the current Model is written back.
                return new RelayCommand((ignored) =>
                {
                    this.settingsRepository.Update(this.Model);
                });
            }
        }
        #endregion ITabPageViewModel

        #region ITileViewModel
        public string Title
        {
            get { return Sollemex.VisuModule.Editor.Properties.Resources.VisuEditorSettingsTabTitle; }
        }
        public bool IsActive
        {
            get { return true; }
        }

        public string HeaderIconResourceName
        {
            // Returns the resource key string held in headerIcon, not the resource itself.
            get { return this.headerIcon; }
        }

        public bool IsSelectedDefault
        {
            get { return false; }
        }

        /// <summary>
        /// This tab watches no application.
        /// </summary>
        public IObvobexApplicationObserver ApplicationObserver
        {
            get { return null; }
        }

        public int SortIndex
        {
            // A fixed value of 3 is used as this tab's sort key.
            get { return 3; }
        }

        public int Index { get; set; }

        /// <summary>
        /// Writes the model back as SaveCommand does.
        /// </summary>
        public void SaveChanges(IRepository repository)
        {
            // The repository argument goes unused; the write goes through the settings repository
            // that was passed to the constructor.
            this.settingsRepository.Update(this.Model);
        }

        #endregion ITileViewModel
    }
}
