/*
 * Holds metadata packages stored in the MetaDataPackages folder and also builds packages from file
 * accesses placed on a shared queue. The base class loads and watches the folder. This class
 * drains the queue once at construction and again on every change the queue reports. Each queued
 * item goes through the same create-and-deduplicate step that Add uses.
 */
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    /// <summary>
    /// Object holding all <see cref="IMetaDataFile"/>s 
    /// </summary>
    public class MetaDataPackageCollection
        : LocalDevicePackageCollectionBase, IMetaDataPackageCollection, ILocalizedDevicePackageCollection, IWeakEventListenerHost
    {
        private readonly IMetaDataDevicePackageReferenceQueue metaDataDevicePackageReferenceQueue;
        private readonly Func<IFileAccess, IPackageDeviceModel> addPackageFromFileAccess;

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public MetaDataPackageCollection(
            IDevicePackageFileRetriever packRetriever,
            IPackageFactory packageFactory,
            Func<string, IDevicePackagePathProvider> pathProviderProvider,
            IFileSystemWatcher fileSystemWatcher,
            IMetaDataDevicePackageReferenceQueue metaDataDevicePackageReferenceQueue,
            ICultureInfoHelper cultureInfo)
            : base(packRetriever, fileSystemWatcher, packageFactory, pathProviderProvider.Invoke(ZipFileFolderName), cultureInfo.UiCulture)
        {
            // The delegate is assigned before the first queue read, since ReadFromQueue invokes it
            // without a null check.
            this.addPackageFromFileAccess = (IFileAccess fileAccess) =>
                                                AddMetaDataPackageFromDevicePackage(packageFactory, fileAccess);
            this.metaDataDevicePackageReferenceQueue = metaDataDevicePackageReferenceQueue;
            this.ReadFromQueue();
            // The change listener is registered against this object, which exposes
            // WeakEventListenerCollection as its IWeakEventListenerHost.
            new CollectionObserverFactory().Observe(this.metaDataDevicePackageReferenceQueue)
                .OnChangeDo(_ => this.ReadFromQueue())
                .Register(this);
        }

        public static string ZipFileFolderName => "MetaDataPackages";

        public void Add(IFileAccess fileAccess)
        {
            // The null-conditional call makes this a no-op if it is reached while the base
            // constructor is still running, before the delegate is set.
            this.addPackageFromFileAccess?.Invoke(fileAccess);
        }

        private IPackageDeviceModel AddMetaDataPackageFromDevicePackage(
            IPackageFactory packageFactory,
            IFileAccess zipFile)
        {
            var metaData = packageFactory.CreateDevice(zipFile, this.CurrentUiCulture);
            // A null result or a PackageId that is already present leaves the collection
            // unchanged, and the new model is returned either way.
            if (metaData != null && this[metaData.PackageId] == null)
            {
                base.Add(metaData);
            }

            return metaData;
        }

        private void ReadFromQueue()
        {
            IFileAccess fileAccess;
            // TryTake is called until it fails, so every item queued before or during the loop is
            // consumed in one pass.
            while (this.metaDataDevicePackageReferenceQueue.TryTake(out fileAccess))
            {
                this.addPackageFromFileAccess.Invoke(fileAccess);
            }
        }
    }
}
