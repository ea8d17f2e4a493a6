/*
 * Exposes the EntityType that an implementing component handles.
 */
namespace Sollemex.VisuModule.Editor.Utility
{
    using Selsatia.Sollemex.Universal.Types;

    public interface IEntityParserEnabled
    {
        EntityType EntityType { get; }
    }
}
