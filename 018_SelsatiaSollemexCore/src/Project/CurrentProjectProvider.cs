/*
 * Holds the single currently open project and coordinates opening and closing it. OpenProject sets
 * the project, registers it, preloads its content and watches its LastModified value. It then runs
 * every injected additional open operation, which can abort or force a reopen, and finally
 * announces the open. Closing goes through CloseProject, which consults the work-in-progress
 * service, or through ForceCloseProject, which always unregisters the project, publishes the
 * closed event and hands the captured id to the close operation. Deleting the open project,
 * observed through PreDeleteEntityEvent, force-closes it. The nested SystemSettingsRetriever
 * queries settings of any given project and ignores this provider's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using log4net;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Project
{
    public class CurrentProjectProvider : NotifyBindableBase, ICurrentProjectProvider
    {
        private readonly IServiceObjectRegistration serviceObjectRegistration;
        /// <summary>
        /// Lazy defers creating the close operation, which itself takes an ICurrentProjectProvider,
        /// until a close actually happens.
        /// </summary>
        private readonly Lazy<ICloseProjectOperation> closeProjectManager;
        private readonly IEventAggregator eventAggregator;
        private readonly Lazy<IWorkInProgressService> workInProgressService;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Each element is executed once per OpenProject call, after the project is set and
        /// registered, and the combined results decide whether the open fails, needs a reopen or
        /// succeeds.
        /// </summary>
        private readonly System.Collections.Generic.IEnumerable<IAdditionalOpenProjectOperation> additionalOperations;
        private readonly IWorkbenchProjectsService workbenchProjectsService;

        public CurrentProjectProvider(Lazy<ICloseProjectOperation> closeProjectManager, 
                                      IEventAggregator eventAggregator,
                                      IServiceObjectRegistration serviceObjectRegistration,
                                      Lazy<IWorkInProgressService> workInProgressService,
                                      IRepositoryFactory repositoryFactory,
                                      System.Collections.Generic.IEnumerable<IAdditionalOpenProjectOperation> additionalOperations, 
                                      IWorkbenchProjectsService workbenchProjectsService)
        {
            this.workInProgressService = workInProgressService;
            this.repositoryFactory = repositoryFactory;
            this.additionalOperations = additionalOperations;
            this.workbenchProjectsService = workbenchProjectsService;
            this.serviceObjectRegistration = serviceObjectRegistration;
            this.closeProjectManager = closeProjectManager;
            this.eventAggregator = eventAggregator;
            // The subscription made here lets deletion of the open project force it closed without
            // going through the work-in-progress check.
            this.eventAggregator.GetEvent<PreDeleteEntityEvent>().Subscribe(this.HandleDeleteEntityEvent);
        }

        /// <summary>
        /// Same value as GetCurrentProjectId: null whenever no project is open.
        /// </summary>
        public IIdObject ProjectId => this.currentProject?.Id;

        public bool IsProjectOpen()
        {
            return this.currentProject != null;
        }

        public IIdObject GetCurrentProjectId()
        {
            IIdObject projectId = null;

            if (this.IsProjectOpen())
            {
                projectId = this.currentProject.Id;
            }

            return projectId;
        }

        /// <summary>
        /// Returns Failed without doing anything when the same project, compared by id, is already
        /// open; only then is the open skipped.
        /// </summary>
        public ProjectOpenResult OpenProject(IProjectModel projectModel)
        {
            Log.Debug(projectModel.EntityName ?? "");
            if (!this.IsProjectOpen(projectModel))
            {
                this.OpenInternal(projectModel);

                // The Select is copied into a list so each additional operation executes exactly
                // once; the Where and both Any checks below iterate the stored results instead of
                // re-running the operations.
                List<AdditionalOpenProjectOperationResult> results = new List<AdditionalOpenProjectOperationResult>(this.additionalOperations.Select(operation => operation.Execute(projectModel)));
                results.Where(result => !string.IsNullOrEmpty(result.ErrorMessage)).ForEach(result => Log.ErrorFormat("Error occoured on project (" + projectModel.EntityName + ") open. Message: " + result.ErrorMessage));
                // Any single suppressing result fails the whole open, even if the others
                // succeeded; the project is closed again after the dialog event is published.
                if (results.Any(result => result.SuppressOpenProject))
                {
                    this.RaiseProjectOpenErrorDialog(projectModel, results);
                    this.CloseProject();
                    return ProjectOpenResult.Failed;
                }

                // A reopen goes through CloseProject, which also publishes the closed event and
                // runs the close operation, and then repeats only OpenInternal; the additional
                // operations are not executed a second time.
                if (results.Any(result => result.NeedsInternalReopen))
                {
                    this.CloseProject();
                    this.OpenInternal(projectModel);
                }

                try
                {        
                    // The opened event is published only after the suppress and reopen decisions,
                    // so subscribers never see a project that is about to be rejected.
                    Dispatch.Action(
                        () => this.eventAggregator.GetEvent<OpenedProjectEvent>()
                                                     .Publish(new OpenProjectEventArgs(projectModel)), DispatcherPriority.Normal);
                    return ProjectOpenResult.Success;
                }
                catch (Exception e)
                {
                    this.RaiseProjectOpenAftermathErrorDialog(projectModel, e);
                    this.CloseProject();
                    return ProjectOpenResult.Failed;
                }
            }

            return ProjectOpenResult.Failed;
        }

        public IProjectModel GetCurrentOpenedProject()
        {
            return this.currentProject;
        }

        /// <summary>
        /// Returns true only when a project was open and the work-in-progress check did not return
        /// true; a null lazy makes the comparison false, so the close proceeds.
        /// </summary>
        public bool CloseProject()
        {
            if (this.IsProjectOpen())
            {
                if (this.workInProgressService?.Value.CheckCanCloseProject() == true)
                {
                    return false;
                }

                this.ForceCloseProject();
                return true;
            }

            return false;
        }

        public bool IsProjectOpen(IServiceObject model)
        {
            return this.IsProjectOpen() && this.currentProject.Id.Equals(model.Id);
        }

        /// <summary>
        /// Returns null when no project is open or it has no child of type T; more than one such
        /// child makes SingleOrDefault throw.
        /// </summary>
        public T GetSystemSettings<T>() where T : class, ISystemSettingsModel
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                if (this.IsProjectOpen())
                {
                    return repository.GetChildCollection<T>(this.currentProject).SingleOrDefault();
                }
            }

            return default(T);
        }

        /// <summary>
        /// Requires an open project and a settings entry of the given type: with no project the
        /// source is null, and with no match First throws.
        /// </summary>
        public ISystemSettingsModel GetSystemSettingsByType(SystemTypeEnum systemType)
        {
            return this.GetSystemsSettings().First(projectPart => systemType.Equals(projectPart.SystemType));
        }

        /// <summary>
        /// Returns null, not an empty sequence, when no project is open.
        /// </summary>
        public IEnumerable<ISystemSettingsModel> GetSystemsSettings()
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                if (this.IsProjectOpen())
                {
                    return repository.GetChildCollection<ISystemSettingsModel>(this.currentProject);
                }
            }

            return null;
        }

        public void ForceCloseProject()
        {
            // The id is read before currentProject is cleared, because afterwards
            // GetCurrentProjectId returns null and the close operation could not publish the
            // closing event or log the id.
            IIdObject projectId = this.GetCurrentProjectId();

            if (this.IsProjectOpen())
            {
                this.serviceObjectRegistration.RemoveRegistration(this.currentProject);
                this.currentProject = null;
                Dispatch.Action(() =>
                                {
                                    this.eventAggregator.GetEvent<ClosedProjectEvent>().Publish(new SelsatiaEventArgs());
                                }, DispatcherPriority.Normal, true);
            }

            // Runs even when no project was open, then with a null id, so the regions, history and
            // caches are still reset.
            this.closeProjectManager?.Value.Execute(projectId);
        }

        /// <summary>
        /// The caller owns the repository; it is updated and saved here but not disposed.
        /// LastChanged uses local time.
        /// </summary>
        public void UpdateLastChangedProperty(IRepository repository)
        {
            if (this.IsProjectOpen())
            {
                IProjectModel projectModel = this.GetCurrentOpenedProject();
                projectModel.LastChanged = DateTime.Now;
                repository.Update<IProjectModel>(projectModel);
                repository.SaveChanges();
            }
        }

        public bool IsInProject(IServiceObject trans)
        {
            return this.IsInProject(trans.Id);
        }

        /// <summary>
        /// Case-insensitive prefix test on URIs: with a project URI of "proj/1", an id
        /// "PROJ/1/device/4" counts as inside it. An open project is required.
        /// </summary>
        public bool IsInProject(IIdObject trans)
        {
            return trans.UriString.StartsWith(this.GetCurrentOpenedProject().Id.UriString, StringComparison.OrdinalIgnoreCase);
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CurrentProjectProvider));        
       
        /// <summary>
        /// The project is set first because the registration step reads it back through
        /// GetCurrentOpenedProject; caching and change observation follow once it is registered.
        /// </summary>
        private void OpenInternal(IProjectModel projectModel)
        {       
            this.SetOpenProject(projectModel);
            this.serviceObjectRegistration.RegisterProjectRecursive(this.GetCurrentOpenedProject());
            this.CacheProjectContent(projectModel);
            this.SyncronizeChangesToMetaData(projectModel);
        }

        private void SyncronizeChangesToMetaData(IProjectModel projectModel)
        {
            // Each later change of LastModified on the opened project is forwarded to the
            // workbench projects service; the observer is registered against this provider.
            PropertyObserverFactory.CreateStatic(projectModel, () => projectModel.LastModified, (project) =>
            {
                this.workbenchProjectsService.UpdateProject(project);
            }).Register(this);            
        }

        private void CacheProjectContent(IProjectModel projectModel)
        {
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                if (repository == null)
                {
                    return;
                }

                // ToList forces the lazy recursive query to enumerate while the repository is
                // still alive; the list itself is discarded.
                repository.GetChildCollectionsRecursive(projectModel.Id).ToList();
            }
        }

        private void SetOpenProject(IProjectModel model)
        {
            this.currentProject = model;
        }

        private void HandleDeleteEntityEvent(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            // Only project entities are considered, and only the one whose id matches the open
            // project triggers a forced close.
            IProjectModel deletedProject = preDeleteEntityEventArgs.ServiceObject as IProjectModel;
            if (deletedProject != null && this.IsProjectOpen(deletedProject))
            {
                this.ForceCloseProject();
            }
        }

        private void RaiseProjectOpenErrorDialog(IProjectModel projectModel, List<AdditionalOpenProjectOperationResult> results)
        {
            // Only messages of suppressing results are shown, separated by a blank line: messages
            // "A" and "B" become "A\n\nB".
            string reason = string.Join("\n\n", results.Where(r => r.SuppressOpenProject && !string.IsNullOrEmpty(r.ErrorMessage))
                                                       .Select(r => r.ErrorMessage));
            Log.Warn("Project open failed [name:" + projectModel.EntityName + ", id:" + projectModel.LogicalName + ", reason:" + reason + "]");

            this.eventAggregator.GetEvent<OpenProjectFailedEvent>().Publish(new OpenProjectFailedEventArgs(Resources.Resources.CanNotOpenProjectTitle, string.Format(Resources.Resources.CanNotOpenProjectMessage, reason)));
        }

        private void RaiseProjectOpenAftermathErrorDialog(IProjectModel projectModel, Exception exception)
        {
            // Only the stack trace is logged as the reason; the dialog message always reports a
            // corrupt project instead of the exception text.
            Log.Error("Project open failed [name:" + projectModel.EntityName + ", id:" + projectModel.LogicalName + ", reason:" + exception.StackTrace + "]");
            Log.Error("If the project was created with a non official release recreate the project.");

            this.eventAggregator.GetEvent<OpenProjectFailedEvent>().Publish(new OpenProjectFailedEventArgs(Resources.Resources.CanNotOpenProjectTitle, string.Format(Resources.Resources.CanNotOpenProjectMessage, Resources.Resources.CanNotOpenProjectDueToCorruptProject)));
        }

        internal class SystemSettingsRetriever : ISystemSettingsRetriever
        {
            public bool IsUsingSystem(IProjectModel project, SystemTypeEnum systemType, IRepository repository)
            {
                return this.GetSystemSettingsByType<ISystemSettingsModel>(project, systemType, repository) != null;
            }

            /// <summary>
            /// Selects the project's T children whose SystemType equals the requested type; two
            /// matches make SingleOrDefault throw instead of returning one.
            /// </summary>
            public T GetSystemSettingsByType<T>(IProjectModel project, SystemTypeEnum systemType, IRepository repository) where T : class, ISystemSettingsModel
            {
                // SingleOrDefault yields null when no settings of the type exist, so IsUsingSystem
                // returns false.
                return repository.GetChildCollection<T>(project).SingleOrDefault(systemSettings => systemType.Equals(systemSettings.SystemType));
            }
        }

        /// <summary>
        /// The only open-project state: null means no project is open. It is set by SetOpenProject
        /// and cleared only by ForceCloseProject.
        /// </summary>
        private IProjectModel currentProject;
    }
}
