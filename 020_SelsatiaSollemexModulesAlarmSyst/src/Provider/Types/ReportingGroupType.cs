/*
 * Reporting formats a rule target can use, with Empty = 0 as default. Descriptions here are fixed
 * English strings, not the resource keys LocalizableDescription uses elsewhere.
 */
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public enum ReportingGroupType
    {
        [Description("Empty")]
        Empty,

        [Description("Voice")]
        VOICE,

        [Description("Short Message System")]
        GSM_SMS,

        [Description("DC03 CID")]
        DC03_CID,

        [Description("DC03 SIA")]
        DC03_SIA,

        [Description("DC05 CID")]
        DC05_CID,

        [Description("DC05 SIA")]
        DC05_SIA,

        [Description("DC07 CID")]
        DC07_CID,

        [Description("DC07 SIA")]
        DC07_SIA,

        [Description("DC09 CID")]
        DC09_CID,

        [Description("DC09 SIA")]
        DC09_SIA,

        /// <summary>
        /// VDS2465 is the last value, 11.
        /// </summary>
        [Description("VDS2465")]
        VDS2465
    }
}
