namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using ConfigurationServiceClient.Contracts;
    using Core.Contracts;

    /// <summary>
    /// Device list for input/output configuration and its current selection.
    /// </summary>
    public interface IIoConfigListViewModel
    {
        /// <summary>
        /// Gets a list of all visible input/output devices ordered by <see cref="IIoConfigListItemViewModel.SortKey"/>. It is re-sorted automatically if
        /// an item changes its sort key, for example if a list item is renamed.
        /// </summary>
        IViewModelCollection<IIoConfigListItemViewModel> Items { get; }

        IIoConfigListItemViewModel SelectedIoDevice { get; set; }

        /// <summary>
        /// Selects the device with the given id and returns the matching item.
        /// </summary>
        IIoConfigListItemViewModel SetSelectedIoDeviceById(IIdObject deviceId);
    }
}
