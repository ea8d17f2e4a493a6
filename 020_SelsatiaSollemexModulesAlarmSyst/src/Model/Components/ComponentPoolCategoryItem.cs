/*
 * Pairs a component category with its restriction value, which the restriction service uses as
 * that category's starting slot count.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Components
{
  public class ComponentPoolCategoryItem : IComponentPoolCategoryItem
  {
    public ComponentPoolCategoryItem(ComponentCategory componentCategory, int restrictionValue)
    {
      this.ComponentCategory = componentCategory; 
      this.RestrictionValue = restrictionValue; 
    } 

    public ComponentCategory ComponentCategory { get; private set; }

    public int RestrictionValue { get; private set; }
  }
}
