/*
 * Contact wiring kinds; Empty, being first, is the default value.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    [TypeConverter(typeof(IoContactTypeConverter))]
    public enum IoContactType
    {
        Empty,
        NormallyClosed,
        NormallyOpened
    }
}
