/*
 * Supplies the texts and commands for the dialog shown when a device's firmware is incompatible.
 * The dialog starts with the standard content and a visible action button. SetFirmware fills the
 * version into the title. SetWrongTemplate switches between the standard text with the action and
 * the alternative text without it. The action opens the firmware update view, and cancel closes
 * this dialog.
 */
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.ViewModels
{
    public class DeviceNotSupportedDialogViewModel : IDeviceNotSupportedDialogViewModel
    {
        private readonly IViewController viewController;

        public DeviceNotSupportedDialogViewModel(IViewController viewController)
        {
            this.viewController = viewController;
            // Formatting with an empty string fills the title's placeholder with nothing until
            // SetFirmware supplies a version.
            Title = string.Format(Resources.Resources.FirmwareIncompatibleTitle, string.Empty);
            Content = Resources.Resources.FirmwareIncompatibleContent;
            Action = Resources.Resources.FirmwareIncompatibleAction;
            ActionVisibility = Visibility.Visible;
            Cancel = Resources.Resources.FirmwareIncompatibleCancel;
        }

        public ICommand ActionCommand
        {
            get { return new RelayCommand(param => ShowFirmwareUpdate()); }
        }

        public ICommand CancelCommand
        {
            get { return new RelayCommand(param => CloseView()); }
        }

        public string Title { get; private set; }
        public string Content { get; private set; }
        public string Action { get; private set; }

        public Visibility ActionVisibility { get; private set; }
        public string Cancel { get; private set; }

        public void SetFirmware(string firmware)
        {
            // The firmware text is put in parentheses before it is placed in the title.
            Title = string.Format(Resources.Resources.FirmwareIncompatibleTitle, "(" + firmware + ")");
        }

        public void SetWrongTemplate(bool wrongTemplate)
        {
            // For a wrong template, the alternative content is shown and the action button is
            // collapsed. For false, both are restored to the constructor's defaults, so the call
            // can be repeated in either direction.
            if (wrongTemplate)
            {
                Content = Resources.Resources.FirmwareIncompatibleAlternativeContent;
                ActionVisibility = Visibility.Collapsed;
            }
            else
            {
                Content = Resources.Resources.FirmwareIncompatibleContent;
                ActionVisibility = Visibility.Visible;
            }
        }

        private void ShowFirmwareUpdate()
        {
            viewController.ShowFirmwareUpdate();
        }

        private void CloseView()
        {
            viewController.CloseDeviceNotSupportedDialog();
        }
    }
}
