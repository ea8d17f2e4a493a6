/*
 * Display hints handled by ObvobexHintEnumConverter; the values are implicit positions, so Hide is
 * 0 and is the default value.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Universal.Types
{
    [TypeConverter(typeof(ObvobexHintEnumConverter))]
    public enum ObvobexHintEnum
    {
        Hide,
        Show,
        Dynamic,
        ReadOnly,
        None,
        Affix,
        HiddenDelete,
        HiddenNonDelete,
        notused,
        On,
        Standard
    }
}
