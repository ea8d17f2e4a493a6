/*
 * Downloads firmware packages over HTTP into the temp directory and loads them through the device
 * catalog, with one download task per package shared between callers. GetPackage finds or starts a
 * task in the newlyDownloadedPackages dictionary. DownloadPackage streams the response to a file
 * and turns it into a package model. RemovePackage drops dictionary entries when matching packages
 * leave the local package collection, and AnyDownloadInProgress reads the same dictionary to
 * report unfinished tasks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;

using JetBrains.Annotations;

using log4net;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Http;


namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class DownloadPackageService : IDownloadPackageService, IWeakEventListenerHost
    {
        /// <summary>
        /// Chunk size in bytes handed to the stream service when copying the response body to the
        /// temp file.
        /// </summary>
        private const int BufferSize = 40000;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DownloadPackageService));

        private readonly IDeviceCatalogService deviceCatalogService;
        private readonly Func<bool, IHttpClientAsync> httpClientAsyncCreator;
        private readonly Func<IProgress> createProcessInstance;
        private readonly Func<Stream, IStreamService> createStreamService;

        /// <summary>
        /// Keyed by the requested package. A value stays after its task finishes, so later calls
        /// get the loaded model without downloading again until RemovePackage or a failed load
        /// takes the entry out.
        /// </summary>
        private readonly Dictionary<IDownloadablePackage, Task<IPackageDeviceModel>> newlyDownloadedPackages =
            new Dictionary<IDownloadablePackage, Task<IPackageDeviceModel>>();

        /// <summary>
        /// Twenty seconds, used both for the response headers and for the file copy.
        /// </summary>
        private readonly TimeSpan httpTimeout = new TimeSpan(0, 0, 20);

        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        public DownloadPackageService(IDeviceCatalogService deviceCatalogService, 
            Func<bool, IHttpClientAsync> httpClientAsyncCreator, 
            Func<IProgress> createProcessInstance, 
            Func<Stream, IStreamService> createStreamService, 
            ILocalDevicePackageCollection localDevicePackageCollection)
        {
            this.createStreamService = createStreamService;
            this.createProcessInstance = createProcessInstance;
            this.deviceCatalogService = deviceCatalogService;
            this.httpClientAsyncCreator = httpClientAsyncCreator;

            // Subscribes RemovePackage to changes of the local package collection, so a package
            // deleted locally is downloaded again on its next request.
            new CollectionObserverFactory().Observe(localDevicePackageCollection).OnChangeDo(this.RemovePackage).Register(this);
        }

        /// <summary>
        /// Downloadable information goes through the shared task cache. Any other information is
        /// returned as is when it is an IPackageDeviceModel, and as null otherwise. A progress
        /// object is created when none is given, and it reaches 100 only on success; any exception
        /// other than DownloadPackageException is wrapped in one.
        /// </summary>
        public async Task<IPackageDeviceModel> GetPackage(IPackageInformation information, CancellationToken cancellationToken, [CanBeNull]IProgress progress = null)
        {
            try
            {
                IPackageDeviceModel package = null;
                if (progress == null)
                {
                    progress = this.createProcessInstance();
                }

                progress.Value = 0;
                progress.IsRunning = true;
                if (information is IDownloadablePackage devicePackageInformation)
                {
                    // A caller that joins a task started earlier sees its own progress jump from 0
                    // to 100, because only the first caller's progress is passed into
                    // DownloadPackage.
                    if (this.newlyDownloadedPackages.ContainsKey(devicePackageInformation))
                    {
                        Task<IPackageDeviceModel> inProgressDownloadTask = this.newlyDownloadedPackages[devicePackageInformation];
                        // Only pending or completed tasks are reused. A faulted or cancelled task
                        // leaves package null, so a fresh download is started below and replaces
                        // the entry.
                        if (!inProgressDownloadTask.IsFaulted &&
                            !inProgressDownloadTask.IsCanceled)
                        {
                            package = await inProgressDownloadTask.ConfigureAwait(false);
                        }
                    }

                    if (package == null)
                    {
                        Task<IPackageDeviceModel> downloadTask = this.DownloadPackage(devicePackageInformation, progress, cancellationToken);
                        // The task is stored before it is awaited, so concurrent callers asking
                        // for the same package find and await it instead of starting a second
                        // download.
                        this.newlyDownloadedPackages[devicePackageInformation] = downloadTask;
                        package = await downloadTask.ConfigureAwait(false);
                    }
                }
                else
                {
                    package = information as IPackageDeviceModel;
                }

                progress.Value = 100;
                progress.IsRunning = false;
                return package;
            }
            catch (DownloadPackageException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DownloadPackageException(e.Message, e, information as IDownloadablePackage);
            }
        }

        public bool AnyDownloadInProgress()
        {
            // Faulted and cancelled tasks count as completed, so only downloads still running make
            // this true.
            return this.newlyDownloadedPackages.Values.Any(task => !task.IsCompleted);
        }

        /// <summary>
        /// Handles only Remove notifications. Each removed model is matched to a cache key by
        /// FirmwareVersion and Type, and a match drops the cached task; SingleOrDefault throws if
        /// more than one key matches.
        /// </summary>
        private void RemovePackage(NotifyCollectionChangedEventArgs args)
        {
            if (args.Action != NotifyCollectionChangedAction.Remove)
            {
                return;
            }

            foreach (IPackageDeviceModel removedItem in args.OldItems.OfType<IPackageDeviceModel>())
            {
                IDownloadablePackage downloadedPackageToRemove = this.newlyDownloadedPackages.Keys.SingleOrDefault(package =>
                    package.FirmwareVersion.Equals(removedItem.FirmwareVersion) && package.Type.Equals(removedItem.Type));

                if (downloadedPackageToRemove != null)
                {
                    this.newlyDownloadedPackages.Remove(downloadedPackageToRemove);
                }
            }
        }

        /// <summary>
        /// Saves the body under the file name from the last URL segment, then loads that file with
        /// the device catalog. Example: '.../packages/fw.zip' is saved as fw.zip directly in the
        /// temp directory.
        /// </summary>
        private async Task<IPackageDeviceModel> DownloadPackage(IDownloadablePackage targetPackage, IProgress progress, CancellationToken cancellationToken)
        {
            string fileName = Path.GetFileName(targetPackage.DownloadUrl.Split('/').Last());
            string tempDirectory = Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string tempPath = Path.GetFullPath(Path.Combine(tempDirectory, fileName ?? string.Empty));
            // The resolved path must sit directly in the temp directory. A URL ending in '/' gives
            // an empty name, and a last segment of '..' resolves to the temp directory's parent;
            // both are rejected before any request is made.
            if (string.IsNullOrEmpty(fileName) ||
                !string.Equals(Path.GetDirectoryName(tempPath), tempDirectory, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException($"Invalid package file name in download url ({targetPackage.DownloadUrl}).");
            }
            using (IHttpClientAsync httpClient = httpClientAsyncCreator(false))
            {
                // With ResponseHeadersRead the call returns once the headers arrive, so the 20
                // second limit here covers only the headers. The body is read afterwards by the
                // stream service.
                HttpResponseMessage response = await httpClient.GetAsync(new Uri(targetPackage.DownloadUrl), HttpCompletionOption.ResponseHeadersRead, cancellationToken).WithTimeoutAndException(httpTimeout).ConfigureAwait(false);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                    await this.createStreamService(stream)
                            .WrtieStreamToFileWithTimeoutAndProgress(tempPath, response.Content.Headers.ContentLength, DownloadPackageService.BufferSize,
                                httpTimeout, cancellationToken, progress).ConfigureAwait(false);
                    try
                    {
                        IPackageDeviceModel model = this.deviceCatalogService.LoadDevicePackage(tempPath, true);
                        Log.Info($"Downloaded Package: {targetPackage}");
                        return model;
                    }
                    catch (Exception)
                    {
                        // A file that downloaded but fails to load is dropped from the cache, so
                        // the next request downloads it again. The exception then reaches
                        // GetPackage.
                        this.newlyDownloadedPackages.Remove(targetPackage);
                        throw;
                    }
                }

                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    Log.Error($"Could not find package from ({targetPackage.DownloadUrl}). {response}");
                    throw new DownloadPackageException(string.Format(Properties.Resources.CouldNotFoundPackageFromUrl,
                            targetPackage.DownloadUrl, response.ReasonPhrase, (int) response.StatusCode),
                        targetPackage);
                }

                Log.Error($"Could not download package from ({targetPackage.DownloadUrl}). {response}");
                throw new DownloadPackageException(string.Format(Properties.Resources.CouldNotDownloadPackageFromUrl,
                        targetPackage.DownloadUrl, response.ReasonPhrase, (int) response.StatusCode),
                    targetPackage);
            }
        }
    }
}
