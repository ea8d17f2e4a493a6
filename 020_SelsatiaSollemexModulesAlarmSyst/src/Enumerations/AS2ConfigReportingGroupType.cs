/*
 * Lists the reporting channel kinds for a reporting group, numbered 0 to 11 with 0 as EMPTY; the
 * explicit values keep stored numbers fixed if members are reordered.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Enumerations
{
#pragma warning disable SA1602 // Enumeration items should be documented
    public enum AS2ConfigReportingGroupType
    {
        EMPTY = 0,
        VOICE = 1,
        GSM_SMS = 2,
        PSTN_CID = 3,
        PSTN_SIA = 4,
        GSM_CID = 5,
        IP_ETH_CID = 6,
        IP_ETH_SIA = 7,
        IP_ETH_VDS2465 = 8,
        IP_GSM_CID = 9,
        IP_GSM_SIA = 10,
        IP_GSM_VDS2465 = 11,
    }
}
