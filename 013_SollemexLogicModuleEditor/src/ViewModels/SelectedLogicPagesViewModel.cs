namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Sollemex.LogicModule.Editor.Controller;

    /// <summary>
    ///     Represents the selected list of logic pages view model.
    /// </summary>
    public class SelectedLogicPagesViewModel : NotifyBindableBase
    {
        #region Fields

        /// <summary>
        /// The logic page management controller.
        /// </summary>
        private readonly ILogicPageManagementController logicPageManagementController;

        /// <summary>
        /// The logic page view models.
        /// </summary>
        private readonly IEnumerable<LogicPageViewModel> logicPageViewModels;

        /// <summary>
        /// The selected item.
        /// </summary>
        private DeviceTileViewModel selectedItem;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SelectedLogicPagesViewModel" /> class.
        /// </summary>
        /// <param name="logicPageViewModels">
        ///     The logic page view models.
        /// </param>
        /// <param name="logicPageManagementController">
        ///     The logic page management controller.
        /// </param>
        public SelectedLogicPagesViewModel(
            IEnumerable<LogicPageViewModel> logicPageViewModels,
            ILogicPageManagementController logicPageManagementController)
        {
            // The sequence is kept as given and enumerated again on every read of
            // AssociatedDeviceId and IsActive, so these values follow the current state of the
            // pages.
            this.logicPageViewModels = logicPageViewModels;
            this.logicPageManagementController = logicPageManagementController;
            // CanSave compares the command parameter with the current selection, so the command is
            // disabled for the tile that is already selected.
            this.SaveAssociatedDeviceCommand = new RelayCommand(this.Save, this.CanSave);
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the save associated device command.
        /// </summary>
        /// <value>The save associated device command.</value>
        public ICommand SaveAssociatedDeviceCommand { get; private set; }

        /// <summary>
        ///     Gets the tile list.
        /// </summary>
        public ObservableCollection<IDeviceTileViewModel> TileList { get; } =
            new ObservableCollection<IDeviceTileViewModel>();

        /// <summary>
        ///     Gets the id of the associated device.
        /// </summary>
        public string AssociatedDeviceId
        {
            get
            {
                // Pages on different devices give more than one distinct id. For example, ids "A",
                // "A", "B" reduce to two values, so the result is empty.
                var distinctDeviceIds =
                    this.logicPageViewModels.Select(x => x.AssociatedDeviceId).Distinct().ToList();
                // An empty page sequence also gives zero distinct ids and so an empty string.
                return distinctDeviceIds.Count() == 1 ? distinctDeviceIds.First() : string.Empty;
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is active.
        /// </summary>
        public bool? IsActive
        {
            get
            {
                // On an empty page sequence All is true, so the getter returns true.
                if (this.logicPageViewModels.All(x => x.IsActive))
                {
                    return true;
                }

                // A null result means the pages are mixed: some are active and some are not.
                return this.logicPageViewModels.All(x => !x.IsActive) ? false : (bool?)null;
            }

            set
            {
                // Null, which is the third state of a tri-state box, is treated as false. Setting
                // the mixed state therefore deactivates every page.
                var isActive = value.HasValue && value.Value;
                // The pages are copied into a new collection so the controller gets a snapshot
                // instead of the live sequence.
                this.logicPageManagementController.IsActive(
                    new Collection<LogicPageViewModel>(this.logicPageViewModels.ToList()),
                    isActive);
                // The notification is raised even when the value did not change, because the
                // getter recomputes the value from the pages.
                this.RaisePropertyChanged(() => this.IsActive, this.RaisePropertyChanged);
            }
        }

        /// <summary>
        ///     Gets or sets the selected item.
        /// </summary>
        public DeviceTileViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                if (Equals(value, this.selectedItem))
                {
                    return;
                }

                // A tile is accepted only when it is on a different device than the common one.
                // Picking the device the pages already share does nothing.
                if (value != null && value.DeviceId != this.AssociatedDeviceId)
                {
                    this.selectedItem = value;
                    // The pages are passed in SmartIndex order, so the move keeps their relative
                    // order on the target device.
                    this.logicPageManagementController.RunsOn(
                        new Collection<LogicPageViewModel>(
                            this.logicPageViewModels.OrderBy(viewModel => viewModel.SmartIndex).ToList()),
                        this.selectedItem.DeviceId);
                    // After the move, the common device id may have changed.
                    this.RaisePropertyChanged(() => this.AssociatedDeviceId, this.RaisePropertyChanged);
                }
                else if (value == null && string.IsNullOrEmpty(this.AssociatedDeviceId))
                {
                    this.selectedItem = null;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     The could save.
        /// </summary>
        /// <param name="obj">
        ///     The obj.
        /// </param>
        /// <returns>
        ///     <c>true</c> if this instance could save; otherwise, <c>false</c>.
        /// </returns>
        private bool CanSave(object obj)
        {
            // This is a reference comparison, so a parameter that is not a tile, or that is null
            // while nothing is selected, counts as already chosen.
            return !(obj == this.selectedItem);
        }

        /// <summary>
        ///     The save.
        /// </summary>
        /// <param name="obj">
        ///     The obj.
        /// </param>
        private void Save(object obj)
        {
            // A parameter that is not a DeviceTileViewModel becomes null. It then goes through the
            // null rules of the SelectedItem setter.
            this.SelectedItem = obj as DeviceTileViewModel;
        }

        #endregion
    }
}
