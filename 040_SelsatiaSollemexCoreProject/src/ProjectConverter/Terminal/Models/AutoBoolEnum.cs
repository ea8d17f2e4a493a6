namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    using System.ComponentModel;

    using Selsatia.Sollemex.Universal.Converter;

    /// <summary>
    /// Describes a boolean value which may be determined automatically.
    /// </summary>
    [TypeConverter(typeof(CustomEnumTypeConverterBase<AutoBoolEnum>))]
    public enum AutoBoolEnum
    {
        /// <summary>
        /// The value is determined automatically.
        /// </summary>
        Auto = 0,

        /// <summary>
        /// The value is false.
        /// </summary>
        False = 1,

        /// <summary>
        /// The value is true.
        /// </summary>
        True = 2,
    }
}
