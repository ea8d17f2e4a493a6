/*
 * Reporting channel kinds held as int and numbered 0 to 7. The explicit numbers keep each member's
 * value fixed.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Types
{
    public enum ReportingGroupType : int
    {
        VOICE = 0,
        GSM_SMS = 1,
        PSTN_DC03 = 2,
        PSTN_DC05 = 3,
        IP_DC07 = 4,
        IP_VDS2465 = 5,
        GSM_DC05 = 6,
        GSM_DC07 = 7
    }
}
