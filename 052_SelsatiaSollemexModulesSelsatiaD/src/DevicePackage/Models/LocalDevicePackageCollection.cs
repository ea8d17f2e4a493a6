namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using System;
    using Core.Contracts.DevicePackage;
    using Core.Contracts.Package;
    using DeviceCatalog.Interfaces;
    using DevicePackage.Interfaces;
    using Universal.Helper;

    /// <summary>
    /// Local device package collection class. 
    /// Collection of packages which are stored in the local folder.
    /// </summary>
    /// <seealso cref="LocalDevicePackageCollectionBase" />
    /// <seealso cref="ILocalDevicePackageCollection" />
    /// <seealso cref="ILocatableDevicePackageCollection" />
    public class LocalDevicePackageCollection : LocalDevicePackageCollectionBase, ILocatableDevicePackageCollection
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalDevicePackageCollection" /> class.
        /// </summary>
        /// <param name="packRetriever">The pack retriever.</param>
        /// <param name="packageFactory">The package factory.</param>
        /// <param name="pathProvider">The path provider.</param>
        /// <param name="fileSystemWatcher">The file system watcher.</param>
        public LocalDevicePackageCollection(
            IDevicePackageFileRetriever packRetriever,
            IPackageFactory packageFactory,
            Func<string, IDevicePackagePathProvider> pathProvider,
            IFileSystemWatcher fileSystemWatcher)
            : base(
                packRetriever,
                fileSystemWatcher,
                packageFactory,
                pathProvider(ZipFileFolderName),
                null)
        {
        }

        #endregion

        #region Properties, Indexers

        /// <summary>
        /// Gets the name of the zip file folder.
        /// </summary>
        /// <value>
        /// The name of the zip file folder.
        /// </value>
        public static string ZipFileFolderName => "DevicePackages";

        #endregion
    }
}
