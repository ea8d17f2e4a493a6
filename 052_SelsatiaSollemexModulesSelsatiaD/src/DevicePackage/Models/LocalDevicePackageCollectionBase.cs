/*
 * Loads device packages from the package folder into the collection and keeps the collection in
 * step with that folder. The constructor starts a background load of every zip the file retriever
 * returns. It then subscribes to a file system watcher, so updated files are added and deleted
 * files are removed by path. InitializeAsync hands out that one load task so callers can await the
 * first pass. Copy places a new package in the folder with watcher events paused and adds it
 * directly, while Delete only removes the file from disk.
 */
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    /// <summary>
    /// Object holding all device packages  from local file system
    /// </summary>
    public abstract class LocalDevicePackageCollectionBase
        : DevicePackageCollectionBase<IPackageDeviceModel>, ILocalDevicePackageCollection
    {
        /// <summary>
        /// pattern for device package file searching 
        /// </summary>
        private const string DevicePackageSearchPattern = "*.zip";
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LocalDevicePackageCollectionBase));
        private readonly IFileSystemWatcher appDataPathWatcher;
        private readonly IPackageFactory packageFactory;
        private readonly IDevicePackagePathProvider packagePathProvider;
        /// <summary>
        /// Object to retrieve all fileaccess objects
        /// </summary>
        private readonly IDevicePackageFileRetriever devicePackageFileRetriever;
        private readonly Task parseDevicePackageTask;

        /// <summary>
        /// instantiates the LocalDevicePackageCollectionBase
        /// </summary>
        /// <param name="packRetriever"></param>
        /// <param name="fileSystemWatcher"></param>
        /// <param name="packageFactory"></param>
        /// <param name="packagePathProvider"></param>
        /// <param name="currentCulture"></param>
        protected LocalDevicePackageCollectionBase(
            IDevicePackageFileRetriever packRetriever,
            IFileSystemWatcher fileSystemWatcher,
            IPackageFactory packageFactory,
            IDevicePackagePathProvider packagePathProvider,
            CultureInfo currentCulture = null)
        {
            this.devicePackageFileRetriever = packRetriever;
            this.CurrentUiCulture = currentCulture;
            this.packagePathProvider = packagePathProvider;
            this.appDataPathWatcher = fileSystemWatcher;
            this.packageFactory = packageFactory;
            // Initialize runs synchronously until its first await, so file enumeration and the
            // per-file tasks start here, before the watcher is registered below.
            this.parseDevicePackageTask = this.Initialize();
            this.appDataPathWatcher.ObserveFolder(packagePathProvider.DevicePackagePath, DevicePackageSearchPattern)
                .OnUpdateDo(e => { this.AddDevicePackageModel(e); })
                .OnDeleteDo(this.RemoveDevicePackageModel);
        }

        /// <summary>
        /// Gets the package path
        /// </summary>
        public string PackagesPath
        {
            // Falls back to an empty string when there is no provider or path, and Copy then uses
            // that empty string as the folder part of the target.
            get { return this.packagePathProvider?.DevicePackagePath ?? string.Empty; }
        }

        /// <summary>
        /// Set only from the constructor, null when no culture is passed, and forwarded to the
        /// package factory on every create call.
        /// </summary>
        protected virtual CultureInfo CurrentUiCulture { get; }

        /// <summary>
        /// Adds a <see cref="IPackageDeviceModel"/> from a local file path 
        /// </summary>
        /// <param name="fullPath">file path to .zip</param>
        /// <returns>the created <see cref="IPackageDeviceModel"/></returns>
        public virtual IPackageDeviceModel AddDevicePackageModel(string fullPath)
        {
            var dm = this.packageFactory.CreateDevice(fullPath, this.CurrentUiCulture);
            // Skips adding when the factory returns null or an entry with the same PackageId is
            // already present, but still returns the created model.
            if (dm != null && this[dm.PackageId] == null)
            {
                this.Add(dm);
            }
            return dm;
        }

        public Task InitializeAsync()
        {
            return this.parseDevicePackageTask;
        }

        public void Copy(string filename)
        {
            // Builds the destination from the folder and the source file name: PackagesPath
            // C:\Pkgs and source D:\in\a.zip give C:\Pkgs\a.zip. A source that is already at that
            // path is left alone.
            var targetFile = $@"{this.PackagesPath}\{System.IO.Path.GetFileName(filename)}";
            if (filename.Equals(targetFile))
            {
                return;
            }

            try
            {
                // Watcher events are turned off during the copy so the update callback does not
                // also add the file. The finally block turns them back on even when copying or
                // parsing fails.
                this.appDataPathWatcher.EnableRaisingEvents = false;
                this.appDataPathWatcher.Copy(filename, targetFile);
                this.AddDevicePackageModel(targetFile);
            }
            finally
            {
                this.appDataPathWatcher.EnableRaisingEvents = true;
            }
        }

        public void Delete(IPackageDeviceModel model)
        {
            // Only the file is deleted here. Removing any collection entry is left to the
            // watcher's delete callback, which matches entries by FilePath.
            System.IO.File.Delete(model.FilePath);
            Log.Info(
                $"Device package deleted [{model.Type}, {model.FirmwareVersion}]");
        }

        /// <summary>
        /// Removes a <see cref="IPackageDeviceModel"/> by its file path
        /// </summary>
        /// <param name="fullPath">absolute file path to .zip file</param>
        private void RemoveDevicePackageModel(string fullPath)
        {
            var deviceModel = this.Items.FirstOrDefault(i => i.FilePath == fullPath);
            if (deviceModel != null)
            {
                this.Remove(deviceModel);
            }
        }

        private async Task Initialize()
        {
            var start = DateTime.Now;
            var tasks = new System.Collections.Generic.List<Task>();
            // Each file is parsed on its own thread-pool task, so packages are built in parallel
            // and added in no fixed order.
            this.devicePackageFileRetriever.Get(this.packagePathProvider.DevicePackagePath).ForEach(
                fileAccess => { tasks.Add(Task.Run(() => { this.CreatePackageFromFile(fileAccess); })); });
            // CreatePackageFromFile catches its own exceptions, so one bad file does not fault
            // this wait or the task that InitializeAsync returns.
            await Task.WhenAll(tasks.ToArray()).ConfigureAwait(false);
            var end = DateTime.Now;
            Log.Debug($"loaded {Count} dev package(s) in {(end - start).TotalSeconds} seconds");
        }

        private void CreatePackageFromFile(IFileAccess fileAccess)
        {
            try
            {
                var metaData = this.packageFactory.CreateDevice(fileAccess, this.CurrentUiCulture);
                if (metaData != null)
                {
                    this.Add(metaData);
                }
            }
            catch (Exception exception)
            {
                Log.Warn("File " + fileAccess.FileName + " is not a valid firmware update file (" + exception.Message +
                         ").");
            }
        }
    }
}
