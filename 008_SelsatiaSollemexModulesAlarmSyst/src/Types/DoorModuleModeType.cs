/*
 * Defines three door module modes, each tied to a localized description key, with a named
 * converter class that component-model lookups use instead of the default enum converter.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    [TypeConverter(typeof(DoorModuleModeTypeConverter))]
    public enum DoorModuleModeType
    {
        /// <summary>
        /// None is 0, the enum's default value.
        /// </summary>
        [LocalizableDescription("DoorModuleModeNone", typeof(Resources.Resources))]
        None,
        [LocalizableDescription("DoorModuleModeBlockLock", typeof(Resources.Resources))]
        BlockLock,
        [LocalizableDescription("DoorModuleModeBlockingDevice", typeof(Resources.Resources))]
        BlockingDevice
    }
}
