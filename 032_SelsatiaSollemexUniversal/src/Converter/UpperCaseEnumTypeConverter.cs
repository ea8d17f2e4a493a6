namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Enum converter using upper case conversion.
    /// </summary>
    /// <typeparam name="TEnum">Enum type.</typeparam>
    public class UpperCaseEnumTypeConverter<TEnum> : DefaultEnumTypeConverterBase<TEnum>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="UpperCaseEnumTypeConverter{TEnum}"/>.
        /// </summary>
        public UpperCaseEnumTypeConverter() : base(str => str.ToUpper())
        { }
    }
}
