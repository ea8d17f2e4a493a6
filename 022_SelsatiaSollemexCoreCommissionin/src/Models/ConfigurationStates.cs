using Selsatia.Sollemex.Core.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    /// <summary>
    /// Maps raw state codes from the device to ConfigurationStatesEnum.
    /// </summary>
    public static class ConfigurationStates
    {
        public static ConfigurationStatesEnum From(string value)
        {
            // Unknown codes, null and empty all map to None rather than throwing.
            switch (value)
            {
                case "0": return ConfigurationStatesEnum.None;
                case "1": return ConfigurationStatesEnum.ConfigurationCurrentlyRunning;
                case "2": return ConfigurationStatesEnum.ConfigurationSuccessfullyFinished;
                case "3": return ConfigurationStatesEnum.ConfigurationWasAborted;
                case "4": return ConfigurationStatesEnum.ConfigurationProcessFailed;
                case "5": return ConfigurationStatesEnum.BusNotAvailable;
                case "6": return ConfigurationStatesEnum.SabotageProtection;
                case "10": return ConfigurationStatesEnum.CollectComponentInformation;
                case "11": return ConfigurationStatesEnum.AbortInProgress;
                // The following two cases are states of the tag.components DualTec-Device. There is a new ESW version, which maps the tag.components states to the current configuration state.
                case "40": return ConfigurationStatesEnum.CollectComponentInformation;  //DeviceResult GDS.7.0.ReadyForConfiguring
                // The range 50-53 of states are the old tag.components states which indicate further configuration runs to tag a device without booting because a partitial download was done.
                case "50":                                                              //DeviceResult GDS.7.0.CollectDeviceState and CollectInitialDeviceState
                case "51":
                case "52":
                case "53":
                    return ConfigurationStatesEnum.ConfigurationCurrentlyRunning;       //DeviceResult GDS.7.0.WriteLinkTableEntries
                default:
                    return ConfigurationStatesEnum.None;
            }
        }
    }
}
