/*
 * Supplies the custom enum converter base with a fixed table that pairs each forwarding loudness
 * value with a string code.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    using System.Diagnostics.CodeAnalysis;
    using Universal.Converter;

    public class TypeEventForwardingLoudnessTypeConverter: CustomEnumTypeConverterBase<TypeEventForwardingLoudnessType>
    {
        /// <summary>
        /// None, Silent and Loud map to the codes NONE, SILENT and LOUD. These codes are
        /// upper-case, unlike the lower-case codes in the contact type and routine call interval
        /// converters.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<TypeEventForwardingLoudnessType, string> ForewardingTypeList = new System.Collections.Generic.Dictionary<TypeEventForwardingLoudnessType, string> { { TypeEventForwardingLoudnessType.None, "NONE" }, { TypeEventForwardingLoudnessType.Silent, "SILENT" }, { TypeEventForwardingLoudnessType.Loud, "LOUD" } };

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2102:CodeMustNotContainMultipleFieldDeclarationsPerLine", Justification = "Dictionary contains only one entry per contact type!")]
        protected override System.Collections.Generic.Dictionary<TypeEventForwardingLoudnessType, string> EnumValueDictionary => ForewardingTypeList;
    }
}
