/*
 * Holds the outcome of a configuration lookup: whether a configuration was found, its file name
 * and timestamp, all settable only within the assembly.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;

    public class ConfigurationDateResult : IConfigurationDateResult
    {
        public bool ConfigurationFound { get; internal set; }

        public string FileName { get; internal set; }

        public DateTime TimeStamp { get; internal set; }
    }
}
