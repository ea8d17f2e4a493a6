/*
 * Contact types of an input; Empty is 0, so an unset value reads as Empty.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    [TypeConverter(typeof(IoContactTypeConverter))]
    public enum IoContactType
    {
        Empty,

        NormallyClosed,

        NormallyOpened
    }
}
