/*
 * Watches the opened project's name and tells the user when a rename looks like a backup was made.
 * On each opened-project event it records the current name and registers a property observer on
 * it; on each closed-project event it disposes those observers. When the name becomes the old name
 * followed by parenthesised text that parses as a date, a dialog offers to keep working or to
 * close the project.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using System;
    using System.Globalization;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using Prism.Events;

    public class CurrentProjectObserver 
        : IWeakEventListenerHost, ICurrentProjectObserver
    {
        private const string BackupProjectIdentifier = "{backupProject}";
        private const string UpdatedProjectIdentifier = "{updatedProject}";
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly Func<IDialogBase> createDialog;
        private readonly ICloseProjectOperation closeProjectOperation;
        /// <summary>
        /// Last name seen for the open project; every name change is compared with it and then
        /// overwritten by the new name.
        /// </summary>
        private string projectName;
        
        public CurrentProjectObserver(
            IEventAggregator eventAggregator,
            ICurrentProjectProvider currentProjectProvider,
            Func<IDialogBase> createDialog,
            ICloseProjectOperation closeProjectOperation)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.createDialog = createDialog;
            this.closeProjectOperation = closeProjectOperation;
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(this.OnProjectOpen);
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(this.OnProjectClose);
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        private void OnProjectOpen(OpenProjectEventArgs args)
        {
            var project = this.currentProjectProvider.GetCurrentOpenedProject();
            this.projectName = project.EntityName;
            PropertyObserverFactory
                .CreateStatic(project, () => project.EntityName, this.OnProjectNameChanged, false)
                .Register(this);
        }

        private void OnProjectClose(SelsatiaEventArgs args)
        {
            // Disposing the registered observers stops name changes of the closed project from
            // reaching this class.
            this.WeakEventListenerCollection.DisposeItemsAndClear();
        }

        private void OnProjectNameChanged(IProjectModel project)
        {
            // Worked example: with a stored name of Plant and a new name of Plant (abc), the last
            // opening parenthesis is at index 6, so the text starts at 7. Its length is 11 - 7 - 1
            // = 3, giving abc, which does not parse as a date, so no dialog appears. StartsWith
            // here compares with the current culture.
            if (project.EntityName.StartsWith(this.projectName) && project.EntityName.Contains("(")
                                                               && project.EntityName.EndsWith(")"))
            {
                var dateStartIndex = project.EntityName.LastIndexOf("(", StringComparison.InvariantCulture) + 1;
                var dateString = project.EntityName.Substring(dateStartIndex, project.EntityName.Length - dateStartIndex - 1);
                // Only whether parsing succeeds matters; the parsed value is discarded, and the
                // accepted format follows the current UI culture.
                if (DateTime.TryParse(
                    dateString,
                    CultureInfo.CurrentUICulture,
                    DateTimeStyles.None,
                    out _))
                {
                    var informationDialog = this.createDialog();
                    informationDialog.Title = Resources.ProjctBackupWasCreatedTitle;
                    informationDialog.Content = Resources.ProjctBackupWasCreatedContent.Replace(BackupProjectIdentifier, project.EntityName).Replace(UpdatedProjectIdentifier,this.projectName);
                    informationDialog.AddCommand(_ =>
                        {
                            informationDialog.Close(_);
                            return;
                        }, Resources.ProjctBackupWasCreatedContinueWorking, false);
                    informationDialog.AddCommand(this.CloseProject, Resources.ProjctBackupWasCreatedCloseProject, true);
                    // The dialog call is not awaited, so the stored name below is updated at once
                    // while the dialog is still showing.
                    informationDialog.ShowDialogAsync();
                }
            }

            this.projectName = project.EntityName;
        }

        private void CloseProject(MessageDialogCommand cmd)
        {
            // The id is read before closing because the close operation needs it afterwards. That
            // operation runs only when the provider reports that the close succeeded.
            var id = this.currentProjectProvider.GetCurrentOpenedProject().Id;
            if (this.currentProjectProvider.CloseProject())
            {
                this.closeProjectOperation.Execute(id);
            }
        }
    }
}
