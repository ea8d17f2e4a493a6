namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    /// <summary>
    /// Marks the sidebars of the detectors (motion, camera motion and glass break detectors).
    /// </summary>
    public interface IAlarmComponentDetectorSidebarViewModelBase
    {
    }
}
