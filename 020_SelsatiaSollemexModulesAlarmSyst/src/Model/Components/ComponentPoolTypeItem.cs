/*
 * Lists the component type URNs that share one set of per-category slot costs.
 */
using System.Collections.Generic;
using System.Reflection;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
  public class ComponentPoolTypeItem : IComponentPoolTypeItem
  {
    public ComponentPoolTypeItem(IEnumerable<string> typeUrnKeys, IDictionary<ComponentCategory, int> restrictions) 
    {
      ComponentTypeUrns = new  List<string>();
      Restritions = new  Dictionary<ComponentCategory, int>();
      foreach(var key in typeUrnKeys)
      {
        // Each key names a constant field on AlarmSystemTypeUrns, and that field's value becomes
        // the stored URN. An unknown key makes GetField return null, and the call then throws
        // NullReferenceException.
        this.ComponentTypeUrns.Add(typeof(AlarmSystemTypeUrns).GetField(key).GetRawConstantValue().ToString());
      }
      foreach(var rest in restrictions)
      {
        // The costs are copied into a new dictionary, so later changes to the caller's dictionary
        // do not affect this item.
        this.Restritions.Add(rest.Key, rest.Value);
      }
    }

    public IList<string> ComponentTypeUrns { get; private set; }

    public IDictionary<ComponentCategory, int> Restritions { get; private set; }
  }
}
