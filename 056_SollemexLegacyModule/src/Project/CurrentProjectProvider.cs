/*
 * Tracks the single open project and drives opening and closing it. OpenProject closes any other
 * open project first, announces and stores the new one, registers it and fills the undo,
 * last-changed and message regions. CloseProject and a project-deletion event both end in
 * CloseProjectInternal, which hands the teardown to the close manager and clears the
 * currentProject field, the only record of what is open.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using ICloseProjectManager = Sollemex.LegacyModule.Contracts.Project.ICloseProjectManager;

namespace Sollemex.LegacyModule.Project
{
    public class CurrentProjectProvider : NotificationObject, ICurrentProjectProvider
    {
        private readonly Lazy<ICloseProjectManager> closeProjectManager;
        private readonly IEventAggregator eventAggregator;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IServiceObjectRegistration serviceObjectRegistration;
        /// <summary>
        /// Factory invoked at most once, on the first successful open; closing never clears the
        /// manager it returns, so later projects reuse it.
        /// </summary>
        private readonly Func<IDeviceCollectionManager> deviceCollectionManagerCreator;
        private IDeviceCollectionManager deviceCollectionManager;
        private IServiceObject currentProject;
        private readonly IWorkInProgressService workInProgressService;

        public CurrentProjectProvider(Lazy<ICloseProjectManager> closeProjectManager, IEventAggregator eventAggregator, INavigationRequestPerformer navigationRequestPerformer, IServiceObjectRegistration serviceObjectRegistration, Func<IDeviceCollectionManager> deviceCollectionManagerCreator, IWorkInProgressService workInProgressService)
        {
            this.workInProgressService = workInProgressService;
            this.serviceObjectRegistration = serviceObjectRegistration;
            this.deviceCollectionManagerCreator = deviceCollectionManagerCreator;
            this.closeProjectManager = closeProjectManager;
            this.eventAggregator = eventAggregator;
            this.navigationRequestPerformer = navigationRequestPerformer;
            // From construction on, deleting the open project closes it.
            eventAggregator.GetEvent<PreDeleteEntityEvent>().Subscribe(HandleDeleteEntityEvent);
        }

        /// <summary>
        /// Dereferences currentProject directly, so it needs an open project; GetCurrentProjectId
        /// is the form that returns null instead.
        /// </summary>
        public IIdObject ProjectId => currentProject.Id;

        public bool IsProjectOpen() => currentProject != null;
        public IIdObject GetCurrentProjectId()
        {
            return IsProjectOpen() ? currentProject.Id : null;
        }

        public void OpenProject(IServiceObject projectModel)
        {
            if (!IsProjectOpen(projectModel))
            {
                // Switching projects needs the old one closed first; if the work-in-progress check
                // blocks that close, the new project is not opened and the old one stays current.
                if (IsProjectOpen() && !CloseProject())
                {
                    return;
                }
                // OpenProjectEvent fires before the field is set and before registration, while
                // OpenedProjectEvent fires after both, so its handlers can find the project
                // registered.
                eventAggregator.GetEvent<OpenProjectEvent>().Publish(new OpenProjectEventArgs(projectModel));
                SetOpenProject(projectModel);
                serviceObjectRegistration.RegisterProjectRecursive(GetCurrentOpenedProject());                
                eventAggregator.GetEvent<OpenedProjectEvent>().Publish(new OpenProjectEventArgs(projectModel));
                navigationRequestPerformer.PerformNavigation("UndoHistoryControl", "UndoHistoryRegion", null, true);
                navigationRequestPerformer.PerformNavigation("UndoRedoButtonControl", "UndoRedoButtonControlRegion", null, true);
                navigationRequestPerformer.PerformNavigation("LastChanged", "LastChangedRegion", null, true);
                navigationRequestPerformer.PerformNavigation("MessageServiceControl", "MessageServiceRegion", null, true);
                if (deviceCollectionManager == null)
                {
                    deviceCollectionManager = deviceCollectionManagerCreator();
                }
            }
        }

        public IServiceObject GetCurrentOpenedProject() => currentProject;

        /// <summary>
        /// Closes only when a project is open and Check(true) returns false; the return value tells
        /// OpenProject whether it may continue.
        /// </summary>
        public bool CloseProject()
        {
            if (IsProjectOpen() && !workInProgressService.Check(true))
            {
                CloseProjectInternal();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares by Id, not by reference; with no open project it is false without touching
        /// model.
        /// </summary>
        public bool IsProjectOpen(IServiceObject model) => IsProjectOpen() && currentProject.Id.Equals(model.Id);

        public IServiceObject GetDefaultProjectPart()
        {
            IDynamicModel model = null;
            if (IsProjectOpen())
            {
                // Takes the first child of the Building collection; First throws when that
                // collection is empty, and the as-cast yields null for a non-IDynamicModel child.
                model = ((IDynamicModel) currentProject).GetChildCollection(QualifiedName.Building).First() as IDynamicModel;
            }

            return model;
        }

        public Uri GetServiceBaseUrl()
        {
            return IsProjectOpen() ? ((IDynamicModel) GetCurrentOpenedProject()).BaseUri : null;
        }

        private void SetOpenProject(IServiceObject model)
        {
            currentProject = model;
        }

        private void CloseProjectInternal()
        {
            var projectId = GetCurrentProjectId();
            // Runs while currentProject is still set, so the ClosingProjectEvent it publishes
            // precedes the registration removal; ClosedProjectEvent comes last, after the field is
            // null.
            closeProjectManager.Value.Execute(projectId, false);
            serviceObjectRegistration.RemoveRegistration(currentProject);
            currentProject = null;
            eventAggregator.GetEvent<ClosedProjectEvent>().Publish(new SelsatiaEventArgs());
        }

        private void HandleDeleteEntityEvent(PreDeleteEntityEventArgs preDeleteEntityEventArgs)
        {
            var projectmodel = preDeleteEntityEventArgs.ServiceObject as IDynamicModel;
            // Unlike CloseProject, this path skips the work-in-progress check and closes whenever
            // the deleted entity is the open project.
            if (projectmodel != null && projectmodel.Category == EntityType.Project && IsProjectOpen(projectmodel))
            {
                CloseProjectInternal();
            }
        }
    }
}
