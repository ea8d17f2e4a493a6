using System;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Whether a device holds a collected configuration, and its file name and time stamp.
    /// </summary>
    public interface IConfigurationDateResult
    {
        bool ConfigurationFound { get; }

        string FileName { get; }

        DateTime TimeStamp { get; }
    }
}
