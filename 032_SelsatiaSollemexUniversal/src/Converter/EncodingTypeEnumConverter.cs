using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Specific converter for Obvobex Encoding type enums.
    /// </summary>
    public class EncodingTypeEnumConverter : CustomEnumTypeConverterBase<EncodingTypeEnum?>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EncodingTypeEnumConverter()
        {
        }

        /// <summary>
        /// Gets default value to be used if no valid conversion is found.
        /// </summary>
        public override EncodingTypeEnum? GetDefault => null;

        /// <summary>
        /// Gets dictionary with all possible conversions.
        /// </summary>
        protected override Dictionary<EncodingTypeEnum?, string> EnumValueDictionary => EncodingTypeList;

        #region static fields

        /// <summary>
        /// These texts are what ConvertFrom matches and ConvertTo returns, so
        /// EncodingTypeEnum.Unicode reads and writes as "UTF-16". Because GetDefault is null,
        /// unmatched text converts to null instead of None.
        /// </summary>
        private static readonly Dictionary<EncodingTypeEnum?, string> EncodingTypeList = new Dictionary<EncodingTypeEnum?, string>
        {
            {EncodingTypeEnum.None, "None"},
            {EncodingTypeEnum.Utf7, "UTF-7"},
            {EncodingTypeEnum.Utf8, "UTF-8" },
            {EncodingTypeEnum.Unicode, "UTF-16" },
            {EncodingTypeEnum.Utf32, "UTF-32" },
            {EncodingTypeEnum.Ascii, "ASCII" }
        };
        #endregion
    }
}
