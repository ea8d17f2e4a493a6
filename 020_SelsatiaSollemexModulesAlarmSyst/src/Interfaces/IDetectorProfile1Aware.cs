/*
 * Contract exposing the first detector profile as an integer value.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IDetectorProfile1Aware
    {
        int DetectorProfile1 { get; set; }
    }
}
