namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts.Device;

    /// <summary>
    /// Alarm sub-device. It joins the device settings with hardware, GSM, KNX, VdS and contact
    /// details.
    /// </summary>
    public interface IAlarmSystemSubDeviceModel: ISubDeviceModel, IAlarmSystemDeviceSetting
    {
        #region Properties

        /// <summary>
        /// Gets or sets the HardwareId for Alarm System.
        /// </summary>
        string HardwareId { get; set; }
        
        /// <summary>
        /// Gets or sets the GsmConfiguration for the Alarm System.
        /// </summary>
        IGsmConfiguration GsmConfiguration { get; set; }

        /// <summary>
        /// Obtains the UseKnx setting for the Alarm System.
        /// </summary>
        bool UseKnx { get; set; }

        /// <summary>
        /// Obtains the VDS setting for the Alarm System.
        /// </summary>
        bool VdsConformity { get; set; }

        /// <summary>
        /// Obtains the CompanyName for the Alarm System.
        /// </summary>
        string CompanyName { get; set; }

        /// <summary>
        /// Obtains the TelephoneNumber for the Alarm System.
        /// </summary>
        string TelephoneNumber { get; set; }

        #endregion
    }
}
