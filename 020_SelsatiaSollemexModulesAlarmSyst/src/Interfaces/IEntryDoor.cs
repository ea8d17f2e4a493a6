/*
 * Single-flag contract marking whether a device is an entry door.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IEntryDoor
    {
        bool EntryDoorDevice { get; set; }
    }
}
