/*
 * Tears down the state of an open project: it announces the closing, clears the regions,
 * navigation history, object cache, service view models and data model hierarchy, then optionally
 * navigates to the user project list and logs the closed id. All collaborators arrive through the
 * constructor, and Execute is the single entry point, keeping no state of its own between calls.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Cultures;
using Selsatia.Sollemex.Universal.Interfaces.Service;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Microsoft.Practices.Prism.Events;
using ICloseProjectManager = Sollemex.LegacyModule.Contracts.Project.ICloseProjectManager;
using IServiceViewModelCollection = Sollemex.LegacyModule.Contracts.IServiceViewModelCollection;

namespace Sollemex.LegacyModule.Project
{
    public class CloseProjectManager : ICloseProjectManager
    {
        private readonly IRegionResetter regionResetter;
        private readonly INavigationHistory navigationHistory;
        private readonly IObjectCache objectCache;
        private readonly IServiceViewModelCollection serviceViewModelCollection;
        private readonly IEventAggregator eventAggregator;
        private readonly IDataModelHierarchy dataModelHierarchy;
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        public CloseProjectManager(IRegionResetter regionResetter, 
            INavigationHistory navigationHistory, IObjectCache objectCache,
            IServiceViewModelCollection serviceViewModelCollection,
            IEventAggregator eventAggregator,
            IDataModelHierarchy dataModelHierarchy,
            INavigationRequestPerformer navigationRequestPerformer)
        {
            this.eventAggregator = eventAggregator;
            this.dataModelHierarchy = dataModelHierarchy;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.serviceViewModelCollection = serviceViewModelCollection;
            this.objectCache = objectCache;
            this.navigationHistory = navigationHistory;
            this.regionResetter = regionResetter;
        }

        /// <summary>
        /// The closing event is published before any reset, so subscribers still see the project's
        /// regions, cache and hierarchy. The resets then run in a fixed order, and the navigation,
        /// when asked for, happens only after every reset.
        /// </summary>
        public void Execute(IIdObject projectId, bool gotoUserProject = false)
        {
            eventAggregator.GetEvent<ClosingProjectEvent>().Publish(new ClosingProjectEventArgs(projectId));

            regionResetter.ClearRegions();
            navigationHistory.ResetHistory();
            objectCache.Reset();
            serviceViewModelCollection.Reset();
            dataModelHierarchy.Reset();

            if (gotoUserProject)
            {
                // Replaces the MiddleRegion content with the UserProjects view;
                // CurrentProjectProvider passes false, so its closes never reach this.
                navigationRequestPerformer.PerformNavigation("UserProjects", "MiddleRegion", null, true);
            }
            
            // The null-conditional lets a null projectId still be logged, with an empty id.
            Log.InfoFormat("Project closed [id:{0}]", projectId?.Id);
        }

        /// <summary>
        /// One logger shared by all instances, named after this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof (CloseProjectManager));
    }
}
