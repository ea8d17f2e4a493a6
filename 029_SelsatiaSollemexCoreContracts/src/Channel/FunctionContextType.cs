/*
 * Enumerates the contexts a function can be placed in, with text conversion through
 * DefaultEnumTypeConverter.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Members take 0 to 6 in declaration order.
    /// </summary>
    [TypeConverter(typeof(DefaultEnumTypeConverter<FunctionContextType>))]
    public enum FunctionContextType
    {
        Standard,
        SyriTro,
        Any,
        None,
        UserInterface,
        ServiceManual,
        ServiceManualSyriTro
    }
}
