namespace Sollemex.GdsChannels.Common.ViewModels
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Mvvm;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using INamedEntity = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.INamedEntity;

    /// <summary>Represents one device in the device tree view.</summary>
    public class DeviceViewModel : ViewModelBase, ITreeViewItem
    {
        #region Fields

        /// <summary>The device model.</summary>
        private readonly IDeviceModel model;

        /// <summary>The value indicating whether the gdsChannelsDevice is selected in the gui.</summary>
        private bool isSelected;

        /// <summary>The value indicating whether the gdsChannelsDevice is expanded in the gui.</summary>
        private bool isExpanded;

        /// <summary>Holds the value of the <see cref="GhostVisibility"/> property.</summary>
        private Visibility ghostVisibility;

        #endregion

        /// <summary>Initializes a new instance of the <see cref="DeviceViewModel"/> class.</summary>
        /// <param name="model">The device model.</param>
        /// <param name="children">The children of the device such as the buttons.</param>
        /// <param name="channelCount">The number of channels this gdsChannelsDevice has.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="model"/> is <c>null</c>.</exception>
        public DeviceViewModel(IDeviceModel model, IList children, int channelCount)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            this.model = model;
            
            // Non-physical devices return here, so Children stays null, MaxNumberOfChannels stays
            // 0, IsExpanded stays false, GhostVisibility keeps its default of Visible, and no
            // rename handler is registered.
            if (this.model.IsPhysicalDevice == false)
            {
                return; // no filter for memory device
            }
            
            //  Filter the buttons of the device so that only buttons of this gdsChannelsDevice are shown.
            //  Starting from the Children defined in XAML we create an ListCollectionView so that we can 
            //  also sort the channelList.
            if (children != null)
            {
                var view = new ListCollectionView(children);
                // The filter casts every item to ITreeViewItem, so each element of children must
                // implement it; any other item throws when the view is filtered.
                view.Filter = o => ((ITreeViewItem)o).DeviceId == this.DeviceId;

                // Only the filtered, sorted view is kept; the list passed in is shared with other
                // devices and is not changed by this instance.
                this.Children = view;
            }

            // Children is null when no list was passed in, so this guard skips sorting instead of
            // failing.
            if (this.Children != null)
            {
                // The sort needs every child to expose a "Name" property; with the filter, the
                // tree shows only this device's channels in ascending name order.
                this.Children.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }

            // The count is stored as given and is only set for physical devices.
            this.MaxNumberOfChannels = channelCount;
            
            // The backing fields are assigned directly, so no change notifications are raised
            // during construction.
            isExpanded = true; // expand by default
            ghostVisibility = Visibility.Collapsed;

            //  to avoid names being overridden on startup, the weakEvent has to be initialized after Children
            this.RegisterWeakEvents();
        }

        /// <summary>Gets or sets a value indicating whether the device is selected in the gui.</summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                this.SetProperty(ref isSelected, value, () => this.IsSelected);
            }
        }

        /// <summary>Gets or sets a value indicating whether the device is expanded in the gui.</summary>
        public bool IsExpanded
        {
            get
            {
                return isExpanded;
            }

            set
            {
                this.SetProperty(ref isExpanded, value, () => this.IsExpanded);
            }
        }

        #region ITreeViewItem implementation

        /// <summary>Gets the name of the device model.</summary>
        public string Name
        {
            get
            {
                return ((INamedEntity)model).EntityName;
            }
        }

        /// <summary>Gets the children of this device meaning the buttons.</summary>
        public ICollectionView Children { get; private set; }

        /// <summary>Gets the <see cref="IDeviceModel.Id"/>.</summary>
        public string DeviceId
        {
            get
            {
                return ((IServiceObject)model).Id.Id;
            }
        }

        /// <summary>Gets the underlying device model.</summary>
        /// <value>The device model.</value>
        public IDeviceModel DeviceModel
        {
            get { return this.model; }
        }

        /// <summary>Gets the maximum number of channels this gdsChannelsDevice allows.</summary>
        public int MaxNumberOfChannels { get; private set; }

        #endregion

        #region Methods

        #region Implementation of ITreeViewItem

        /// <summary>Deletes the children of this tree view item. This method does nothing, because this tree
        /// view item (<see cref="DeviceViewModel"/>) does not have children.</summary>
        public void DeleteChildren()
        {
        }

        /// <summary>
        /// Determines whether the children of the tree view item should be deleted or not.
        /// </summary>
        /// <returns>Always <c>false</c>.</returns>
        public bool CanDeleteChildren()
        {
            // This keeps the answer in line with DeleteChildren, which does nothing.
            return false; // device has no children, no need to delete them
        }

        #endregion

        /// <summary>
        /// Registers a weak event handler on the <see cref="IDeviceModel"/> to detect if its entity name has changed.
        /// </summary>
        private void RegisterWeakEvents()
        {
            // The handler re-raises Name whenever the model's EntityName changes, because Name is
            // read from the model and has no backing field of its own.
            RegisterToken(model.AddPropertyChangeHandler<string>((sender, args) => this.RaisePropertyChanged(() => this.Name), () => ((INamedEntity)model).EntityName));                                
        }

        #endregion

        /// <summary>Gets or sets the value indicating the visibility of the ghost template in the device tree view.</summary>
        public Visibility GhostVisibility
        {
            get { return ghostVisibility; }
            set { SetProperty(ref ghostVisibility, value, () => GhostVisibility); }
        }
    }
}
