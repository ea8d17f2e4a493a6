/*
 * Returns the localizable description that AttributeBase.GetAttribute finds for a value string. If
 * the description is null, the value itself is returned, and a null value gives an empty string.
 */
using System;
using System.Globalization;
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class EnumExtensions
    {
        public static string ToStringExtension(this Enum enumType, string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return AttributeBase.GetAttribute<LocalizableDescriptionAttribute>(value).Description ?? value.ToString(CultureInfo.CurrentUICulture);
        }
    }
}
