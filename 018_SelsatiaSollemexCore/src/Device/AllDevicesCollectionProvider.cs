/*
 * Builds and caches one observable collection of all device models in the open project by reading
 * each project part's device child collection from a repository. GetAllDevices rebuilds the cache
 * on its first call with a project open, after the open project changes, or after a
 * ClosingProjectEvent sets the refetch flag. Otherwise it returns the same instance. Each per-part
 * collection is paired with the combined one through a CollectionSynchronizer that the provider
 * keeps referenced. GetAllPhysicalDevices filters the cache, while GetSubDevices reads from a
 * fresh repository on every call without caching.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;
using ClosingProjectEvent = Selsatia.Sollemex.Core.Contracts.Projects.ClosingProjectEvent;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Device
{
    public class AllDevicesCollectionProvider : IAllDevicesCollectionProvider
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IEnumerable<IProjectPartService> projectPartServices;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Holds every synchronizer created by GetAllDevices so each stays referenced as long as
        /// the provider lives; entries accumulate across rebuilds.
        /// </summary>
        private readonly IList<CollectionSynchronizer<IDeviceModel>> collectionObserver = new List<CollectionSynchronizer<IDeviceModel>>();
        /// <summary>
        /// True until the first completed build, so the first call with an open project always
        /// fetches.
        /// </summary>
        private bool neverFetchedDeviceCollection = true;
        /// <summary>
        /// The project the cache was built for; ProjectHasChanged compares it with the currently
        /// open project.
        /// </summary>
        private IServiceObject currentProject;
        /// <summary>
        /// Null until the first fetch, so GetAllDevices returns null if no project has been open
        /// yet.
        /// </summary>
        private SelsatiaObservableCollection<IDeviceModel> allDeviceModelCollection;
        /// <summary>
        /// Set on ClosingProjectEvent and cleared after a rebuild, so reopening the same project
        /// still triggers a refetch.
        /// </summary>
        private bool mustRefetch;

        public AllDevicesCollectionProvider(ICurrentProjectProvider currentProject, IEventAggregator eventAggregator, IEnumerable<IProjectPartService> projectPartServices, IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = currentProject;
            this.projectPartServices = projectPartServices;
            this.repositoryFactory = repositoryFactory;
            eventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(ignore => mustRefetch = true);
        }

        public IEnumerable<IDeviceModel> GetAllPhysicalDevices()
        {
            // Without an open project, returns an empty list instead of the last cached devices.
            if (currentProjectProvider.IsProjectOpen())
                return GetAllDevices().Where(d => d.IsPhysicalDevice);
            return new List<IDeviceModel>();
        }

        public IEnumerable<TDeviceModel> GetSubDevices<TDeviceModel>(IDeviceModel physicalDevice) where TDeviceModel : class, IDeviceModel
        {
            // A new repository is created and disposed for each call; results are not cached,
            // unlike GetAllDevices.
            using (var repository = repositoryFactory.CreateRepository())
                return repository.GetChildCollection<TDeviceModel>(physicalDevice, QualifiedName.SubDevices);
        }
        
        public IObservableCollection<IDeviceModel> GetAllDevices()
        {
            if (currentProjectProvider.IsProjectOpen())
            {
                // The || short-circuits, so ProjectHasChanged is not evaluated before the first
                // fetch, while currentProject is still null.
                if (neverFetchedDeviceCollection || ProjectHasChanged() || mustRefetch)
                {
                    currentProject = currentProjectProvider.GetCurrentOpenedProject();
                    using (var repository = repositoryFactory.CreateRepository())
                    {
                        // A new instance replaces the old one, so callers still holding the
                        // previous collection do not see the rebuilt contents.
                        allDeviceModelCollection = new SelsatiaObservableCollection<IDeviceModel>();
                        
                        // Project part services whose ProjectPart is null contribute nothing.
                        foreach (var projectPart in projectPartServices.Select(pp => pp.ProjectPart).Where(pp => pp != null))
                        {
                            var singleDevices = repository.GetChildCollection<IDeviceModel>(projectPart, QualifiedName.Devices);
                            // Existing items are copied in first, and only then is the
                            // synchronizer attached.
                            singleDevices.Foreach(allDeviceModelCollection.Add);
                            collectionObserver.Add(new CollectionSynchronizer<IDeviceModel>(singleDevices, allDeviceModelCollection, new WeakCollectionChangeEventManagerProvider()));
                        }
                    }
                    
                    // The flags are cleared only after the repository work finishes, so if
                    // fetching throws, the next call tries again.
                    neverFetchedDeviceCollection = false;
                    mustRefetch = false;
                }
            }

            // With no project open, this returns the last built collection, or null, unlike
            // GetAllPhysicalDevices.
            return allDeviceModelCollection;
        }
        
        private bool ProjectHasChanged()
        {
            // True when the project the cache was built for is no longer the open one.
            return !currentProjectProvider.IsProjectOpen(currentProject);
        }
    }
}
