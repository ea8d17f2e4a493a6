/*
 * Groups component type URNs with restriction numbers keyed by category. The dictionary holds at
 * most one number per category.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IComponentPoolTypeItem
    {
        IList<string> ComponentTypeUrns { get; }

        IDictionary<ComponentCategory, int> Restritions { get; }
    }
}
