/*
 * Converts TypedElementSubTypeEnum values to and from strings, checking a table of exceptions
 * before the base converter. ConvertFrom looks up the exact string in the table, and ConvertTo
 * does the reverse lookup by value; anything not in the table goes to the base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Converter
{
    public class TypedElementSubTypeEnumConverter:DefaultEnumTypeConverterBase<TypedElementSubTypeEnum>
    {
        private static readonly IDictionary<string, TypedElementSubTypeEnum> Derogations = new Dictionary<string, TypedElementSubTypeEnum>
        {
            {"HVAC", TypedElementSubTypeEnum.Hvac}
        };

        /// <summary>
        /// The base gets an identity mapping for enum values and a function that strips spaces from
        /// strings.
        /// </summary>
        public TypedElementSubTypeEnumConverter():base(e => e, 
            s=>s.Replace(" ", string.Empty))
        {
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The lookup is exact and case-sensitive, so only "HVAC" maps to Hvac here; other
            // spellings fall through to the base.
            if (value is string derogationKey && Derogations.ContainsKey(derogationKey))
            {
                return Derogations[derogationKey];
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is TypedElementSubTypeEnum validValue && Derogations.Values.Contains(validValue))
            {
                return Derogations.First(derogation => derogation.Value == validValue).Key;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
