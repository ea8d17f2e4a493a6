/*
 * View model contract for a device-not-supported dialog. It supplies title, content, action and
 * cancel texts, an action command with its own visibility, and a cancel command. SetFirmware and
 * SetWrongTemplate configure the dialog.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    using System.Windows;
    using System.Windows.Input;

    public interface IDeviceNotSupportedDialogViewModel
    {
        #region Public Properties
        ICommand ActionCommand { get; }

        ICommand CancelCommand { get; }

        string Title { get; }

        string Content { get; }

        string Action { get; }

        Visibility ActionVisibility { get; }

        string Cancel { get; }

        void SetFirmware(string firmware);

        void SetWrongTemplate(bool wrongTemplate);
        #endregion Public Properties
    }
}
