/*
 * Declares a single constant string naming a region for editor tiles.
 */
namespace Sollemex.VisuModule.Editor
{
    public class RegionNames
    {
        public const string VisuEditorTilesRegion = "VisuEditorTilesRegion";
    }
}
