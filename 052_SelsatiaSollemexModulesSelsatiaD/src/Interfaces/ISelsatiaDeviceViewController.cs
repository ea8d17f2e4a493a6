namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;

    /// <summary>
    /// This interface bundles all methods which should be fired by the device module which will connect to the connector module.
    /// </summary>
    public interface ISelsatiaDeviceViewController
    {
        #region Public Properties
        /// <summary>
        /// The view controller only opens and closes the firmware chooser; the chooser works with
        /// the update item passed in here.
        /// </summary>
        void ShowChooseFirmware(IFirmwareUpdateItemViewModel firmwareUpdateItemViewModel);

        /// <summary>
        /// Closes the chooser opened by ShowChooseFirmware.
        /// </summary>
        void CloseChooseFirmware();
        #endregion Public Properties
    }
}
