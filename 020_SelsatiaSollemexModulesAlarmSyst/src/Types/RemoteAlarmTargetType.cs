/*
 * Two remote alarm target kinds, GSM voice and GSM SMS, with a custom type converter attached.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Types
{
    [TypeConverter(typeof(RemoteAlarmTargetTypeConverter))]
    public enum RemoteAlarmTargetType
    {
        GsmVoice = 0,

        GsmSms = 1
    }
}
