namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Core.Contracts.DevicePackage;
    using Core.Contracts.Package;
    using Universal.Helper;

    /// <summary>
    /// Collection of device packages which are listed to be available thought available sources.
    /// * Local stored package collection
    /// * Desired or used packages by the user in the development tool
    /// </summary>
    /// <seealso cref="DependenceDevicePackageCollection" />
    /// <seealso cref="IAvailableDevicePackageCollection" />
    /// <seealso cref="INotifyPropertyChanged" />
    public class AvailableDevicePackageCollection : DependenceDevicePackageCollection,
        IAvailableDevicePackageCollection
    {
        #region Fields

        private bool ready;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AvailableDevicePackageCollection"/> class.
        /// </summary>
        /// <param name="localDevicePackageCollection">Collection of local packages.</param>
        /// <param name="projectDevicePackageCollection">Collection of packages used in the development tool.</param>
        public AvailableDevicePackageCollection(
            ILocalDevicePackageCollection localDevicePackageCollection,
            IProjectDevicePackageCollection projectDevicePackageCollection)
            : base(
                nameof(AvailableDevicePackageCollection),
                new PrioritizedDevicePackageCollection
                {
                    Priority = 0,
                    Collection = localDevicePackageCollection
                },
                new PrioritizedDevicePackageCollection
                {
                    Priority = 1,
                    Collection = projectDevicePackageCollection
                })
        {
            // Priority 1 is the project collection given to the constructor. Its Ready value is
            // mirrored here, so this collection reports ready exactly when the project packages
            // do.
            var devicePackageCollection = (IProjectDevicePackageCollection)this.GetCollectionByPriority(1);
            PropertyObserverFactory.CreateStatic(
                    devicePackageCollection,
                    () => devicePackageCollection.Ready,
                    collection => this.Ready = collection.Ready,
                    false)
                .Register(this);
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties, Indexers

        /// <summary>
        /// Gets a value indicating whether this <see cref="AvailableDevicePackageCollection"/> is ready.
        /// </summary>
        /// <value>
        /// <c>true</c> if ready; otherwise, <c>false</c>.
        /// </value>
        public bool Ready
        {
            // Every assignment raises PropertyChanged, even when the value is unchanged.
            get => this.ready;
            private set
            {
                this.ready = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Ready)));
            }
        }

        #endregion

        #region Implemented Interfaces

        /// <summary>
        /// Initializes the packages in local collection.
        /// </summary>
        /// <returns>The initialize task.</returns>
        public Task InitializeAsync()
        {
            // Only the local collection needs initializing; the project collection fills itself in
            // its own constructor.
            var localCollection = (ILocalDevicePackageCollection) this.GetCollectionByPriority(0);
            return localCollection.InitializeAsync();
        }

        #endregion
    }
}
