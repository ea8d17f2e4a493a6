/*
 * Supplies the shared enum converter base with a fixed pairing of each DoorModuleModeType value to
 * its upper-case text, for example BlockLock with "BLOCK_LOCK". The static dictionary is built
 * once and shared by every instance.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public class DoorModuleModeTypeConverter : CustomEnumTypeConverterBase<DoorModuleModeType>
    {
        protected override Dictionary<DoorModuleModeType, string> EnumValueDictionary => DoorModuleModeList;
        private static readonly Dictionary<DoorModuleModeType, string> DoorModuleModeList = new Dictionary<DoorModuleModeType, string>
        {
            {DoorModuleModeType.None, "NONE"},
            {DoorModuleModeType.BlockLock, "BLOCK_LOCK"},
            {DoorModuleModeType.BlockingDevice, "BLOCKING_DEVICE"}
        };
    }
}
