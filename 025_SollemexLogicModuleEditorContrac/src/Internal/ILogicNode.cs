/*
 * Contract for a logic node with an editable name and a read-only help chapter.
 */
namespace Sollemex.LogicModule.Editor.Contracts.Internal
{
    public interface ILogicNode
    {
        string Name { get; set; }

        string HelpChapter { get; }
    }
}
