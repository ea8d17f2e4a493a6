/*
 * Marks a model that exposes a settable integer DetectorProfile1 value.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    public interface IDetectorProfile1Aware
    {
        #region Properties

        int DetectorProfile1 { get; set; }

        #endregion
    }
}
