/*
 * Fills in the settings of a concrete project model from the template configuration, and reports
 * problems through the validation result instead of throwing. CreateItems only forwards to
 * CreateSettings. If the project is not the concrete Project model, or building the settings
 * throws, an error is added, IsValid becomes false and the settings stay unset. Missing configured
 * settings turn every feature flag off.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Factories
{
    public class ProjectTemplateSettingsFactory : IProjectTemplatePartFactory
    {
        /// <summary>
        /// Only spaces and tabs count as blank for the name check, so a name made only of other
        /// whitespace, such as a newline, is kept.
        /// </summary>
        private static readonly char[] NotAllowedCharactersOnly = { ' ', '\t' };

        /// <inheritdoc/>
        public void CreateItems(IProjectTemplateValidationResult validation, IConfiguration configuration, Contracts.ProjectCreation.IProject project)
        {
            CreateSettings(validation, configuration, project);
        }

        private void CreateSettings(IProjectTemplateValidationResult validation, IConfiguration configuration, Contracts.ProjectCreation.IProject project)
        {
            try
            {
                // The settings can only be assigned on the concrete model type, so any other
                // IProject implementation is rejected before anything is written.
                if (!(project is ProjectCreation.Models.Project projectImpl))
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericProjectTypeDoesNotMatch).Replace("{Type}", ProjectTemplateConverterResource.CreationTypeSettings).Build(), ResultDetailTypeEnum.Error);
                    validation.IsValid = false;
                    return;
                }

                // The trim is used only to test for blankness, and the stored name is the
                // untrimmed original. For example, " \t " or null gives the default new-project
                // text, while "  Hall " is stored as "  Hall ".
                projectImpl.Settings = new ProjectSettings
                {
                    Name = string.IsNullOrEmpty(configuration.ProjectName?.Trim(NotAllowedCharactersOnly)) ? Resources.Resources.DefaultTextNewProject : configuration.ProjectName,

                    AlarmSystemSettings = configuration.Settings?.AlarmSystemSettings ?? false,
                    DoorCommunicationSettings = configuration.Settings?.DoorCommunicationSettings ?? false,
                    LogicEditorSettings = configuration.Settings?.LogicEditorSettings ?? false,
                    ScenesSettings = configuration.Settings?.ScenesSettings ?? false,
                    SecureDeviceAccessSettings = configuration.Settings?.SecureDeviceAccessSettings ?? false,
                    TimerSettings = configuration.Settings?.TimerSettings ?? false,
                    VisualizationSettings = configuration.Settings?.VisualizationSettings ?? false
                };
            }
            catch (System.Exception ex)
            {
                // Any exception while building the settings is turned into a settings-creation
                // error that includes the exception. This leaves the project's previous settings
                // in place.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericCreationExceptionOccured).Replace("{Type}", ProjectTemplateConverterResource.CreationTypeSettings).Replace(ex).Build(), ResultDetailTypeEnum.Error);
                validation.IsValid = false;
            }
        }
    }
}
