using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Ui.Project.OldProject
{
    /// <summary>
    ///     <see cref="IOpenOldProjectDialogService" />
    /// </summary>
    public class OpenOldProjectDialogService : IOpenOldProjectDialogService
    {
        /// <summary>
        ///     <i>repositoryFactory</i> is used to check the condition for the dialog
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        ///     Instance of the <see cref="IOpenOldProjectDialogViewModel" />
        /// </summary>
        private readonly IOpenOldProjectDialogViewModel dialogViewModel;

        /// <summary>
        ///     Instance of the <see cref="IDialogService" />
        /// </summary>
        private readonly IDialogService dialogService;

        /// <summary>
        ///     collection of project names to watch. the store is used in <i>OpenProject</i> for warning from opening duplicates
        /// </summary>
        private readonly HashSet<string> logicalNames = new HashSet<string>();

        /// <summary>
        /// 	collection of project ids to watch. The collection is used to add project that were opened twice. (e.g. duplicated edit project)
        /// </summary>
        private readonly HashSet<string> projectIds = new HashSet<string>();

        /// <summary>
        ///     creates an instance
        /// </summary>
        /// <param name="repositoryFactory"><see cref="repositoryFactory" /></param>
        /// <param name="eventAggregator"><see cref="IEventAggregator" /></param>
        /// <param name="dialogViewModel"><see cref="dialogViewModel" /></param>
        /// <param name="dialogService"><see cref="IDialogService" /></param>
        public OpenOldProjectDialogService( IRepositoryFactory repositoryFactory,
                                           IEventAggregator eventAggregator,
                                           IOpenOldProjectDialogViewModel dialogViewModel,
                                           IDialogService dialogService )
        {
            this.repositoryFactory = repositoryFactory;
            this.dialogViewModel = dialogViewModel;
            this.dialogService = dialogService;

            // Subscribing here means a project is only marked as a duplicate if its add event
            // arrives while its logical name is being watched.
            eventAggregator?.GetEvent<AddUserProjectEvent>()
                           ?.Subscribe( AddProjectIdToList );
        }

        /// <inheritdoc />
        public bool ShouldOpenProject( IProjectModel project )
        {
            // The warning is skipped for a project id recorded as a duplicate, so a second copy of
            // an already opened project never asks again.
            if ( ShouldShowDialog( project )
              && !projectIds.Contains( project.Id.Id ) )
            {
                // The dialog result decides the outcome; false leaves the project closed.
                return ShowDialog();
            }

            // A recorded id is used once: it is removed on the first check, so a later open of the
            // same project goes through the normal test again.
            if ( projectIds.Contains( project.Id.Id ) )
            {
                projectIds.Remove( project.Id.Id );
            }

            // Projects that fail the condition, or were recorded as duplicates, are always opened
            // without asking.
            return true;
        }

        /// <inheritdoc />
        public void WatchForProjectDuplicate( string projectLogicalName )
        {
            // A HashSet holds each name once, so watching the same name twice needs only one stop
            // call to end it.
            logicalNames.Add( projectLogicalName );
        }

        /// <inheritdoc />
        public void StopWatchingForProjectDuplicate( string projectLogicalName )
        {
            logicalNames.Remove( projectLogicalName );
        }

        /// <summary>
        ///     Should check project for conditions to show the dialog
        /// </summary>
        /// <param name="project">project to check</param>
        private bool ShouldShowDialog( IProjectModel project )
        {
            // The dialog is shown only when both tests hold: at least one commissioned device and
            // no commissioning snapshot.
            bool result = false;

            using ( IRepository repository = repositoryFactory.CreateRepository() )
            {
                // The snapshot query runs only if a commissioned device was found, because &&
                // short-circuits.
                if ( AtLeastOneDeviceCommissioned( repository, project )
                  && HashTableIsMissing( repository, project ) )
                {
                    result = true;
                }
            }

            return result;
        }

        private void AddProjectIdToList( AddUserProjectEventArgs eventArgs )
        {
            // The event fires for every added project; only those whose logical name is currently
            // watched get their id recorded.
            using ( IRepository repository = repositoryFactory?.CreateRepository() )
            {
                IProjectModel project = repository.GetCachedModelById<IProjectModel>( eventArgs.ProjectId );
                // A project not found in the cache gives a null logical name, which the HashSet
                // simply reports as absent.
                if ( logicalNames.Contains( project?.LogicalName ) )
                {
                    projectIds.Add( project.Id.Id );
                }
            }
        }

        private bool AtLeastOneDeviceCommissioned( IRepository repository, IProjectModel projectModel )
        {
            // Devices sit under the project's system settings, so all settings are flattened into
            // one device sequence.
            var devices = repository?.GetChildren<ISystemSettingsModel>( projectModel, QualifiedName.ProjectSettings )
                                    ?.SelectMany( part => repository.GetChildren<IPhysicalDeviceModel>( part, QualifiedName.Devices ) );

            // A device counts as commissioned only with both a last download time and a non-empty
            // device id; a null sequence counts as none.
            return devices?.Any( device => device.LastDownload.HasValue && !string.IsNullOrEmpty( device.DeviceId ) ) == true;
        }

        /// <summary>
        /// An empty snapshot collection means the project predates the snapshot and should trigger
        /// the warning.
        /// </summary>
        private bool HashTableIsMissing( IRepository repository, IProjectModel projectModel ) =>
            !repository.GetChildCollection<ICommissioningSnapshotModel>(
                        projectModel,
                        QualifiedName.CommissioningSnapshots )
                       .Any();

        private bool ShowDialog() => dialogService.ShowDialog( dialogViewModel );
    }
}
