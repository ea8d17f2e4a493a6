/*
 * Decides once, when the provider is built, whether the project scope tab is shown. The tab is
 * shown only if the dependency service offers at least one system for selection.
 */
namespace Selsatia.Sollemex.Core.Ui.Service
{
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
    using Selsatia.Sollemex.Universal.Cap.Scope;
    using Selsatia.Sollemex.Universal.Mvvm;

    /// <inheritdoc cref="IProjectSettingsVisibilityProvider" />
    [ScopeDependency(typeof(IProjectSettingsVisibilityProvider), typeof(ProjectScope))]
    public class ProjectSettingsVisibilityProvider : NotifyBindableBase, IProjectSettingsVisibilityProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSettingsVisibilityProvider"/> class.
        /// </summary>
        /// <param name="systemSettingDependencyService">The system setting dependency service.</param>
        public ProjectSettingsVisibilityProvider(ISystemSettingDependencyService systemSettingDependencyService)
        {
            // The result is computed only in the constructor, and the property has no setter. It
            // therefore never changes for this instance and raises no change notification, even
            // though the class derives from NotifyBindableBase.
            this.ShowProjectScopeTab = systemSettingDependencyService.GetSystemsForSelection().Any();
        }

        /// <inheritdoc cref="IProjectSettingsVisibilityProvider.ShowProjectScopeTab"/>
        public bool ShowProjectScopeTab { get; }
    }
}
