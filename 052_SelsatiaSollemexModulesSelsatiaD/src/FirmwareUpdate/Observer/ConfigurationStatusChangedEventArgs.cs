/*
 * Immutable event data that pairs a configuration request state with a progress value, both fixed
 * at construction and exposed read-only.
 */
using System;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Observer
{
    public class ConfigurationStatusChangedEventArgs : EventArgs
    {
        public ConfigurationStatusChangedEventArgs(ConfigurationRequestState status, int progress)
        {
            Status = status;
            Progress = progress;
        }

        public ConfigurationRequestState Status { get; }

        public int Progress { get; }
    }
}
