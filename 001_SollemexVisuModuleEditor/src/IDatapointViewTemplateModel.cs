/*
 * Read-only contract exposing a datapoint's URN, its name and an index position.
 */
namespace Sollemex.VisuModule.Editor
{
    public interface IDatapointViewTemplateModel
    {
        string DatapointUrn { get; }

        int Index { get; }

        string DatapointName { get; }
    }
}
