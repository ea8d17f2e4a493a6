/*
 * Describes a container item for a node package that can be invalid, builds its node path under a
 * base directory and extracts itself to a path.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    public interface INodeContainerItem : IContainerItem
    {
        bool IsInvalid { get; }

        string CreateNodePath(string baseDir);

        void ExtractTo(string path);
    }
}
