/*
 * Contract exposing the second detector profile as an integer value.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IDetectorProfile2Aware
    {
        int DetectorProfile2 { get; set; }
    }
}
