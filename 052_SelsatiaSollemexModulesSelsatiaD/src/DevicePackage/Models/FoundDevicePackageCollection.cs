namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Core.Contracts.DevicePackage;
    using Core.Contracts.Discovery;
    using Core.Contracts.Package;
    using SelsatiaDevice.Interfaces;

    /// <summary>
    /// Collection of device packages available in project and discovered.
    /// </summary>
    /// <seealso cref="DependenceDevicePackageCollection" />
    /// <seealso cref="IFoundDevicePackageCollection" />
    public class FoundDevicePackageCollection : DependenceDevicePackageCollection, IFoundDevicePackageCollection
    {
        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FoundDevicePackageCollection"/> class.
        /// </summary>
        /// <param name="discoveredDevicePackageCollection">The discovered device package collection.</param>
        /// <param name="localDevicePackageCollection">The local device package collection.</param>
        public FoundDevicePackageCollection(
            IDiscoveredDevicePackageCollection discoveredDevicePackageCollection,
            ILocalDevicePackageCollection localDevicePackageCollection) 
            : base(nameof(FoundDevicePackageCollection), 
                  new PrioritizedDevicePackageCollection
                  {
                      Priority = 0,
                      Collection = localDevicePackageCollection,
                  },
                  new PrioritizedDevicePackageCollection
                  {
                      Priority = 1,
                      Collection = discoveredDevicePackageCollection
                  })
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Initializes the packages in the local collection.
        /// </summary>
        /// <returns>The initialize task.</returns>
        public TaskAwaiter GetAwaiter()
        {
            // Priority 0 is the local collection given to the constructor, so the cast holds;
            // awaiting this instance waits for the local packages to be loaded.
            var localCollection = (ILocalDevicePackageCollection) this.GetCollectionByPriority(0);
            return localCollection.InitializeAsync()
                .GetAwaiter();
        }

        /// <summary>
        /// Gets the device package.
        /// </summary>
        /// <param name="discoveredDeviceModel">The discovered device model.</param>
        /// <returns>
        /// The device package or null, if not available.
        /// </returns>
        public async Task<IPackageDeviceModel> GetDevicePackage(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            // The local collection is looked up first, so a locally stored package is always
            // preferred over one taken from the discovered collection.
            var localPackage = GetCollectionByPriority(0)[discoveredDeviceModel.PackageId];
            if (localPackage == null)
            {
                // Only reached when no local package has this ID; the discovered collection adds
                // or fetches the model for the device.
                localPackage = await ((IDiscoveredDevicePackageCollection)GetCollectionByPriority(1))
                                     .AddOrFetchDevicePackageModel(discoveredDeviceModel).ConfigureAwait(false);
            }

            return localPackage;
        }

        #endregion
    }
}
