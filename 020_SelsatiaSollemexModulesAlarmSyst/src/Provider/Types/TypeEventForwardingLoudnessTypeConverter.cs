/*
 * Supplies the shared enum converter base with a fixed pairing of each event-forwarding loudness
 * value (none, silent, loud) to its upper-case text, such as "SILENT". The single static
 * dictionary is built once and returned on every read.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public class TypeEventForwardingLoudnessTypeConverter : CustomEnumTypeConverterBase<TypeEventForwardingLoudnessType>
    {
        protected override Dictionary<TypeEventForwardingLoudnessType, string> EnumValueDictionary => ForewardingTypeList;
        private static readonly Dictionary<TypeEventForwardingLoudnessType, string> ForewardingTypeList = new Dictionary<TypeEventForwardingLoudnessType, string>
        {
            {TypeEventForwardingLoudnessType.None, "NONE"},
            {TypeEventForwardingLoudnessType.Silent, "SILENT"},
            {TypeEventForwardingLoudnessType.Loud, "LOUD"}
        };
    }
}
