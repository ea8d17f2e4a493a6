/*
 * Keeps the list of device packages that can be downloaded in step with the release file read from
 * local storage. The constructor loads the list once, then watches the online provider's
 * NewReleasesAvailable property and reloads when it changes. Each reload parses the local release
 * file, drops packages whose id is no longer listed and adds those whose id is new. Packages
 * already present are kept as they are, even if the parsed entry for that id differs.
 */
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    public class DownloadableDevicePackageCollection : DevicePackageCollectionBase<IDownloadablePackage>, IDownloadableDevicePackageCollection, IWeakEventListenerHost
    {
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public DownloadableDevicePackageCollection(IOnlineReleaseFileProvider onlineFileProvider, 
                                                   IOfflineReleaseFileProvider offlineFileProvider,
                                                   IDownloadablePackagesParser downloadablePackagesParser)
        {
            this.onlineFileProvider = onlineFileProvider;
            this.offlineFileProvider = offlineFileProvider;
            this.downloadablePackagesParser = downloadablePackagesParser;
            // The first read happens before the observer is registered and ignores
            // NewReleasesAvailable.
            UpdateDownloadablePackagesList(true);

            PropertyObserverFactory.CreateStatic(this.onlineFileProvider,
                                                 () => this.onlineFileProvider.NewReleasesAvailable,
                                                 ignore => { UpdateDownloadablePackagesList(false); },
                                                 false)
                                   .Register(this);
        }
        private readonly IOnlineReleaseFileProvider onlineFileProvider;
        private readonly IOfflineReleaseFileProvider offlineFileProvider;
        private readonly IDownloadablePackagesParser downloadablePackagesParser;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DownloadableDevicePackageCollection));

        private void UpdateDownloadablePackagesList(bool initialRead = false)
        {
            // On observer calls initialRead is false, so a change of NewReleasesAvailable to false
            // reads nothing.
            var read = (onlineFileProvider.NewReleasesAvailable || initialRead);
            if (read)
            {
                var packages = ReadPackagesList();
                // A null result, from a missing file or a parse error, leaves the current list
                // untouched instead of emptying it. Otherwise each removal raises its own Remove
                // event, and the additions raise one Add event, which may be empty.
                if (packages != null)
                {
                    // search and remove obsolete packages, no longer available online
                    Items.ToList()
                         .Where(item => packages.All(online => online.PackageId != item.PackageId))
                         .ForEach(item => { Remove(item); });

                    // search all new packages, will be added into collection
                    Add(packages.Where(online => Items.All(item => item.PackageId != online.PackageId)).ToArray());
                    // The message differs only by initialRead, and it is logged whenever a parsed
                    // list was applied, even if nothing changed.
                    Log.Debug(initialRead
                                  ? "Initialized list of available device packages from local list."
                                  : "Update list of available device packages from online service.");
                }
            }
        }
        /// <summary>
        /// Returns the parsed packages or null; exceptions thrown by Parse are logged and turned
        /// into null.
        /// </summary>
        private IEnumerable<IDownloadablePackage> ReadPackagesList()
        {
            var document = offlineFileProvider.ReadLocalReleaseFile();
            if (document != null)
            {
                try
                {
                    return downloadablePackagesParser.Parse(document);
                }
                catch (Exception ex)
                {
                    Log.Error($"Error while reading list of available application release ({ex}).");
                }
            }
            else
            {
                Log.Info("No local release file found).");
            }
            return null;
        }
    }
}
