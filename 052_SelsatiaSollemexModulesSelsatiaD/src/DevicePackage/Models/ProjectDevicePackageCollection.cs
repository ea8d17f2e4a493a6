namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Core.Contracts.DevicePackage;
    using Core.Contracts.Package;
    using SelsatiaDevice.Interfaces.Package;
    using Universal.Collections;
    using Universal.Extensions;

    /// <summary>
    /// Collection of device packages required by the development tool project.
    /// </summary>
    /// <seealso cref="DevicePackageCollectionBase{IPackageDeviceModel}" />
    /// <seealso cref="IProjectDevicePackageCollection" />
    /// <seealso cref="INotifyPropertyChanged" />
    public class ProjectDevicePackageCollection : DevicePackageCollectionBase<IPackageDeviceModel>,
        IProjectDevicePackageCollection, IWeakEventListenerHost
    {
        #region Fields

        private readonly IProjectDevicePackageCollectionService projectDevicePackageCollectionService;

        private bool ready;

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectDevicePackageCollection"/> class.
        /// </summary>
        /// <param name="projectDevicePackageCollectionService">Service for project device package collection.</param>
        public ProjectDevicePackageCollection(
            IProjectDevicePackageCollectionService projectDevicePackageCollectionService)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.projectDevicePackageCollectionService = projectDevicePackageCollectionService;

            this.Initialize();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties, Indexers

        /// <summary>
        /// Gets the weak event listener collection of the collection observers registered during the get routine.
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ProjectDevicePackageCollection"/> is ready.
        /// </summary>
        /// <value>
        ///   <c>true</c> if ready; otherwise, <c>false</c>.
        /// </value>
        public bool Ready
        {
            get => this.ready;
            private set
            {
                this.ready = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Ready)));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the collection.
        /// </summary>
        private void Initialize()
        {
            // Ready is false while the existing mappings are copied, so observers never see a
            // partly filled collection reported as ready.
            this.Ready = false;
            var packageFileMappings = 
                this.projectDevicePackageCollectionService.PackageFileMappings;

            this.AddToMapping(packageFileMappings);

            this.Ready = true;

            // Observation starts after the initial copy; a mapping added between reading the list
            // and registering would not be picked up.
            new CollectionObserverFactory()
                .Observe(packageFileMappings)
                .OnChangeDo(this.HandleCollectionChanged)
                .Register(this);
        }

        /// <summary>
        /// Adds to mapping.
        /// </summary>
        /// <param name="packageFileMappings">The package file mappings.</param>
        private void AddToMapping(IEnumerable<IProjectDevicePackageFileMapping> packageFileMappings)
        {
            packageFileMappings.ForEach(mapping => { this.Add(mapping.PackageDeviceModel); });
        }

        /// <summary>
        /// Removes device package file mappings from Collection.
        /// </summary>
        /// <param name="packageFileMappings">The device package file mappings.</param>
        private void RemoveFromMapping(IEnumerable<IProjectDevicePackageFileMapping> packageFileMappings)
        {
            // Removal goes by the package model instance held in each mapping, so the same
            // instance must have been added earlier.
            packageFileMappings.ForEach(mapping => { this.Remove(mapping.PackageDeviceModel); });
        }

        /// <summary>
        /// Handles the collection changed.
        /// </summary>
        /// <param name="eventArgs">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void HandleCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddToMapping(eventArgs.NewItems.OfType<IProjectDevicePackageFileMapping>());
                    // An Add after a Reset sets Ready back to true, since the Reset cleared the
                    // collection and marked it not ready.
                    this.Ready = true;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.RemoveFromMapping(
                        eventArgs.OldItems.OfType<IProjectDevicePackageFileMapping>());
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Ready is cleared before the items, so listeners reacting to the clear
                    // already see the collection as not ready.
                    this.Ready = false;
                    this.Clear();
                    break;
            }
        }

        #endregion
    }
}
