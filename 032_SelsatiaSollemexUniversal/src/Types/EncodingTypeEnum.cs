/*
 * Text encodings, converted by EncodingTypeEnumConverter; None is 0 and therefore the default
 * value of the type.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Universal.Types
{
    [TypeConverter(typeof(EncodingTypeEnumConverter))]
    public enum EncodingTypeEnum
    {
        None = 0,
        Utf7 = 1,
        Utf8 = 2,
        Unicode = 3,
        Utf32 = 4,
        Ascii = 5
    }
}
