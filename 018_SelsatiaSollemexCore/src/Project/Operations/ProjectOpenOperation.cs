/*
 * Checks whether a project's data model version fits the application and reacts when it does not.
 * The project's data model and Obvobex versions are captured once in the constructor.
 * VersionMatches compares only the major and minor data model numbers, and HandleVersionMismatch
 * either asks the user to install Obvobex or offers to copy the project.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    public class ProjectOpenOperation : IProjectOpenOperation
    {
        private readonly Version projectDataModelVersion;
        private readonly Func<IProjectModel, IProjectMustBeCopiedDialogViewModel> copyDialogCreator;
        private readonly IInstallObvobexVersionDialog installObvobexWithVersionDialog;
        private readonly IComponentVersions componentVersions;
        private readonly Version projectObvobexVersion;
        private readonly IDialogService dialogService;
        private readonly IPortManager portManager;

        public ProjectOpenOperation(
            Func<IProjectModel, IProjectMustBeCopiedDialogViewModel> copyProjectDialogCreatorCreator,
            IInstallObvobexVersionDialog installObvobexWithVersionDialog,
            IProjectModel projectModel,
            IComponentVersions componentVersions,
            IDialogService dialogService,
            IPortManager portManager)
        {
            this.dialogService = dialogService;
            this.portManager = portManager;
            this.componentVersions = componentVersions;
            this.installObvobexWithVersionDialog = installObvobexWithVersionDialog;
            this.copyDialogCreator = copyProjectDialogCreatorCreator;
            projectDataModelVersion = projectModel.DataModelVersion;
            projectObvobexVersion = projectModel.Version;
        }

        /// <summary>
        /// Build and revision are ignored, so data model versions 3.2.1 and 3.2.7 match.
        /// </summary>
        public bool VersionMatches => MajorVersionMatches && MinorVersionMatches;

        private bool MajorVersionMatches => componentVersions.DataModel.Major == projectDataModelVersion.Major;

        private bool MinorVersionMatches => componentVersions.DataModel.Minor == projectDataModelVersion.Minor;

        public void HandleVersionMismatch(IProjectModel model)
        {
            // Checked first, so a too-old Obvobex shows only the install dialog and never the copy
            // dialog; the dialog gets the version captured in the constructor, not one from the
            // model passed here.
            if (componentVersions.ObvobexIsToOld(model))
            {
                installObvobexWithVersionDialog.SetProjectVersion(projectObvobexVersion);
                installObvobexWithVersionDialog.ShowDialogAsync();
            }
            // if Minor not matching then show copy dialog
            else if (!MinorVersionMatches || componentVersions.DataModel.Major > projectDataModelVersion.Major)
            {
                // A newer application major also leads here: application 4.1 with project 3.1
                // shows the copy dialog, while a project at 5.1 with application 4.1 that is not
                // too old gets no dialog at all.
                portManager?.SetupConnectionForProject(model.Id.Id);
                // Neither dialog task is awaited, so this method returns before the user answers.
                dialogService.ShowDialogAsync(copyDialogCreator(model));
            }
        }
    }
}
