/*
 * Marks a model that exposes a settable integer DetectorProfile2 value.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IDetectorProfile2Aware
    {
        #region Properties

        int DetectorProfile2 { get; set; }

        #endregion
    }
}
