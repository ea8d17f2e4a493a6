/*
 * Supplies the custom enum converter base with a fixed table that pairs each IoContactType value
 * with a short string code.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    using System.Diagnostics.CodeAnalysis;
    using Universal.Converter;

    public class IoContactTypeConverter: CustomEnumTypeConverterBase<IoContactType>
    {
        /// <summary>
        /// The table is static and built once: NormallyOpened maps to "no" and NormallyClosed to
        /// "nc". Any enum member missing from this table has no code here.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<IoContactType, string> ContactTypeList = new System.Collections.Generic.Dictionary<IoContactType, string> { { IoContactType.NormallyOpened, "no" }, { IoContactType.NormallyClosed, "nc" } };

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2102:CodeMustNotContainMultipleFieldDeclarationsPerLine", Justification = "Dictionary contains only one entry per contact type!")]
        protected override System.Collections.Generic.Dictionary<IoContactType, string> EnumValueDictionary => ContactTypeList;
    }
}
