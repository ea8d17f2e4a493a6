/*
 * Per-scene-set counts for the scenes application, covering scenes, scene-set datapoints and
 * trigger datapoints.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageScenesApplicationModel
  {
    int ScenesPerSceneSet { get; }

    int SceneSetDatapointsPerSceneSet { get; }

    int TriggerDataPointsPerSceneSet { get; }
  }
}
