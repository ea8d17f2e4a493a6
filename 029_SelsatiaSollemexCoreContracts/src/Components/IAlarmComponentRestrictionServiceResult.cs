/*
 * Result of an alarm component restriction check: a pass flag, an error message, and whether the
 * type URN matched.
 */
namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IAlarmComponentRestrictionServiceResult
    {
        bool RestrictionOk { get; }
        string RestrictionErrorMessage { get; }
        bool HasComponentTypeUrnMatched { get; }
    }
}
