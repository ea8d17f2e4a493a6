/*
 * Scene constraints: three integer per-scene-set counts covering scenes, scene-set data points and
 * trigger data points.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceConstraintScenes
    {
        int ScenesPerSceneSet { get; }

        int SceneSetDatapointsPerSceneSet { get; }

        int TriggerDataPointsPerSceneSet { get; }
    }
}
