using System;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    ///     Default enum type converter results equal enum values for strings.
    /// </summary>
    public class DefaultEnumTypeConverter<TEnum> : DefaultEnumTypeConverterBase<TEnum>
    {
        /// <summary>
        ///     Initializes a new instance of <see cref="DefaultEnumTypeConverter{TEnum}" />
        /// </summary>
        public DefaultEnumTypeConverter() : base(str => str)
        {
        }
    }
}
