using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Universal.Converter
{
    /// <summary>
    /// Specific converter for Obvobex Hint enums.
    /// </summary>
    public class ObvobexHintEnumConverter : CustomEnumTypeConverterBase<ObvobexHintEnum?>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ObvobexHintEnumConverter()
        {
        }

        /// <summary>
        /// Gets default value to be used if no valid conversion is found.
        /// </summary>
        public override ObvobexHintEnum? GetDefault => null;

        /// <summary>
        /// Gets dictionary with all possible conversions.
        /// </summary>
        protected override Dictionary<ObvobexHintEnum?, string> EnumValueDictionary => ObvobexHintList;

        #region static fields

        /// <summary>
        /// Matching is case-sensitive, so "Read-Only" does not match "read-only". Unmatched text
        /// converts to null because GetDefault is overridden.
        /// </summary>
        private static readonly Dictionary<ObvobexHintEnum?, string> ObvobexHintList = new Dictionary<ObvobexHintEnum?, string>
        {
            {ObvobexHintEnum.Dynamic, "dynamic"},
            {ObvobexHintEnum.Hide, "hide"},
            {ObvobexHintEnum.Show, "show"},
            {ObvobexHintEnum.ReadOnly, "read-only"},
            {ObvobexHintEnum.HiddenDelete, "hiddenDelete"},
            {ObvobexHintEnum.HiddenNonDelete, "hiddenNonDelete"},
            {ObvobexHintEnum.notused, "notused"},
            {ObvobexHintEnum.On, "on"},
            {ObvobexHintEnum.Standard, "standard"}
        };
        #endregion
    }
}
