/*
 * Modes a door module can run in: None = 0 as default, BlockLock = 1 and BlockingDevice = 2.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    /// <summary>
    /// TypeDescriptor hands out DoorModuleModeTypeConverter for this enum, and each member's
    /// display text comes from the module's own resources.
    /// </summary>
    [TypeConverter(typeof(DoorModuleModeTypeConverter))]
    public enum DoorModuleModeType
    {
        [LocalizableDescription(nameof(Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.DoorModuleModeNone), typeof(Properties.Resources))]
        None,
        [LocalizableDescription(nameof(Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.DoorModuleModeBlockLock), typeof(Properties.Resources))]
        BlockLock,
        [LocalizableDescription(nameof(Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.DoorModuleModeBlockingDevice), typeof(Properties.Resources))]
        BlockingDevice
    }
}
