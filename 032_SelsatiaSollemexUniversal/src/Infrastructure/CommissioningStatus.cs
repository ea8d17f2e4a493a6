/*
 * Ranks a commissioning result as error, warning or success, numbered from 1 so an unassigned
 * value of 0 matches no member.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public enum CommissioningStatus
    {
        Error = 1,
        Warning = 2,
        Success = 3
    }
}
