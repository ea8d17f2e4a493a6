/*
 * Read-only pairing of one component category with an integer restriction value for the component
 * pool.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IComponentPoolCategoryItem
    {
        ComponentCategory ComponentCategory { get; }

        int RestrictionValue { get; }
    }
}
