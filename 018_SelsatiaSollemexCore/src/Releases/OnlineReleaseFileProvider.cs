/*
 * Keeps a local copy of the release file current from an online address and signals when the
 * online copy carries a higher change index. Construction starts a download at once, UpdateAsync
 * starts another, and awaiting the provider awaits the most recent one. Each download reads the
 * local change index first, seeding the local file from the embedded resource if it is missing. It
 * then fetches the online file, has the validator check it, overwrites the local file, and raises
 * NewReleasesAvailable on the dispatcher when the online index is higher. Reset clears the flag,
 * also on the dispatcher.
 */
namespace Selsatia.Sollemex.Core.Releases
{
    using Contracts.Releases;
    using Selsatia.Sollemex.Core.Interfaces.Releases;
    using Selsatia.Sollemex.NotTranslatedResources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Http;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    using Prism.Mvvm;

    using System;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using System.Windows.Threading;

    /// <summary>Defines the <see cref="OnlineReleaseFileProvider"/> object.</summary>
    public class OnlineReleaseFileProvider : BindableBase, IOnlineReleaseFileProvider
    {
        /// <summary>Define the <see cref="Log"/> field.</summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(OnlineReleaseFileProvider));

        /// <summary>Defines the file path.</summary>
        private static readonly string FilePath = Path.Combine(ApplicationPaths.CommonInformations, "Releases.xml");

        /// <summary>Defines the fallback device package change index mark.</summary>
        // ReSharper disable once InconsistentNaming
        private const int FallbackChangeIndex = 0;

        /// <summary>Defines the application settings.</summary>
        private readonly IApplicationSettings applicationSettings;

        /// <summary>Defines the http client creator function.</summary>
        private readonly Func<bool, IHttpClientAsync> httpClientAsyncCreator;

        /// <summary>The file service.</summary>
        private readonly IFileService fileService;

        /// <summary>Defines the main dispatcher.</summary>
        private readonly IDispatcher dispatcher;

        /// <summary>Defines the package release file validator.</summary>
        private readonly IOnlinePackageFileValidator onlinePackageFileValidator;

        /// <summary>Defines the download task.</summary>
        private Task downloadTask;

        /// <summary>Defines the NewReleasesAvailable.</summary>
        private bool newReleasesAvailable;

        /// <summary>Initializes a new instance of the <see cref="OnlineReleaseFileProvider"/> class.</summary>
        public OnlineReleaseFileProvider(
        IApplicationSettings applicationSettings,
        Func<bool, IHttpClientAsync> httpClientAsyncCreator,
        IFileService fileService,
        IDispatcher dispatcher,
        IOnlinePackageFileValidator fileValidator)
        {
            this.onlinePackageFileValidator = fileValidator;
            this.applicationSettings = applicationSettings;
            this.httpClientAsyncCreator = httpClientAsyncCreator;
            this.fileService = fileService;
            this.dispatcher = dispatcher;

            // The download is started but not awaited here. Because its task is stored in
            // downloadTask, GetAwaiter is usable right after construction.
            this.StartDownloadReleaseFile();
        }

        /// <summary>Gets a value indicating whether new releases are available.</summary>
        /// <value>The new releases available value.</value>
        public bool NewReleasesAvailable
        {
            get { return this.newReleasesAvailable; }
            private set
            {
                // PropertyChanged fires only on a real change, so assigning the same value, such
                // as OR-ing in false, notifies no one.
                bool isChanged = this.newReleasesAvailable != value;
                this.newReleasesAvailable = value;
                if (isChanged)
                {
                    this.RaisePropertyChanged(nameof(this.NewReleasesAvailable));
                }
            }
        }

        /// <summary>Updates the content of the given release file URL.</summary>
        public Task UpdateAsync()
        {
            return this.StartDownloadReleaseFile();
        }

        /// <summary>Resets the OnlineReleaseFileProvider.</summary>
        public void Reset()
        {
            // Cleared through the same dispatcher that sets the flag in DownloadReleaseFile.
            this.dispatcher.Action(() => { this.NewReleasesAvailable = false; });
        }

        /// <inheritdoc/>
        public TaskAwaiter GetAwaiter()
        {
            // Lets callers write "await provider". It awaits only the download started last, not
            // any earlier one.
            return this.downloadTask.GetAwaiter();
        }

        /// <summary>Downloads the release file from specified URL.</summary>
        /// <returns>The task.</returns>
        private Task StartDownloadReleaseFile()
        {
            // Each call replaces the stored task. An earlier download keeps running, but
            // GetAwaiter no longer returns it.
            this.downloadTask = this.DownloadReleaseFile();
            return this.downloadTask;
        }

        /// <summary>Downloads the release file from specified URL.</summary>
        /// <returns>The task.</returns>
        private async Task DownloadReleaseFile()
        {
            int onlineChangeIndex;
            // The local index must be read before the download, because a valid online file
            // overwrites the local file further on.
            int offlineChangeIndex = this.GetChangeIndexFromOfflineFileOrFallback();
            var httpResponse = await this.ReceiveOnlineReleaseInformation();

            // Catch OK
            if (httpResponse.StatusCode == HttpStatusCode.OK)
            {
                // Read content
                var content = await httpResponse.Content.ReadAsStringAsync();

                // Check if online file is correct
                var updatedFile = this.onlinePackageFileValidator.GetValidFile(content, out onlineChangeIndex);
                if (updatedFile != null)
                {
                    this.UpdateLocalFile(updatedFile);

                    this.dispatcher.Action(() =>
                    {
                        // The OR keeps the flag true until Reset. For example, offline 3 and
                        // online 5 sets it. On the next run the local file holds 5, so 5 against 5
                        // adds false and the flag stays as it was.
                        this.NewReleasesAvailable |= onlineChangeIndex > offlineChangeIndex;
                    });
                }
            }
            else if (httpResponse.StatusCode == HttpStatusCode.NotModified)
            {
                // A 304 only logs, leaving the local file and the flag untouched. Status codes
                // other than 200, 304 and 503 pass without any log.
                Log.Info($"No new packages list found on {this.applicationSettings.ReleaseInformationUri}.");
            }
            else if (httpResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // For a 503 built in ReceiveOnlineReleaseInformation, the content holds the joined
                // exception messages.
                Log.Info($"{this.applicationSettings.ReleaseInformationUri} is currently not available ({httpResponse.Content?.ReadAsStringAsync().Result}).");
            }
        }

        /// <summary>Gets the package change index from offline file.</summary>
        private int GetChangeIndexFromOfflineFileOrFallback()
        {
            try
            {
                // A missing local file is first written from the embedded Releases resource, and
                // that resource's change index is returned. If the resource fails validation, the
                // code goes on to load the path regardless.
                if (!this.fileService.FileExists(FilePath))
                {
                    var onlineFile = this.onlinePackageFileValidator.GetValidFile(Resources.Releases, out var changeIndex);
                    if (onlineFile != null)
                    {
                        this.UpdateLocalFile(onlineFile);
                        return changeIndex;
                    }
                }

                // An existing file that fails validation gives FallbackChangeIndex 0, so any valid
                // online index above 0 counts as newer.
                return this.onlinePackageFileValidator.ValidateFile(this.fileService.LoadFile(FilePath), out var tempChangeIndex) ? tempChangeIndex : FallbackChangeIndex;
            }
            catch (Exception e)
            {
                var message = "Failed to read file. It may no valid xml file.\n" + e.Message;
                Log.Debug(message);
                // Any exception while reading also yields 0.
                return FallbackChangeIndex;
            }
        }

        /// <summary>Gets the online release information.</summary>
        private async Task<HttpResponseMessage> ReceiveOnlineReleaseInformation()
        {
            try
            {
                var url = this.applicationSettings.ReleaseInformationUri;

                var httpClient = this.httpClientAsyncCreator(false);

                // ResponseHeadersRead completes once the headers arrive. The body is only read
                // later, in DownloadReleaseFile.
                var response = await httpClient
                                   .GetAsync(
                                       url,
                                       default(DateTimeOffset?),
                                       HttpCompletionOption.ResponseHeadersRead,
                                       CancellationToken.None)
                                   .ConfigureAwait(false);

                return response;
            }
            catch (HttpRequestException e)
            {
                // Only HttpRequestException is turned into this synthetic 503, which the caller
                // logs as unavailable. Other exceptions propagate into the download task.
                return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable)
                {
                    Content = new StringContent(this.ReceiveAllExceptionMessages(e))
                };
            }
        }

        /// <summary>Updates the local file with the online file.</summary>
        /// <param name="updatedFile">The updated file.</param>
        private void UpdateLocalFile(XDocument updatedFile)
        {
            try
            {
                // Write failures are logged and swallowed, so the flag update in
                // DownloadReleaseFile still runs after a failed write.
                this.fileService.WriteFile(updatedFile, FilePath);
            }
            catch (Exception e)
            {
                Log.Error($"Error while writing local packages file ({this.ReceiveAllExceptionMessages(e)}).");
            }
        }

        /// <summary>Builds the exception message.</summary>
        /// <param name="exception">The exception.</param>
        /// <returns>The combination of all exception messages.</returns>
        private string ReceiveAllExceptionMessages(Exception exception)
        {
            var stringBuilder = new StringBuilder().Append(exception.Message);

            var tempException = exception;

            // Walks the whole InnerException chain and joins the messages with single spaces. For
            // example, "A" with inner "B" gives "A B".
            while (tempException.InnerException != null)
            {
                tempException = tempException.InnerException;
                stringBuilder.Append(" ").Append(tempException.Message);
            }

            // "unknown error" appears only when the top exception has an empty message and no
            // inner exception, since each inner exception adds at least a space.
            return stringBuilder.Length > 0 ? stringBuilder.ToString() : "unknown error";
        }
    }
}
