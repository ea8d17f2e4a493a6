namespace Selsatia.Sollemex.Core.Releases
{
    using Contracts.Releases;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using Prism.Mvvm;

    /// <summary>A service that provides updated information of new application releases.</summary>
    public class ObvobexReleaseService : BindableBase, IObvobexReleaseService, IWeakEventListenerHost
    {
        /// <summary>Defines the log message system.</summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ObvobexReleaseService));

        /// <summary>The online file provider.</summary>
        private readonly IOnlineReleaseFileProvider onlineFileProvider;

        /// <summary>The offline file provider.</summary>
        private readonly IOfflineReleaseFileProvider offlineFileProvider;

        /// <summary>The App release parser.</summary>
        private readonly IObvobexReleaseParser obvobexReleaseParser;

        /// <summary>The new available OBVOBEX release.</summary>
        private IObvobexReleaseModel newRelease;

        /// <summary>Initializes a new instance of the <see cref="ObvobexReleaseService"/> class.</summary>
        /// <param name="onlineFileProvider">The online file provider.</param>
        /// <param name="offlineFileProvider">The offline file provider.</param>
        /// <param name="obvobexReleaseParser">The OBVOBEX release parser.</param>
        public ObvobexReleaseService(IOnlineReleaseFileProvider onlineFileProvider, IOfflineReleaseFileProvider offlineFileProvider, IObvobexReleaseParser obvobexReleaseParser)
        {
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.onlineFileProvider = onlineFileProvider;
            this.offlineFileProvider = offlineFileProvider;
            this.obvobexReleaseParser = obvobexReleaseParser;

            // The first read is forced, so NewRelease is filled from the local file even when no
            // new online release has been flagged.
            this.UpdateDownloadableObvobexRelease(true);

            // The observer fires on every change of the flag, including the reset to false, but
            // UpdateDownloadableObvobexRelease reads nothing while the flag is false.
            PropertyObserverFactory.CreateStatic(this.onlineFileProvider, () => this.onlineFileProvider.NewReleasesAvailable, _ =>
            {
                this.UpdateDownloadableObvobexRelease();
            }).Register(this);
        }

        /// <inheritdoc />
        public IObvobexReleaseModel NewRelease
        {
            get => this.newRelease;
            private set
            {
                this.newRelease = value;
                // Raised on every assignment, even when the same release is set again.
                this.RaisePropertyChanged();
            }
        }

        /// <inheritdoc />
        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        private void UpdateDownloadableObvobexRelease(bool initialRead = false)
        {
            // Non-short-circuit or; both operands are plain booleans, so the result equals ||.
            if (this.onlineFileProvider.NewReleasesAvailable | initialRead)
            {
                var detectedObvobexRelease = this.ReadObvobexRelease();
                if (detectedObvobexRelease != null)
                {
                    // A null parse result keeps the previous NewRelease instead of clearing it.
                    this.NewRelease = detectedObvobexRelease;
                    Log.Debug(initialRead ? "Initialized available application release from local list." : "Update list of available device packages from online service.");
                }
            }
        }

        /// <summary>Reads the available OBVOBEX releases from the offline release file.</summary>
        /// <returns>The OBVOBEX release.</returns>
        private IObvobexReleaseModel ReadObvobexRelease()
        {
            var file = this.offlineFileProvider.ReadLocalReleaseFile();

            IObvobexReleaseModel newObvobexRelease;

            if (file != null)
            {
                // Update OBVOBEX release
                try
                {
                    // Parser exceptions are logged and treated as "no release", so the constructor
                    // and the observer never throw from here.
                    newObvobexRelease = this.obvobexReleaseParser.Parse(file);
                }
                catch (System.Exception e)
                {
                    Log.Error($"Error while reading list of available application release ({e}).");
                    newObvobexRelease = null;
                }
            }
            else
            {
                Log.Info("No local release file found).");
                return null;
            }

            return newObvobexRelease;
        }
    }
}
