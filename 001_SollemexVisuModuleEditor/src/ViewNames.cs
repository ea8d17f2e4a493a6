/*
 * Holds string constants for two visualization editor view names, each equal to its own constant's
 * name.
 */
namespace Sollemex.VisuModule.Editor
{
    public class ViewNames
    {
        public const string VisuEditorContainerView = "VisuEditorContainerView";
        public const string VisualizationEditorContentView = "VisualizationEditorContentView";
    }
}
