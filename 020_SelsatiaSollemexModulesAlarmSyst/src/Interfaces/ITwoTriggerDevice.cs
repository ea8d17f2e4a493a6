/*
 * Contract for devices exposing a single two-trigger on/off flag.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface ITwoTriggerDevice
    {
        bool TwoTrigger { get; set; }
    }
}
