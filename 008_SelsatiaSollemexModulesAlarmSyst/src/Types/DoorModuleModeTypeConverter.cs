namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Universal.Converter;

    /// <summary>
    /// <see cref="DoorModuleModeType"/> converter used by the application style manager
    /// </summary>
    public class DoorModuleModeTypeConverter : CustomEnumTypeConverterBase<DoorModuleModeType>
    {
        /// <summary>
        /// Dictionary of known enum values and their xml encoding values
        /// </summary>
        protected override Dictionary<DoorModuleModeType, string> EnumValueDictionary => DoorModuleModeList;
        /// <summary>
        /// The strings are the values written to the XML; changing one breaks reading of
        /// configuration files that hold the old value.
        /// </summary>
        private static readonly Dictionary<DoorModuleModeType, string> DoorModuleModeList = new Dictionary<DoorModuleModeType, string> {
            { DoorModuleModeType.None , "NONE" },
            { DoorModuleModeType.BlockLock , "BLOCK_LOCK" },
            { DoorModuleModeType.BlockingDevice , "BLOCKING_DEVICE" }
        };
    }
}
