namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using Contracts;
    using Core.Contracts.DevicePackage;
    using Core.Contracts.Package;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.Logging;

    /// <summary>
    /// Device package collection containing local and downloadable package information used for firmware updates.
    /// </summary>
    public class FirmwareUpdatePackageCollection : DevicePackageCollectionBase<IPackageInformation>,
        IFirmwareUpdatePackageCollection, IWeakEventListenerHost
    {
        #region Fields

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(FirmwareUpdatePackageCollection));

        private readonly IDownloadableDevicePackageCollection downloadableDevicePackageCollection;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        private readonly IFirmwareVersionRangeCalculator firmwareVersionRangeCalculator;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdatePackageCollection"/> class.
        /// </summary>
        /// <param name="downloadableDevicePackageCollection">The source package collection with all information about available versions in the catalog.</param>
        /// <param name="localDevicePackageCollection">The source package collection with information about deviceModels versions in the file system.</param>
        /// <param name="firmwareVersionRangeCalculator">The max and min version calculator.</param>
        public FirmwareUpdatePackageCollection(
            IDownloadableDevicePackageCollection downloadableDevicePackageCollection,
            ILocalDevicePackageCollection localDevicePackageCollection,
            IFirmwareVersionRangeCalculator firmwareVersionRangeCalculator)
        {
            this.downloadableDevicePackageCollection = downloadableDevicePackageCollection;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.firmwareVersionRangeCalculator = firmwareVersionRangeCalculator;

            // Both sources are observed so the merged list follows later changes; only Add and
            // Remove notifications are acted on, so a Reset or Replace in a source leaves this
            // collection unchanged.
            new CollectionObserverFactory()
                .Observe(this.localDevicePackageCollection)
                .OnChangeDo(this.UpdateUpdatablePackages)
                .Register(this);

            new CollectionObserverFactory()
                .Observe(this.downloadableDevicePackageCollection)
                .OnChangeDo(this.UpdateUpdatablePackages)
                .Register(this);

            // Local packages are added before downloadable ones so that, for a package ID present
            // in both, the local entry wins; the downloadable one is then skipped because an
            // existing non-downloadable entry is never replaced.
            this.AddOrUpdateFirmwarePackages(this.localDevicePackageCollection);
            this.AddOrUpdateFirmwarePackages(this.downloadableDevicePackageCollection);
        }

        #endregion

        #region Properties, Indexers

        /// <summary>
        /// Gets the weak event listener collection of the collection observers.
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        /// <summary>
        /// Gets the downloadable packages within this instance.
        /// </summary>
        /// <value>
        /// The downloadable packages.
        /// </value>
        public IEnumerable<IDownloadablePackage> DownloadablePackages =>
            this.OfType<IDownloadablePackage>();

        /// <summary>
        /// Gets all local package models within this instance.
        /// </summary>
        /// <value>
        /// The local package models.
        /// </value>
        public IEnumerable<IPackageDeviceModel> LocalPackages =>
            this.OfType<IPackageDeviceModel>();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the latest matching version in this instance.
        /// </summary>
        /// <param name="typeCode">The type code.</param>
        /// <param name="version">The version.</param>
        /// <returns>
        /// An instance of <see cref="IPackageInformation" /> matching the requested parameters.
        /// </returns>
        public IPackageInformation GetLatestMatchingVersion(string typeCode, Version version)
        {
            // A negative minimum or maximum means that bound is not applied; with both negative,
            // every package of the type code is a candidate.
            var minMajorVersion = this.firmwareVersionRangeCalculator.CalculateMinimum(version);
            var maxMajorVersion = this.firmwareVersionRangeCalculator.CalculateMaximum(version);
            
            IEnumerable<IPackageInformation> matchingTypeCodeOrByPackageId = this.GetDevicesByTypeCode(typeCode);

            // filter minMajorVersion and maxMajorVersion
            if (minMajorVersion >= 0 && maxMajorVersion >= 0)
            {
                // The lower bound is inclusive and the upper exclusive: for minimum 2 and maximum
                // 4, majors 2 and 3 match, 4 does not.
                matchingTypeCodeOrByPackageId = matchingTypeCodeOrByPackageId.Where(
                    cim => cim.FirmwareVersion.Major >= minMajorVersion && cim.FirmwareVersion.Major < maxMajorVersion);
            }
            else if (minMajorVersion >= 0)
            {
                matchingTypeCodeOrByPackageId =
                    matchingTypeCodeOrByPackageId.Where(cim => cim.FirmwareVersion.Major >= minMajorVersion);
            }
            else if (maxMajorVersion >= 0)
            {
                matchingTypeCodeOrByPackageId =
                    matchingTypeCodeOrByPackageId.Where(cim => cim.FirmwareVersion.Major < maxMajorVersion);
            }

            // Picks the candidate with the highest firmware version, or null when no package
            // matches.
            var firstVersion = matchingTypeCodeOrByPackageId.SingleOrDefaultMax(cim => cim.FirmwareVersion);
            return firstVersion;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the updatable packages from the collection change.
        /// </summary>
        /// <param name="args">The event args.</param>
        private void UpdateUpdatablePackages(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddOrUpdateFirmwarePackages(args.NewItems.OfType<IPackageInformation>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveOrUpdateFirmwarePackages(args.OldItems.OfType<IPackageInformation>());
                    break;
            }
        }

        /// <summary>
        /// Adds or updates the firmware packages.
        /// </summary>
        /// <param name="items">The items.</param>
        private void AddOrUpdateFirmwarePackages(IEnumerable<IPackageInformation> items)
        {
            foreach (var item in items)
            {
                // The collection holds at most one entry per package ID: a new item is added when
                // the ID is absent, and replaces the entry only when that entry is a downloadable
                // package.
                var inFirmwareUpdates = this[item.PackageId];
                if (inFirmwareUpdates == null)
                {
                    this.Add(item);
                    Log.Debug($"Added {item.PackageId} to firmware updates.");
                }
                else if (inFirmwareUpdates is IDownloadablePackage)
                {
                    // Removing before adding keeps the ID unique; the reverse order would briefly
                    // hold two entries with the same ID.
                    this.Remove(inFirmwareUpdates);
                    this.Add(item);
                    Log.Debug($"Updated {item.PackageId}(local) in firmware updates.");
                }
            }
        }

        /// <summary>
        /// Removes or updates the firmware packages.
        /// </summary>
        /// <param name="items">The items.</param>
        private void RemoveOrUpdateFirmwarePackages(IEnumerable<IPackageInformation> items)
        {
            foreach (var item in items)
            {
                // When a local package is removed, its downloadable counterpart, if the catalog
                // has one, takes its place so the package stays offered for update.
                var downloadable = this.downloadableDevicePackageCollection[item.PackageId];
                // replace the local entry with the downloadable entry
                if (item is IPackageDeviceModel && downloadable != null)
                {
                    this.Remove(item);
                    this.Add(downloadable);
                    Log.Info($"Updated {item.PackageId}(download) in firmware updates.");
                }
                else if (item is IPackageDeviceModel || this.localDevicePackageCollection[item.PackageId] == null)
                {
                    this.Remove(item);
                    Log.Info($"Removed {item.PackageId} from firmware updates.");
                }
            }
        }

        #endregion
    }
}
