namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System.ComponentModel;
    using System.Windows.Input;

    using Contracts;

    using JetBrains.Annotations;

    /// <summary>
    ///     Interface for <see cref="AlarmSystemDeviceSidebarFragmentViewModel" />
    /// </summary>
    public interface IAlarmSystemDeviceSidebarFragmentViewModel : INotifyDataErrorInfo,
                                                                  INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the hardware identifier.
        /// </summary>
        /// <value>
        ///     The hardware identifier.
        /// </value>
        string HardwareId { get; set; }

        /// <summary>
        ///     Gets the model.
        /// </summary>
        /// <value>
        ///     The model.
        /// </value>
        IAlarmSystemSubDeviceModel Model { get; }

        /// <summary>
        ///     Gets the save hardware identifier command.
        /// </summary>
        /// <value>
        ///     The save hardware identifier command.
        /// </value>
        [UsedImplicitly]
        ICommand SaveHardwareIdCommand { get; }
    }
}
