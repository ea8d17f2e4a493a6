namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

    /// <summary>
    /// The ViewModel contract of KNX data point configuration
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.DataPoints.IDataPointViewModel" />
    /// <seealso cref="Selsatia.Sollemex.Universal.Interfaces.DragDrop.IDragSource"/>
    public interface IKnxDataPointViewModel : IDataPointViewModel, IDragSource
    {
        /// <summary>
        /// Gets the KNX data point model.
        /// </summary>
        IKnxDataPointModel Model { get; }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        ICommand SaveCommand { get; }

        /// <summary>
        /// Gets the read group address styled value.
        /// </summary>
        IGroupAddressStyleObserver ReadGroupAddressStyledValue { get; }

        /// <summary>
        /// Gets the write group address styled value.
        /// </summary>
        IGroupAddressStyleObserver WriteGroupAddressStyledValue { get; }

        /// <summary>
        /// Gets or sets the name of the data point.
        /// </summary>
        string DataPointName { get; set; }

        /// <summary>
        /// Gets or sets the selected knx data point type as string.
        /// </summary>
        string SelectedKnxDptString { get; set; }

        /// <summary>
        /// Gets the save read group address command.
        /// </summary>
        ICommand SaveReadGroupAddressCommand { get; }

        /// <summary>
        /// Gets the save write group address command.
        /// </summary>
        ICommand SaveWriteGroupAddressCommand { get; }

        /// <summary>
        /// Gets the listener group addresses.
        /// </summary>
        ObservableCollection<IGroupAddressStyleObserver> ListenerGroupAddresses { get; }

        /// <summary>
        /// Gets the add listener group address command.
        /// </summary>
        ICommand AddListenerGroupAddressCommand { get; }

        /// <summary>
        /// Gets the save new listener group address command.
        /// </summary>
        ICommand SaveNewListenerGroupAddressCommand { get; }

        /// <summary>
        /// Gets or sets the save default value command.
        /// </summary>
        ICommand SaveDefaultValueCommand { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is template.
        /// </summary>
        bool IsTemplate { get; }

        /// <summary>
        /// Sets the default value.
        /// </summary>
        /// <param name="value">The value.</param>
        void SetDefaultValue(object value);
    }
}
