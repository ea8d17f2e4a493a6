/*
 * Backs a dialog whose Copy command duplicates the current project and then reports the result in
 * a separate message dialog. The constructor builds Content from the project's version and the
 * Obvobex component version, and turns UpdateDevices on by default. CopyProject awaits the
 * duplicate service and turns the returned path into a repository id for the project updater. It
 * then fills the outcome dialog with success commands, or with failure text if any step throws. In
 * both cases this dialog is closed with an empty result before the outcome dialog is shown.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces.Project;
using Selsatia.Sollemex.Core.Project.Operations;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Interactivity.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    public class ProjectMustBeCopiedDialogViewModel : DialogViewModelBase<string>, IProjectMustBeCopiedDialogViewModel
    {
        private readonly IProjectModel projectModel;
        private readonly IProjectDuplicateService duplicateService;
        private readonly IProjectEntityUpdater projectUpdater;
        /// <summary>
        /// Called once at the start of every copy attempt to get the dialog that reports its
        /// outcome.
        /// </summary>
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IViewController viewController;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectMustBeCopiedDialogViewModel));

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectMustBeCopiedDialogViewModel"/> class.
        /// </summary>
        /// <param name="projectModel">The project model.</param>
        /// <param name="componentVersions">Component Versions</param>
        /// <param name="duplicateService">Service for duplicate and save project.</param>
        /// <param name="projectUpdater">Project updater</param>
        /// <param name="messageDialogCreator">Creates dialogs.</param>
        /// <param name="viewController">View Ccontroller.</param>
        public ProjectMustBeCopiedDialogViewModel(
            IProjectModel projectModel,
            IComponentVersions componentVersions,
            IProjectDuplicateService duplicateService,
            IProjectEntityUpdater projectUpdater,
            Func<IDialogBase> messageDialogCreator,
            IViewController viewController)
        {
            this.projectModel = projectModel;
            this.duplicateService = duplicateService;
            this.projectUpdater = projectUpdater;
            this.messageDialogCreator = messageDialogCreator;
            this.viewController = viewController;
            this.ViewName = "ProjectMustBeCopiedDialog";

            this.Copy = new RelayCommand(this.CopyProject);
            // The text shows the project's version next to the Obvobex version from componentVersions,
            // both in short string form.
            this.Content = string.Format(Resources.Resources.ProjectWasCreated, projectModel.Version.ToShortString(), componentVersions.Obvobex.ToShortString());
            // Passed to the duplicate service as its second argument on every copy.
            this.UpdateDevices = true;
        }
        /// <summary>
        /// Gets the copy command.
        /// </summary>
        public ICommand Copy { get; private set; }

        /// <summary>
        /// Gets the display text content.
        /// </summary>
        public string Content { get; private set; }
        /// <summary>
        /// Gets or sets a value indicating whether to update devices.
        /// </summary>
        public bool UpdateDevices { get; set; }

        /// <summary>
        /// Sets the failure title, then fills the content from the type of the inner exception, and
        /// always adds a Close command last. A null InnerException fails the type test, so the
        /// exception's own message is shown instead.
        /// </summary>
        private static void CreateDialogWithFirmwareMissingHint(IDialogBase conversionOutcomeDialog, Exception ex)
        {
            conversionOutcomeDialog.Title = Resources.Resources.ProjectConversionFailed;

            // ReSharper disable once PossibleNullReferenceException
            if (ex.InnerException is MissingDeviceCatalogItemException)
            {
                conversionOutcomeDialog.Content = Resources.Resources.ProjectConversionMissingFirmware;
                // This extra command opens the firmware download resource through Process.Start.
                // It is added before Close, so it comes first in the command list.
                conversionOutcomeDialog.Commands.Add(
                    new MessageDialogCommand(obj => Process.Start(Resources.Resources.SelsatiaDownloadMissingFirmwareUrl), Resources.Resources.VisitSelsatiaWebSite));
            }
            else
            {
                conversionOutcomeDialog.Content = ex.Message;
            }

            conversionOutcomeDialog.Commands.Add(
                new MessageDialogCommand(conversionOutcomeDialog.Close, Resources.Resources.Close, true));
        }

        /// <summary>
        /// Because this method is async void, it returns to the command at the first await that
        /// does not complete immediately.
        /// </summary>
        private async void CopyProject(object o)
        {
            IDialogBase conversionOutcomeDialog = this.messageDialogCreator();
            try
            {
                // The object returned by MouseCursor.Create covers the duplicate, id and update
                // steps. It is disposed before the outcome dialog is shown, or before the catch
                // block runs.
                using (MouseCursor.Create(null))
                {
                    // UpdateDevices is read at this point, so changing it later has no effect on a
                    // copy that is already running.
                    var unqualifiedTargetProjectPath = await this.duplicateService.Execute(this.projectModel, this.UpdateDevices);

                    // Combines the lower-cased name of QualifiedName.Project with the returned
                    // path to form the id of the copied project.
                    Uri uri = new Uri(QualifiedName.Project.ToString().ToLowerInvariant(), UriKind.Relative);
                    var targetProjectId = Repository.CreateId(uri, unqualifiedTargetProjectPath);

                    // If this update throws, the catch block reports a failed conversion even
                    // though the duplicate step has already completed.
                    this.projectUpdater.Update(targetProjectId);

                    this.CreateDialogSuccessWithUpdateFirmwareVersionHint(conversionOutcomeDialog);
                }
            }
            catch (Exception ex)
            {
                ProjectMustBeCopiedDialogViewModel.Log.Error(
                    $"Error during copy and converting project {this.projectModel}", ex);
                CreateDialogWithFirmwareMissingHint(conversionOutcomeDialog, ex);
            }

            // The empty result is the same on success and failure; only the outcome dialog tells
            // the two apart.
            this.Close(string.Empty);
            await conversionOutcomeDialog.ShowDialogAsync();
        }

        private void CreateDialogSuccessWithUpdateFirmwareVersionHint(IDialogBase conversionOutcomeDialog)
        {
            // The first command opens the firmware update view through the view controller; the
            // second closes the dialog under the Later label.
            conversionOutcomeDialog.Commands.Add(
                    new MessageDialogCommand(_ => this.viewController.ShowFirmwareUpdate(), Resources.Resources.ProjectConversionGotoActionCenter));
            conversionOutcomeDialog.Commands.Add(
                new MessageDialogCommand(
                    conversionOutcomeDialog.Close,
                    Resources.Resources.Later,
                    true));
            // Both texts are fixed resource strings, unlike the failure path, which may show the
            // exception message.
            conversionOutcomeDialog.Title = Resources.Resources.ProjectConversionSuccessful;
            conversionOutcomeDialog.Content = Resources.Resources.ProjectConversionContent;
        }
    }
}
