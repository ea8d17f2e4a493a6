namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    /// <summary>
    /// States of a device's bus scan, as the device reports them (integer value of its status data point).
    /// </summary>
    public enum ConfigurationRequestState
    {
        Idle = 0,
        Running = 1,
        Success = 2,
        Aborted = 3,
        NotAvailable = 4,
        SabotageProtectionActive = 5,
        CompleteUnknownDevices = 6
    }
}
