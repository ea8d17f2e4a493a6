using System;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Enum converter using lower case conversion for the first sign of an enum string.
    /// </summary>
    /// <typeparam name="TEnum">Enum type.</typeparam>
    public class StartWithLowerCaseEnumTypeConverter<TEnum> : DefaultEnumTypeConverterBase<TEnum>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="StartWithLowerCaseEnumTypeConverter{TEnum}"/>.
        /// </summary>
        public StartWithLowerCaseEnumTypeConverter() : base(str => $"{str.ToLower().Substring(0, 1)}{str.Substring(1)}")
        {}
    }
}
