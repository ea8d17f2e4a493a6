namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Autofac;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Microsoft.Practices.Prism.PubSubEvents;
    using System.Globalization;
    /// <summary>
    /// The Service Entrypoint
    /// </summary>
    public class ServiceEntryPoint : IServiceEntryPoint
    {
        // Get the LOGGER
        /// <summary>
        /// The Log
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The repository
        /// </summary>
        private readonly Lazy<IObjectCache> repository = null;

        /// <summary>
        /// The service document
        /// </summary>
        private IDynamicModel serviceDocument;

        /// <summary>
        /// The already disposed
        /// </summary>
        private bool alreadyDisposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceEntryPoint" /> class.
        /// </summary>
        /// <param name="repository">The repository.</param>
        public ServiceEntryPoint(Lazy<IObjectCache> repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        /// <exception cref="System.ObjectDisposedException"></exception>
        public IDynamicModel Model
        {
            get
            {
                if (this.alreadyDisposed)
                {
                    // Throwing here keeps a read after Dispose from loading a document that
                    // nothing would release.
                    throw new ObjectDisposedException(String.Format(CultureInfo.InvariantCulture, "This object {0} is already disposed", this));
                }

                // if null, lazy loaded!
                if (this.serviceDocument == null)
                {
                    // The first model from the cache becomes the entry document. If the collection
                    // is empty or its first item is not an IDynamicModel, this yields null, so the
                    // next read tries the load again.
                    this.serviceDocument = this.repository.Value.GetModelCollection(new Uri(string.Empty, UriKind.RelativeOrAbsolute)).FirstOrDefault() as IDynamicModel;
                    Log.Info("Selsatia.Kinfisher.Models The entry document loaded");
                }

                return this.serviceDocument;
            }
        }

        /// <summary>
        /// Resets the model
        /// </summary>
        public void Reset()
        {
            // The next Model read reloads from the cache.
            this.serviceDocument = null;
        }

        #region Dispose pattern
        /// <summary>
        /// when disposed is called.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="isDisposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Repeated Dispose calls do nothing.
            if (this.alreadyDisposed) 
            {
                return;
            } 

            // The document is a managed object, so it is released only on the explicit Dispose
            // path, never from a finalizer.
            if (isDisposing)
            {
                if (this.serviceDocument != null)        // If document loaded, dispose it
                {
                    this.serviceDocument.Dispose();
                    this.serviceDocument = null;
                }
            }

            // This is set even when no document was loaded, so Model throws from then on.
            this.alreadyDisposed = true;
        }
        #endregion

    }
}
