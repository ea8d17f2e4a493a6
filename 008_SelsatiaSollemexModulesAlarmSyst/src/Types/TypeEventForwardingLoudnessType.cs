/*
 * Three loudness levels for event forwarding, with None as the zero default.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    [TypeConverter(typeof(TypeEventForwardingLoudnessTypeConverter))]
    public enum TypeEventForwardingLoudnessType
    {
        None,

        Silent,

        Loud
    }
}
