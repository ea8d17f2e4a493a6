/*
 * Carries the outcome of a restriction check: whether it passed, an error message, and whether a
 * component type URN matched. The constructor takes the matched flag first, then the message, then
 * the pass flag, which is not the order the properties are assigned in.
 */
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
    public class AlarmComponentRestrictionServiceResult : IAlarmComponentRestrictionServiceResult
    {
        public AlarmComponentRestrictionServiceResult(bool hasComponentTypUrnMatched, string restrictionErrorMessage, bool restrictionOk)
        {
            RestrictionOk = restrictionOk;
            RestrictionErrorMessage = restrictionErrorMessage;
            HasComponentTypeUrnMatched = hasComponentTypUrnMatched;
        }

        public bool RestrictionOk { get; private set; }

        public string RestrictionErrorMessage { get; private set; }

        public bool HasComponentTypeUrnMatched { get; private set; }
    }
}
