/*
 * Serves as the base for container items and exposes only a read-only Name, which the license and
 * node items extend.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    public interface IContainerItem
    {
        string Name { get; }
    }
}
