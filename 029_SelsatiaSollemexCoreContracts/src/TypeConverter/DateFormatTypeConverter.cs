/*
 * Enum type converter that gives its base class the display text for each date format: European is
 * DD.MM.YYYY and American is MM/DD/YYYY.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.TypeConverter
{
    public class DateFormatTypeConverter : CustomEnumTypeConverterBase<DateFormatType>
    {
        /// <summary>
        /// The dictionary is static, so one instance is shared by every converter.
        /// </summary>
        private static readonly Dictionary<DateFormatType, string> FormatTypeDictionary = new Dictionary<DateFormatType, string>()
        {
            { DateFormatType.European, "DD.MM.YYYY" },
            { DateFormatType.American, "MM/DD/YYYY" }
        };

        protected override Dictionary<DateFormatType, string> EnumValueDictionary => FormatTypeDictionary;
    }
}
