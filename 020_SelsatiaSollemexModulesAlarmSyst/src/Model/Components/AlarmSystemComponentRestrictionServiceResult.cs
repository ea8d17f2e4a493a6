/*
 * Read-only outcome of a component restriction check: whether the type URN matched, whether adding
 * the component stays within limits, and the error text for when it does not.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
  public class AlarmSystemComponentRestrictionServiceResult : IComponentRestrictionServiceResult
  {

    /// <summary>
    /// Parameter order differs from property order: the first argument sets
    /// HasComponentTypeUrnMatched and the last sets RestrictionOk.
    /// </summary>
    public AlarmSystemComponentRestrictionServiceResult(bool hasComponentTypUrnMatched, string restrictionErrorMessage, bool restrictionOk)
    {
      this.RestrictionOk = restrictionOk;
      this.RestrictionErrorMessage = restrictionErrorMessage;
      this.HasComponentTypeUrnMatched = hasComponentTypUrnMatched;
    }

    public bool RestrictionOk { get; private set; }

    public string RestrictionErrorMessage { get; private set; }

    public bool HasComponentTypeUrnMatched { get; private set; }
  }
}
