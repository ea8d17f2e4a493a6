/*
 * Names configuring progress groups starting at 50, so MediumConfig is 51 and Programming 53,
 * never overlapping commissioning group values 0 to 3.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    [TypeConverter(typeof(ConfiguringProgressGroupEnumConverter))]
    public enum ConfiguringProgressGroupEnum
    {
        ResetDevice = 50,

        MediumConfig,

        FirmwareUpdate,

        Programming
    }
}
