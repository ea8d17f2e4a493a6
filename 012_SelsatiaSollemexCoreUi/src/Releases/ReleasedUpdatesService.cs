/*
 * Keeps one observable list of offered updates: at most one application release newer than the
 * installed component version, plus the newest firmware package for each type and variation that
 * no local package already covers. RefreshUpdates updates this list under a lock. It runs once in
 * the constructor and is queued on the dispatcher whenever the release service's NewRelease
 * changes or the firmware package collection raises a collection change. Entries are added and
 * removed in place, so bindings to Updates keep the same collection instance. An error during a
 * refresh is logged, and the list stays as far as that refresh got.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.Ui.Releases
{
    using Exception = System.Exception;
    public class ReleasedUpdatesService : BindableBase, IReleasedUpdatesService, IWeakEventListenerHost
    {
        private readonly IFirmwareUpdatePackageCollection firmwareUpdatePackageCollection;
        private readonly IObvobexReleaseService releaseService;
        private readonly IComponentVersions componentVersions;
        private readonly IReleasedUpdateItemViewModelFactory releasedUpdateItemViewModelFactory;
        /// <summary>
        /// Serializes refreshes, since the constructor runs one directly and the observers queue
        /// more through the dispatcher.
        /// </summary>
        private readonly object refreshUpdatesMutex = new object();
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ReleasedUpdatesService));

        #region implementation of IWeakEventListenerHost

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = 
            new WeakEventListenerCollection();
        #endregion

        #region Constructors

        public ReleasedUpdatesService(IFirmwareUpdatePackageCollection firmwareUpdatePackageCollection, 
            IObvobexReleaseService releaseService,
            IComponentVersions componentVersions,
            IReleasedUpdateItemViewModelFactory releasedUpdateItemViewModelFactory,
            IDispatcher dispatcher)
        {
            this.firmwareUpdatePackageCollection = firmwareUpdatePackageCollection;
            this.releaseService = releaseService;
            this.componentVersions = componentVersions;
            this.releasedUpdateItemViewModelFactory = releasedUpdateItemViewModelFactory;

            // A change of NewRelease only queues a refresh. The new value itself is ignored
            // because RefreshUpdates reads NewRelease again.
            PropertyObserverFactory
                .CreateStatic(releaseService,
                    () => releaseService.NewRelease,
                    ignore =>
                    {
                        dispatcher.Action(RefreshUpdates, DispatcherPriority.Normal);
                    }).Register(this);

            new CollectionObserverFactory().Observe(firmwareUpdatePackageCollection as INotifyCollectionChanged)
                .OnChangeDo(args =>
                {
                    // For Add and Remove actions, one refresh is queued inside
                    // DevicePackageCollectionChanged and another on the next line, so those
                    // changes refresh twice. Other actions refresh once.
                    DevicePackageCollectionChanged(args);
                    dispatcher.Action(RefreshUpdates, DispatcherPriority.Normal);
                }).Register(this);

            // The first fill runs synchronously on the constructing thread, so Updates is filled
            // as soon as the service exists.
            RefreshUpdates();
        }

        #endregion

        #region Methods

        #region Obvobex

        private IReleasedUpdateItemViewModel GetObvobexReleaseViewModel(IObvobexReleaseModel obvobexReleaseModel)
        {
            return this.releasedUpdateItemViewModelFactory.Create(obvobexReleaseModel);
        }

        private void AddObvobexReleaseViewModel(IObvobexReleaseModel obvobexReleaseModel)
        {
            // Nothing happens for a null release or for one that is not newer than the installed
            // version. Any existing application entry is then left as it is.
            if (obvobexReleaseModel != null && this.CheckObvobexVersion(obvobexReleaseModel))
            {
                if (this.Updates.Any(item => item.IsApplicationRelease))
                {
                    // Only this method adds application entries, and it adds at most one, so
                    // SingleOrDefault finds exactly that entry.
                    var existingItemViewModel = this.Updates.SingleOrDefault(item => item.IsApplicationRelease);
                    if (existingItemViewModel != null)
                    {
                        // The entry is swapped only when its version or URL changed. Removing and
                        // then adding moves it to the end of the list.
                        if(this.ObvobexVersionDiffers(obvobexReleaseModel, existingItemViewModel))
                        {
                            this.Updates.Remove(existingItemViewModel);
                            this.Updates.Add(this.GetObvobexReleaseViewModel(obvobexReleaseModel));
                        }
                    }
                }
                else
                {
                    this.Updates.Add(this.GetObvobexReleaseViewModel(obvobexReleaseModel));
                }
            }
        }
        
        private bool ObvobexVersionDiffers(IObvobexReleaseModel obvobexReleaseModel, IReleasedUpdateItemViewModel existingReleasedUpdateItemViewModel)
        {
            return !existingReleasedUpdateItemViewModel.Version.Equals(obvobexReleaseModel.Version.ToString())
                || !existingReleasedUpdateItemViewModel.Url.Equals(obvobexReleaseModel.Url);
        }

        /// <summary>
        /// The test is strictly greater, so a release equal to the installed Obvobex component
        /// version yields no entry.
        /// </summary>
        private bool CheckObvobexVersion(IObvobexReleaseModel itemViewModel)
        {
            // Compare with all bugfix part
            return itemViewModel.Version > componentVersions.Obvobex;
        }

        #endregion

        #region ReleasedDevice

        private bool IsPackageVersionAlreadyThere(IDownloadablePackage online, IPackageDeviceModel offline)
        {
            // A local package covers an online one only when both have the same Major / 100 and
            // the local version is equal or higher. With integer majors, online 203.1 against
            // local 205.0 gives 2 and 2, so it counts as covered. Online 301.0 gives 3, so it is
            // still offered.
            var majorFirmwareVersionOnline = online.FirmwareVersion.Major / 100;
            var majorFirmwareVersionOffline = offline.FirmwareVersion.Major / 100;

            return majorFirmwareVersionOnline == majorFirmwareVersionOffline && online.FirmwareVersion <= offline.FirmwareVersion;
        }

        private IReleasedUpdateItemViewModel GetPackageReleaseViewModel(IDownloadablePackage downloadablePackage)
        {
            return this.releasedUpdateItemViewModelFactory.Create(downloadablePackage);
        }

        private void AddPackageReleaseViewModel(IDownloadablePackage downloadablePackage)
        {
            if (this.IsDownloadablePackageNew(downloadablePackage))
            {
                this.Updates.Add(this.GetPackageReleaseViewModel(downloadablePackage));
            }
        }

        private bool IsDownloadablePackageNew(IDownloadablePackage downloadablePackage)
        {
            return !this.Updates.Any(item => this.IsPackageEquals(downloadablePackage, item));
        }

        private bool IsPackageEquals(IDownloadablePackage downloadablePackage, IReleasedUpdateItemViewModel item)
        {
            // The IsApplicationRelease test comes first, so PackageModel, which application
            // entries leave unset, is never read for them.
            return !item.IsApplicationRelease && downloadablePackage.PackageId.Equals(item.PackageModel.PackageId);
        }
        #endregion

        public Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<IReleasedUpdateItemViewModel> Updates { get; } =
            new SelsatiaObservableCollection<IReleasedUpdateItemViewModel>();

        #endregion

        #region Private Methods

        private void RefreshUpdates()
        {
            lock (this.refreshUpdatesMutex)
            {
                try
                {
                    // Both package sequences are copied once, so the queries below work on a fixed
                    // snapshot.
                    var downloadablePackages = this.firmwareUpdatePackageCollection.DownloadablePackages.ToList();
                    var offlinePackages = this.firmwareUpdatePackageCollection.LocalPackages.ToList();
                    var addedOnlinePackages = new List<IDownloadablePackage>();

                    // The application release is handled on every refresh, even when there are no
                    // downloadable packages.
                    this.AddObvobexReleaseViewModel(this.releaseService.NewRelease);
                    // With no downloadable packages, package entries from earlier refreshes stay
                    // in place, because the removal pass below only runs inside this block.
                    if (downloadablePackages.Any())
                    {
                        var distinctTypes = downloadablePackages.Select(p => p.Type).Distinct().ToList();

                        foreach (var type in distinctTypes)
                        {
                            var distinctVariationForType = downloadablePackages.Where(p => p.Type.Equals(type))
                                .Select(p => p.Variation)
                                .Distinct().ToList();

                            foreach (var variation in distinctVariationForType)
                            {
                                // For each type and variation, only the highest firmware version
                                // is considered, so older online packages get no entry.
                                var maxVersion = downloadablePackages.Where(p =>
                                    p.Type.Equals(type) && variation == p.Variation).Max(p => p.FirmwareVersion);
                                // If two packages share the type, variation and that top version,
                                // SingleOrDefault throws, and the catch below ends the whole
                                // refresh.
                                var downloadablePackage = downloadablePackages.SingleOrDefault(p =>
                                    p.Type.Equals(type) && variation == p.Variation && p.FirmwareVersion.Equals(maxVersion));

                                if (downloadablePackage != null)
                                {
                                    // The newest package is offered only when no local package of
                                    // the same type already covers it, as
                                    // IsPackageVersionAlreadyThere decides.
                                    if (!offlinePackages.Any(offlinePackage =>
                                            downloadablePackage.Type.Equals(offlinePackage.Type) &&
                                            this.IsPackageVersionAlreadyThere(downloadablePackage, offlinePackage)))
                                    {
                                        // The package is recorded even when its entry already
                                        // exists, which lets the removal pass below keep that
                                        // entry.
                                        addedOnlinePackages.Add(downloadablePackage);
                                        this.AddPackageReleaseViewModel(downloadablePackage);
                                    }
                                }
                            }
                        }

                        // Iterates over a copy because entries are removed from Updates. Package
                        // entries not chosen this time, for example ones now covered by a local
                        // package, are dropped.
                        foreach (var itemViewModel in this.Updates.ToList())
                        {
                            if (!itemViewModel.IsApplicationRelease && !addedOnlinePackages.Any(item => this.IsPackageEquals(item, itemViewModel)))
                            {
                                this.Updates.Remove(itemViewModel);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only the message is logged. The exception is swallowed, so neither the event
                    // handlers nor the constructor fail.
                    Log.Error("An error occured while reading online downloads file (" + e.Message + ").");
                }
            }
        }

        private void DevicePackageCollectionChanged(NotifyCollectionChangedEventArgs collectionChangedEventArgs)
        {
            switch (collectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    // Queues through the static Dispatch helper rather than the injected
                    // dispatcher. Replace, Move and Reset fall through without queuing a refresh
                    // here.
                    Dispatch.Action(() => this.RefreshUpdates(), DispatcherPriority.Normal);
                    break;
            }
        }
        #endregion
    }
}
