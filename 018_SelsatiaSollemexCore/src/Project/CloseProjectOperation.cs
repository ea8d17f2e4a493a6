/*
 * Tears down the user interface and cached state of an open project and returns the shell to the
 * project list. Execute runs its steps inside the injected dispatcher's action. If a project id is
 * known, it first announces the closing. It then clears regions, navigation history, the object
 * cache and the data model hierarchy. Finally it navigates the middle and commissioning regions to
 * their start views and logs the id.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using log4net;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Project
{
    public class CloseProjectOperation : ICloseProjectOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CloseProjectOperation));

        private readonly IRegionResetter regionResetter;
        private readonly INavigationHistory navigationHistory;
        private readonly IObjectCacheFacade objectCache;
        private readonly IEventAggregator eventAggregator;
        private readonly IDataModelHierarchy dataModelHierarchy;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IDispatcher dispatcher;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public CloseProjectOperation(IRegionResetter regionResetter,
                                     INavigationHistory navigationHistory,
                                     IObjectCacheFacade objectCache,
                                     IEventAggregator eventAggregator,
                                     IDataModelHierarchy dataModelHierarchy,
                                     INavigationRequestPerformer navigationRequestPerformer,
                                     IDispatcher dispatcher,
                                     ICurrentProjectProvider currentProjectProvider)
        {
            this.eventAggregator = eventAggregator;
            this.dataModelHierarchy = dataModelHierarchy;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.dispatcher = dispatcher;
            this.currentProjectProvider = currentProjectProvider;
            this.objectCache = objectCache;
            this.navigationHistory = navigationHistory;
            this.regionResetter = regionResetter;
        }

        /// <summary>
        /// A null id is allowed and resolved to the current project's id; ForceCloseProject passes
        /// the id it captured before clearing its own state, because by then GetCurrentProjectId
        /// would already return null.
        /// </summary>
        public void Execute(IIdObject projectId)
        {
            this.dispatcher.Action(() =>
                                   {
                                       // This runs inside the dispatched action, so a null id
                                       // picks up whatever project the provider reports at that
                                       // moment, which may itself be null.
                                       projectId = projectId ?? this.currentProjectProvider.GetCurrentProjectId();
                                       // With no id at all the closing event is skipped, but every
                                       // reset and navigation below still runs.
                                       if (projectId != null)
                                       {
                                           this.eventAggregator.GetEvent<ClosingProjectEvent>().Publish(new ClosingProjectEventArgs(projectId));
                                       }

                                       // The resets run after the closing event is published, so
                                       // subscribers to that event still see the regions, history
                                       // and caches of the project being closed.
                                       this.regionResetter.ClearRegions();
                                       this.navigationHistory.ResetHistory(false);
                                       this.objectCache.Reset();
                                       this.dataModelHierarchy.Reset();
                                       // Navigation comes after the resets so the project list and
                                       // update button are shown on emptied regions and do not
                                       // become entries of the cleared history.
                                       this.navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion");
                                       this.navigationRequestPerformer.PerformNavigation("UpdateButton", "CommissioningRegion");
                                       // The null-conditional keeps logging from throwing when no
                                       // id was found; the log then shows an empty id.
                                       Log.InfoFormat("Project closed [id:{0}]", projectId?.Id);
                                   });
            
        }
    }
}
