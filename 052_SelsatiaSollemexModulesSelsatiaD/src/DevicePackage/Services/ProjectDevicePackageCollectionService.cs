/*
 * Keeps an observable list that pairs each package file stored in the open project with the device
 * package read from it. The list is built lazily on first access from the project package
 * collection. An observer registered on that collection then mirrors its adds, removes and resets
 * into the list. Project opened and closed events rebuild or clear the list. The removal methods
 * use the list to delete stored packages that share a device type with kept ones but are not kept
 * themselves.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Services
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using Prism.Events;
    
    public class ProjectDevicePackageCollectionService : IProjectDevicePackageCollectionService, IWeakEventListenerHost
    {
        private readonly Func<IFileModel, IPackageDeviceModel, IProjectDevicePackageFileMapping> 
            packageFileMappingCreator;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly IProjectDevicePackageService projectDevicePackageService;

        /// <summary>
        /// Created on the first read of PackageFileMappings or by a project event handler that
        /// reads Value. The factory decides between an empty and a filled list at that moment.
        /// </summary>
        private readonly Lazy<SelsatiaObservableCollection<IProjectDevicePackageFileMapping>> 
            packageMapping;

        /// <summary>
        /// Holds the collection observer registered in GetCurrentPackageMapping, with this service
        /// as its host.
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public ProjectDevicePackageCollectionService(
            IRepositoryFactory repositoryFactory, 
            ICurrentProjectProvider currentProjectProvider, 
            IEventAggregator eventAggregator,
            IProjectDevicePackageService projectDevicePackageService,
            Func<IFileModel, IPackageDeviceModel, IProjectDevicePackageFileMapping> packageFileMappingCreator)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.projectDevicePackageService = projectDevicePackageService;
            this.packageFileMappingCreator = packageFileMappingCreator;

            this.packageMapping = new Lazy<SelsatiaObservableCollection<IProjectDevicePackageFileMapping>>(
                () =>
                    {
                        // With no project open, the list starts empty and no observer is
                        // registered. The list is filled later by HandleProjectOpened, which then
                        // sees the value as created.
                        if (!this.currentProjectProvider.IsProjectOpen())
                        {
                            return new SelsatiaObservableCollection<IProjectDevicePackageFileMapping>();
                        }

                        return new SelsatiaObservableCollection<IProjectDevicePackageFileMapping>
                            {
                                this.GetCurrentPackageMapping()
                            };
                    });

            // With a null aggregator no subscriptions are made, and the list then does not follow
            // project opens and closes.
            eventAggregator?.GetEvent<OpenedProjectEvent>()?.Subscribe(this.HandleProjectOpened);
            eventAggregator?.GetEvent<ClosedProjectEvent>()?.Subscribe(this.HandleProjectClosed);
        }

        public IObservableCollection<IProjectDevicePackageFileMapping> PackageFileMappings => this.packageMapping.Value;

        public void RemoveUnnecessaryProjectPackages(IRepository repository, params IPhysicalDeviceModel[] keptDevices)
        {
            // Both public overloads reduce their models to distinct package ids before the shared
            // removal.
            this.RemoveUnnecessaryProjectPackages(repository, (from pack in keptDevices select pack.PackageId).Distinct().ToArray());
        }

        public void RemoveUnnecessaryProjectPackages(IRepository repository, params IPackageDeviceModel[] keptPackages)
        {
            this.RemoveUnnecessaryProjectPackages(repository, (from pack in keptPackages select pack.PackageId).Distinct().ToArray());
        }

        /// <summary>
        /// For each kept id, deletes every package of the same device type that is not itself kept.
        /// Ids of other types are left alone.
        /// </summary>
        private void RemoveUnnecessaryProjectPackages(IRepository repository, params string[] keptPackages)
        {
            foreach (var packageId in keptPackages)
            {
                var packageType = DevicePackageIdBuilder.GetType(packageId);

                // Example: kept ids of types A and B, and stored files A3 and B2 that are not
                // kept. The pass for the A id deletes A3, and the pass for the B id deletes B2.
                // ToList copies the matches first, so the loop iterates a copy while the deletions
                // go to the repository.
                foreach (var removedPackage in this.packageMapping.Value.Where(pack => !keptPackages.Contains(pack.PackageId) && DevicePackageIdBuilder.GetType(pack.PackageId).Equals(packageType)).ToList())
                {
                    this.projectDevicePackageService.DeletePackage(removedPackage.FileModel, repository);
                }
            }
        }

        private IEnumerable<IProjectDevicePackageFileMapping> GetCurrentPackageMapping()
        {
            // This repository only reads the file collection. The returned mappings are enumerated
            // lazily after it is disposed, so CreatePackageMappingFromFiles opens its own
            // repository to read the packages.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var projectFiles = this.projectDevicePackageService.Read(this.currentProjectProvider.GetCurrentOpenedProject(), repository);

                // Registers the observer with this service as host, so later changes to the stored
                // files flow into HandleCollectionChanged.
                new CollectionObserverFactory().Observe(projectFiles).OnChangeDo(this.HandleCollectionChanged).Register(this);

                return this.CreatePackageMappingFromFiles(projectFiles);
            }
        }

        /// <summary>
        /// This is an iterator, so the repository is created when enumeration starts and disposed
        /// when it ends. Each file is read into its package through the package service.
        /// </summary>
        private IEnumerable<IProjectDevicePackageFileMapping> CreatePackageMappingFromFiles(IEnumerable<IFileModel> projectFiles)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                foreach (var file in projectFiles)
                {
                    yield return this.packageFileMappingCreator(file, this.projectDevicePackageService.GetPackageFromFile(file, repository));
                }
            }
        }

        private void HandleCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            // Add maps only the new files and appends them. Remove drops mappings whose FileModel
            // equals a removed file. Reset empties the list. Replace and Move leave the list
            // unchanged, so a replaced file keeps its old mapping.
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.packageMapping.Value.AddRange(this.CreatePackageMappingFromFiles(eventArgs.NewItems.OfType<IFileModel>()));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.packageMapping.Value.RemoveRange(this.GetPackageMappings(eventArgs.OldItems.OfType<IFileModel>()).ToArray());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.packageMapping.Value.Clear();
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }

            return;
        }

        private IEnumerable<IProjectDevicePackageFileMapping> GetPackageMappings(IEnumerable<IFileModel> fileModels)
        {
            // Filters a snapshot of the list. The caller materializes the result with ToArray
            // before RemoveRange changes the list.
            return this.packageMapping.Value.ToList()
                                        .Where(packageFileMapping => fileModels.Contains(packageFileMapping.FileModel));
        }

        private void HandleProjectOpened(OpenProjectEventArgs eventArgs)
        {
            // If the list was never read, nothing happens here, because the first read builds it
            // for the newly opened project.
            if (this.packageMapping.IsValueCreated)
            {
                this.packageMapping.Value.Clear();
                this.packageMapping.Value.AddRange(this.GetCurrentPackageMapping());
            }
        }

        private void HandleProjectClosed(SelsatiaEventArgs eventArgs)
        {
            // Reading Value here builds the list if it did not exist yet, and then empties it.
            this.packageMapping.Value.Clear();
        }
    }
}
