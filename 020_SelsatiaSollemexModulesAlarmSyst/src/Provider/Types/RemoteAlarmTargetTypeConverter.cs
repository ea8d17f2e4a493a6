/*
 * Type converter for RemoteAlarmTargetType values, relying entirely on the generic default enum
 * converter it inherits.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public class RemoteAlarmTargetTypeConverter : DefaultEnumTypeConverter<RemoteAlarmTargetType>
    {
    }
}
