/*
 * Loudness for forwarded events, with explicit values None = 0, Silent = 1, Loud = 2.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    [TypeConverter(typeof(TypeEventForwardingLoudnessTypeConverter))]
    public enum TypeEventForwardingLoudnessType
    {
        None = 0,

        Silent = 1,

        Loud = 2
    }
}
